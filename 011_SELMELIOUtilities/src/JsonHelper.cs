using Newtonsoft.Json;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// JSON text to and from objects through Newtonsoft.Json.
    /// </summary>
    public class JsonHelper
    {
        public static JsonHelper Instance { get; } = new JsonHelper();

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
