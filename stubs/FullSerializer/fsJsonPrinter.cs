// Stand-in for the JSON library's printer: indented JSON text.
using System.Text.Json;

namespace FullSerializer
{
    public static class fsJsonPrinter
    {
        private static readonly JsonSerializerOptions Indented = new JsonSerializerOptions { WriteIndented = true };

        public static string PrettyJson(fsData data)
        {
            return data.node == null ? "null" : data.node.ToJsonString(Indented);
        }
    }
}
