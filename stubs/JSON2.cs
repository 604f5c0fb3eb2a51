// Stand-in for Procurios.Public.JSON2: Hashtable for an object, ArrayList for an array, string, double,
// bool or null; the parsing is handed to System.Text.Json.
using System.Collections;
using System.Linq;
using System.Text.Json;

namespace Procurios.Public
{
    public static class JSON2
    {
        public static object JsonDecode(string json) { return Value(JsonDocument.Parse(json).RootElement); }

        static object Value(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var table = new Hashtable();
                    foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Value(p.Value);
                    return table;
                case JsonValueKind.Array: return new ArrayList(e.EnumerateArray().Select(Value).ToList());
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
