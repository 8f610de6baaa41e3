using lantevan.Brivenex.Models;
using Newtonsoft.Json;

namespace lantevan.Brivenex.RemoteControl.Data
{
    /// <summary>
    /// 发送给遥控端的当前页: the player state the phone receives as State.
    /// </summary>
    public class SendNbCurrentPageModel
    {
        [JsonProperty("state")]
        public NbPlayerState State { get; set; } = new NbPlayerState();
    }
}
