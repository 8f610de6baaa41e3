/*
 * Holds a JSON reply that carries a count and an integer result code.
 */
namespace SELMELIO.Models
{
    using Newtonsoft.Json;

    public class NotifyMessageModel
    {
        [JsonProperty("count")]
        public int Count { get; set; }

        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public int Result { get; set; }
    }
}
