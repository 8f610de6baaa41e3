using Newtonsoft.Json;
using SELMELIO.Models;

namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 在线资源: a resource of a resource list as the courseware page receives it, with the address
    /// the page plays it from. Its other fields are those of the platform's resource record.
    /// </summary>
    public class OnlineResource : UserResourceModel
    {
        /// <summary>
        /// 资源库 (sch_res_flag of the query that found it)
        /// </summary>
        [JsonProperty("res_source_type")]
        public string ResSourceType { get; set; } = string.Empty;

        /// <summary>
        /// 播放地址
        /// </summary>
        [JsonProperty("player_url")]
        public string PlayerUrl { get; set; } = string.Empty;

        /// <summary>
        /// 上传者头像
        /// </summary>
        [JsonProperty("user_image")]
        public string UserImage { get; set; } = string.Empty;
    }
}
