// Stands in for the game's servers: small JSON helpers over System.Text.Json.Nodes for the shapes the client reads.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Servers
{
    internal static class Json
    {
        static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string Text(JsonNode node)
        {
            return node.ToJsonString(s_options);
        }

        /// <summary>An object from text; empty text is an empty object.</summary>
        public static JsonObject Parse(string text)
        {
            // Blank text gives an empty object; JsonNode.Parse alone would throw.
            return string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text).AsObject();
        }

        public static string Str(JsonObject obj, string key)
        {
            JsonNode node = obj == null ? null : obj[key];
            return node == null ? string.Empty : node.ToString();
        }

        public static int Int(JsonObject obj, string key, int fallback = -1)
        {
            int value;
            return int.TryParse(Str(obj, key), out value) ? value : fallback;
        }
    }
}
