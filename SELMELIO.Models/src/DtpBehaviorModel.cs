/*
 * Holds one user action record: who acted, on what object, which action, and when. Json.NET maps
 * each property from its snake_case key.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// The request time is kept as a plain string, so no date parsing or format check happens when
    /// reading.
    /// </summary>
    public class DtpBehaviorModel
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        [JsonProperty(PropertyName = "active_user")]
        public string UserId { get; set; }

        /// <summary>
        /// 请求目标
        /// </summary>
        [JsonProperty(PropertyName = "passive_obj")]
        public string PassiveObj { get; set; }

        /// <summary>
        /// 操作名称
        /// </summary>
        [JsonProperty(PropertyName = "action_title")]
        public string ActionTitle { get; set; }

        /// <summary>
        /// 请求时间
        /// </summary>
        [JsonProperty(PropertyName = "create_time")]
        public string CreateTime { get; set; }
    }
}
