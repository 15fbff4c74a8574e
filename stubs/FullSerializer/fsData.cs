// Stand-in for the JSON library's data tree: a parsed JSON value, or the reason it could not be parsed.
using System.Text.Json.Nodes;

namespace FullSerializer
{
    public sealed class fsData
    {
        // Null stands for JSON null.
        internal readonly JsonNode node;
        internal readonly string parseError;

        internal fsData(JsonNode node, string parseError)
        {
            this.node = node;
            this.parseError = parseError;
        }
    }
}
