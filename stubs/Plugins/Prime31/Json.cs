// Stand-in for Prime31's Json (third-party plug-in, not here): decodes JSON text into dictionaries
// (string to object), lists and plain values, and encodes such values (a Hashtable or a dictionary as an
// object) into JSON text, with Json.NET doing the parsing and the writing.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prime31
{
    public static class Json
    {
        public static bool useSimpleJson = false;

        public static object decode(string json)
        {
            try
            {
                return Value(JToken.Parse(json));
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                return null;
            }
        }

        public static object jsonDecode(string json) { return decode(json); }

        public static string jsonEncode(object obj) { return JsonConvert.SerializeObject(obj); }

        static object Value(JToken token)
        {
            if (token is JObject obj)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach (JProperty p in obj.Properties())
                {
                    dict[p.Name] = Value(p.Value);
                }
                return dict;
            }
            if (token is JArray array)
            {
                List<object> list = new List<object>();
                foreach (JToken item in array)
                {
                    list.Add(Value(item));
                }
                return list;
            }
            return ((JValue)token).Value;
        }
    }
}
