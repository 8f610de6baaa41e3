using Newtonsoft.Json;

namespace lantevan.sdk.reader.Transfer
{
    /// <summary>
    /// The PC package of a textbook in the textbook-info reply: where it lies on the file server,
    /// its size and its cover.
    /// </summary>
    public class FilePcModel
    {
        [JsonProperty("path")]
        public string Path { get; set; }

        [JsonProperty("size")]
        public long Size { get; set; }

        [JsonProperty("preview")]
        public string Preview { get; set; }
    }
}
