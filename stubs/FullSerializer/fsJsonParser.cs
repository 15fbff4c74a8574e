// Stand-in for the JSON library's parser; a parse error is kept in the data and reported when it is read.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace FullSerializer
{
    public static class fsJsonParser
    {
        public static fsData Parse(string input)
        {
            try
            {
                return new fsData(JsonNode.Parse(input), null);
            }
            catch (JsonException e)
            {
                return new fsData(null, e.Message);
            }
        }
    }
}
