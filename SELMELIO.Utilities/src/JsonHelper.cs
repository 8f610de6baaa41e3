using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// JSON text to and from objects through Newtonsoft.Json.
    /// </summary>
    public class JsonHelper
    {
        public static JsonHelper Instance { get; } = new JsonHelper();

        /// <summary>
        /// The last reply text handed to this helper, which DeserializeObject reads.
        /// </summary>
        public string M_ReturnResult { get; set; }

        public T DeserializeObject<T>()
        {
            return DeserializeJsonToObject<T>(M_ReturnResult);
        }

        public string ScriptSerialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static string ToJsonString(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static string SerializeObject(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// The object the JSON text holds; default(T) for empty text.
        /// </summary>
        public static T DeserializeJsonToObject<T>(string json)
        {
            return string.IsNullOrWhiteSpace(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }

        public string SerializeString(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static string Serializable(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T Deserializable<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// JSON text to an object; null or empty text gives the type's default.
        /// </summary>
        public T JsonsDeserialize<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }

        public List<T> JSONStringToList<T>(string json)
        {
            return JsonsDeserialize<List<T>>(json);
        }

        public string ListToJson<T>(IEnumerable<T> list)
        {
            return JsonConvert.SerializeObject(list);
        }

        public string ObservableCollectionToJson<T>(ObservableCollection<T> collection)
        {
            return JsonConvert.SerializeObject(collection);
        }

        public string ScriptSerialize<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// A JSON object as a Hashtable, nested objects as Hashtables and arrays as ArrayLists;
        /// with ignoreCase the keys are compared without regard to case.
        /// </summary>
        public Hashtable MapJson2Hashtable(string json, bool ignoreCase)
        {
            var token = string.IsNullOrEmpty(json) ? null : JToken.Parse(json) as JObject;
            return token == null ? NewTable(ignoreCase) : (Hashtable)ToObject(token, ignoreCase);
        }

        private static object ToObject(JToken token, bool ignoreCase)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var table = NewTable(ignoreCase);
                    foreach (var property in (JObject)token)
                    {
                        table[property.Key] = ToObject(property.Value, ignoreCase);
                    }
                    return table;
                case JTokenType.Array:
                    var list = new ArrayList();
                    foreach (var item in (JArray)token)
                    {
                        list.Add(ToObject(item, ignoreCase));
                    }
                    return list;
                default:
                    return ((JValue)token).Value;
            }
        }

        private static Hashtable NewTable(bool ignoreCase)
        {
            return ignoreCase ? new Hashtable(System.StringComparer.OrdinalIgnoreCase) : new Hashtable();
        }
    }
}
