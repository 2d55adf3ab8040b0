// Part of the stand-in of the game's server (a plain stand-in, not a rebuild of a game's server):
// reading the fields of the JSON rows the game posts, whether it writes a value as a number or a
// string.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    internal static class Json
    {
        public static JsonObject Parse(string text)
        {
            JsonObject row = JsonNode.Parse(text) as JsonObject;
            if (row == null) throw new JsonException("Not a JSON object");
            return row;
        }

        public static string String(JsonObject row, string field)
        {
            JsonNode value = row[field];
            if (value == null) return null;
            JsonValue plain = value as JsonValue;
            if (plain != null && plain.GetValueKind() == JsonValueKind.String) return plain.GetValue<string>();
            return value.ToJsonString();
        }

        public static int Int(JsonObject row, string field)
        {
            string text = String(row, field);
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
