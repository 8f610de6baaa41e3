using Newtonsoft.Json;

namespace lantevan.Brivenex.Responses
{
    /// <summary>
    /// 删除课件的应答
    /// </summary>
    public class DeleteCourseResponse
    {
        /// <summary>
        /// 删除的数量
        /// </summary>
        [JsonProperty("count")]
        public int Count { get; set; }

        [JsonIgnore]
        public bool IsOk => Count > 0;
    }
}
