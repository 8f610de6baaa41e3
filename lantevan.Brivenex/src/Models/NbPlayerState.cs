using Newtonsoft.Json;

namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 课件播放器状态: the slide (indexh) and the step within it (indexf) the player is on.
    /// </summary>
    public class NbPlayerState
    {
        [JsonProperty("indexh")]
        public int Indexh { get; set; }

        [JsonProperty("indexf")]
        public int Indexf { get; set; }
    }
}
