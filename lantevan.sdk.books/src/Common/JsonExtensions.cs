using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace lantevan.sdk.books.Common
{
    public static class JsonExtensions
    {
        public static T ToObject<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static T ToObjectJS<T>(this JToken token)
        {
            return token.ToObject<T>();
        }

        public static T GetValue<T>(this JToken token)
        {
            return token.ToObject<T>();
        }
    }
}
