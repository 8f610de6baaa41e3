/*
 * Maps a list of option records, each with an id, a description and an is_answer value kept as a
 * string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace lantevan.Brivenex.Models
{
    public class Datum
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("desc")]
        public string Desc { get; set; }

        [JsonProperty("is_answer")]
        public string IsAnswer { get; set; }
    }

    public class Options
    {
        [JsonProperty("data")]
        public List<Datum> Data { get; set; }
    }
}
