/*
 * Carries only the _APP_RESULT_OPT_CODE string from a JSON response.
 */
using Newtonsoft.Json;

namespace SELMELIO.SelvaRa.Model
{
    public class ReportResultModel
    {
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Code { get; set; }
    }
}
