using System.Collections.Generic;
using Newtonsoft.Json;

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>
    /// One chapter of the review overview: its first page, how many of its resources passed
    /// (ok), failed (ng) or are not reviewed yet (no), and the failed ones to go to.
    /// </summary>
    public class AuditView
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Page number the chapter starts on; front matter is numbered from 1000 and back matter
        /// from 3000, so the list shows front matter, body, back matter.
        /// </summary>
        [JsonProperty("index_start_page_num")]
        public int IndexStartPageNum { get; set; }

        [JsonProperty("ok_cnt")]
        public int OkCount { get; set; }

        [JsonProperty("ng_cnt")]
        public int NgCount { get; set; }

        [JsonProperty("no_cnt")]
        public int NoCount { get; set; }

        [JsonProperty("ng_list")]
        public List<NgRes> NgResList { get; set; } = new List<NgRes>();
    }
}
