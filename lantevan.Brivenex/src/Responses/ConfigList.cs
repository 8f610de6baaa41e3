/*
 * Models configuration entries from a JSON response; an entry's config_value is itself a JSON
 * string, which Configs parses into a type and list of strings.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace lantevan.Brivenex.Responses
{
   public class ConfigValue
    {
        [JsonProperty("type")] 
        public string Type { get; set; } = string.Empty;

        [JsonProperty("data")] 
        public List<string> Data { get; set;} = new List<string>();
    }
    public class ConfigList
    {
        [JsonProperty("id")] 
        public int Id { get; set;}

        [JsonProperty("config_key")] 
        public string ConfigKey { get; set;} = string.Empty;

        [JsonProperty("config_value")] 
        public string ConfigValue { get; set;} = string.Empty;

        [JsonProperty("remark")] 
        public string Remark { get; set;} = string.Empty;

        /// <summary>
        /// Parsed anew on every read, so it follows changes to ConfigValue; malformed JSON throws
        /// here.
        /// </summary>
        [JsonIgnore]
        public ConfigValue Configs => JsonConvert.DeserializeObject<ConfigValue>(ConfigValue);
    }
}
