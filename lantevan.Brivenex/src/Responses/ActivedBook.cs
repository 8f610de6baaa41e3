using Newtonsoft.Json;

namespace lantevan.Brivenex.Responses
{
    /// <summary>
    /// 激活的书
    /// </summary>
    public class ActivedBook
    {
        [JsonProperty("tb_id")]
        public string BookId { get; set; }

        [JsonProperty("tb_name")]
        public string BookName { get; set; }
    }
}
