using Newtonsoft.Json;

namespace lantevan.Brivenex.Extensions
{
    /// <summary>
    /// A pen event for the phone's player: its type and its data.
    /// </summary>
    public class PenDataPair<TType, TData>
    {
        public PenDataPair(TType type, TData data)
        {
            Type = type;
            Data = data;
        }

        [JsonProperty("type")]
        public TType Type { get; }

        [JsonProperty("data")]
        public TData Data { get; }
    }
}
