using Newtonsoft.Json;

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>
    /// A resource that failed review: the reader goes to its page and marks it at Position
    /// ("left,top,right,bottom" in page coordinates).
    /// </summary>
    public class NgRes
    {
        [JsonProperty("res_id")]
        public string ResId { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("page_num")]
        public int PageNum { get; set; }

        [JsonProperty("position")]
        public string Position { get; set; }
    }
}
