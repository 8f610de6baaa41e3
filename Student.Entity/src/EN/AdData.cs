using Newtonsoft.Json;

namespace Student.Entity.EN
{
    /// <summary>
    /// An advertisement: its picture, the page it leads to and its title.
    /// </summary>
    public class AdData
    {
        [JsonProperty("imageUrl")]
        public string ImageUrl { get; set; }

        [JsonProperty("linkUrl")]
        public string LinkUrl { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }
}
