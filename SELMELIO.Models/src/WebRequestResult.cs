/*
 * Holds the result code that Json.NET reads from a web response.
 */
namespace SELMELIO.Models
{
    public class WebRequestResult
    {
        /// <summary>
        /// Json.NET fills this from the JSON key _APP_RESULT_OPT_CODE, not from the property name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("_APP_RESULT_OPT_CODE")]
        public string ResultCode { get; set; }
    }
}
