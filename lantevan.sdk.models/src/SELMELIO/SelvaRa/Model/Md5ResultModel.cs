/*
 * Receives a JSON response and maps it with Newtonsoft.Json. The integer state comes from s_state
 * and the message text from msg.
 */
using Newtonsoft.Json;

namespace SELMELIO.SelvaRa.Model
{
    public class Md5ResultModel
    {
        /// <summary>
        /// 返回状态
        /// </summary>
        [JsonProperty("s_state")]
        public int State { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [JsonProperty("msg")]
        public string Msg { get; set; }
    }
}
