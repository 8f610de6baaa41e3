using Newtonsoft.Json;

namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 播放器当前页 (the player's changeState message).
    /// </summary>
    public class NbCurrentPageModel
    {
        [JsonProperty("state")]
        public NbPlayerState State { get; set; } = new NbPlayerState();
    }
}
