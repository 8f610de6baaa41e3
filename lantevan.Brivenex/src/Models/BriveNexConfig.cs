/*
 * Maps a JSON configuration object with port, target port, base URI and protocol keys onto string
 * properties.
 */
using Newtonsoft.Json;

namespace lantevan.Brivenex.Models
{
    internal class BriveNexConfig
    {
        [JsonProperty("targetPort")]
        public string TargetPort { get; set; }
        [JsonProperty("port")]
        public string Port { get; set; }
        [JsonProperty("baseUri")]
        public string BaseUri { get; set; }
        [JsonProperty("protocal")]
        public string Protocal { get; set; }
    }
}
