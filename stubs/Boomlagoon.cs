// Stand-in for Boomlagoon.JSON: a parsed object read by key, parsed as JSON2 parses it.
using System.Collections;

namespace Boomlagoon.JSON
{
    public class JSONObject
    {
        IDictionary values;

        public static JSONObject Parse(string json) { return new JSONObject { values = (IDictionary)Procurios.Public.JSON2.JsonDecode(json) }; }

        public string GetString(string key) { return values[key] as string; }
    }
}
