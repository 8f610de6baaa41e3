/*
 * Holds two token strings; the JSON key platformToken is mapped onto the HomeworkToken property.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    public class TokenDataModel
    {
        [JsonProperty("platformToken")]
        public string HomeworkToken { get; set; }

        [JsonProperty("appToken")]
        public string AppToken { get; set; }
    }
}
