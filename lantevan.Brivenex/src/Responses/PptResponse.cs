using Newtonsoft.Json;

namespace lantevan.Brivenex.Responses
{
    /// <summary>
    /// PPT转课件的进度 (getPPTprogress): the state of the user's last conversion and, once done,
    /// the id of the courseware made from it.
    /// </summary>
    public class PptResponse
    {
        /// <summary>
        /// 状态: 1 转换成功, -1 转换失败, any other value still converting
        /// </summary>
        [JsonProperty("status")]
        public int Status { get; set; }

        /// <summary>
        /// 课件Id
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; } = string.Empty;

        [JsonIgnore]
        public bool IsOk => Status == 1;

        [JsonIgnore]
        public bool IsError => Status == -1;
    }
}
