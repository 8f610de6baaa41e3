using Newtonsoft.Json;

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

        /// <summary>
        /// The object the JSON text holds; default(T) for empty text.
        /// </summary>
        public T JsonsDeserialize<T>(string json)
        {
            return DeserializeJsonToObject<T>(json);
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
    }
}
