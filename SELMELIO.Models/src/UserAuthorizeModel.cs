/*
 * Holds a user's authorization settings read from JSON: whether the app may be used, a version
 * number, and several id lists kept as plain strings.
 */
using Newtonsoft.Json;
using System;

namespace SELMELIO.Models
{
    public class UserAuthorizeModel
    {
        [JsonProperty(PropertyName = "app")]
        public bool IsUseApp { get; set; }

        /// <summary>
        /// The JSON key "periodId" maps onto XDIds, and "subjectIds" maps onto XKIds.
        /// </summary>
        [JsonProperty(PropertyName = "periodId")]
        public string XDIds { get; set; }

        [JsonProperty(PropertyName = "publisher")]
        public string PublisherIds { get; set; }

        [JsonProperty(PropertyName = "subjectIds")]
        public string XKIds { get; set; }

        [JsonProperty(PropertyName = "bookIds")]
        public string BookIds { get; set; }

        [JsonProperty(PropertyName = "version")]
        public int Version { get; set; }
    }
}
