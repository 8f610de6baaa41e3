/*
 * Maps an exercise type record from snake_case JSON keys; Rkxd and Zxxkc each pair a numeric code
 * with its name in RkxdName and ZxxkcName.
 */
using Newtonsoft.Json;

namespace lantevan.Brivenex.Models
{
    public class ExerciseType
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("type_id")]
        public int TypeId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("rkxd")]
        public int Rkxd { get; set; }

        [JsonProperty("rkxd_name")]
        public string RkxdName { get; set; }

        [JsonProperty("zxxkc")]
        public int Zxxkc { get; set; }

        [JsonProperty("zxxkc_name")]
        public string ZxxkcName { get; set; }

        [JsonProperty("s_state")]
        public int SState { get; set; }
    }
}
