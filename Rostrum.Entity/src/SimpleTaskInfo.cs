using Newtonsoft.Json;

namespace Rostrum.Entity
{
    /// <summary>
    /// A task already sent to a class: the class, the task card's name and its review state (0:
    /// not reviewed).
    /// </summary>
    public class SimpleTaskInfo
    {
        [JsonProperty("className")]
        public string ClassName { get; set; }

        [JsonProperty("cardName")]
        public string CardName { get; set; }

        [JsonProperty("ugcState")]
        public int UgcState { get; set; }
    }
}
