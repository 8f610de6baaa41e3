using Newtonsoft.Json;

namespace lantevan.Brivenex.Responses
{
    /// <summary>
    /// 官课信息: links a courseware and its copy in the official library.
    /// </summary>
    public class OfficialInfoResponse
    {
        /// <summary>
        /// 官课的原课件Id (on the official copy)
        /// </summary>
        [JsonProperty("originCourseId")]
        public string OriginCourseId { get; set; } = string.Empty;

        /// <summary>
        /// 上架后的官课Id (on the source courseware)
        /// </summary>
        [JsonProperty("lantevanOfficalCourseId")]
        public string LantevanOfficalCourseId { get; set; } = string.Empty;
    }
}
