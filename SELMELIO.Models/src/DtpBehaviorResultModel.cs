/*
 * Wraps one behavior record together with a status code read from the _APP_RESULT_OPT_CODE key.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// The status here is an int, while the group result classes read that key as a string.
    /// </summary>
    public class DtpBehaviorResultModel
    {
        /// <summary>
        /// 数据
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public DtpBehaviorModel Data { get; set; }

        /// <summary>
        /// 请求状态
        /// </summary>
        [JsonProperty(PropertyName = "_APP_RESULT_OPT_CODE")]
        public int State { get; set; }
    }
}
