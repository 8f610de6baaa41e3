/*
 * Holds a response envelope read through Newtonsoft.Json: the "msg" text, a "statusCode" kept as a
 * string rather than a number, and the topic resource records carried under "dataList".
 */
using System.Collections.Generic;

namespace SELMELIO.Models
{
    public class TopicResourceResultModel
    {
        /// <summary>
        /// 消息
        /// </summary>
        [Newtonsoft.Json.JsonProperty("msg")]
        public string Msg { get; set; }

        /// <summary>
        /// 消息编码
        /// </summary>
        [Newtonsoft.Json.JsonProperty("statusCode")]
        public string Code { get; set; }

        /// <summary>
        /// 数据列表
        /// </summary>
        [Newtonsoft.Json.JsonProperty("dataList")]
        public List<TopicResourceModel> LstTopicRes { get; set; }
    }
}
