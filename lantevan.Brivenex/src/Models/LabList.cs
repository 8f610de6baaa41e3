/*
 * Describes one lab activity entry read from JSON, with ImageUrl locating its icon under the local
 * activities folder.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace lantevan.Brivenex.Models
{
    public class LabList
    {
        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("iconUrl")]
        public string IconUrl { get; set; }

        [JsonIgnore]
        public string ImageUrl => Path.Combine(ConstValues.LOCAL_ACTIVITIES_PATH, IconUrl);

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("enName")]
        public string EnName { get; set; }

        [JsonProperty("groupName")]
        public string GroupName { get; set; }

        [JsonProperty("data")]
        public string Data { get; set; }

        [JsonProperty("UUID")]
        public string UUID { get; set; }
        
    }
}
