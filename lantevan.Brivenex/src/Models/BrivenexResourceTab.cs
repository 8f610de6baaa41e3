using Newtonsoft.Json;

namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 资源页签
    /// </summary>
    public class BrivenexResourceTab
    {
        [JsonProperty("id")]
        public BrivenexResourceType Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Initialize makes every tab visible, then clears this for ids in its hide list.
        /// </summary>
        [JsonProperty("visible")]
        public bool Visible { get; set; }
    }
}
