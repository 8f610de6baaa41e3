using Newtonsoft.Json;

namespace SELMELIO.DataAnalytics.Utils
{
    static class Param
    {
        internal static string ToJson(object param)
        {
            // Json.NET default settings: names as declared and null members included.
            return JsonConvert.SerializeObject(param);
        }
    }
}
