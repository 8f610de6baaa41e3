using System.Collections.Generic;
using Newtonsoft.Json;

namespace lantevan.Brivenex.Responses
{
    /// <summary>
    /// 离线课件用到的资源, by kind: addresses (or, for exams and cards, ids) to download.
    /// </summary>
    public class OfflineSourceResponse
    {
        [JsonProperty("examList")]
        public List<string> ExamList { get; set; } = new List<string>();

        [JsonProperty("cardList")]
        public List<string> CardList { get; set; } = new List<string>();

        [JsonProperty("imageList")]
        public List<string> ImageList { get; set; } = new List<string>();

        [JsonProperty("videoList")]
        public List<string> VideoList { get; set; } = new List<string>();

        [JsonProperty("audioList")]
        public List<string> AudioList { get; set; } = new List<string>();

        [JsonProperty("h5List")]
        public List<string> H5List { get; set; } = new List<string>();

        [JsonProperty("mindList")]
        public List<string> MindList { get; set; } = new List<string>();
    }
}
