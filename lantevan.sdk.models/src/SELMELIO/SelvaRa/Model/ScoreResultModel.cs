/*
 * Pairs the string operation code with an integer result read from _APP_RESULT.
 */
using Newtonsoft.Json;

namespace SELMELIO.SelvaRa.Model
{
    public class ScoreResultModel
    {
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Code { get; set; }

        [JsonProperty("_APP_RESULT")]
        public int Score { get; set; }
    }
}
