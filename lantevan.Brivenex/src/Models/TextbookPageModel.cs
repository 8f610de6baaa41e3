using Newtonsoft.Json;

namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 教材页: a page of a textbook with its page pictures, as insertTextbookCallback receives it.
    /// </summary>
    public class TextbookPageModel
    {
        [JsonProperty("page")]
        public int Page { get; set; }

        [JsonProperty("hdImgUrl")]
        public string HDImgUrl { get; set; } = string.Empty;

        [JsonProperty("thumbImgUrl")]
        public string ThumbImgUrl { get; set; } = string.Empty;
    }
}
