using Newtonsoft.Json;

namespace Util.Http.Entity
{
    /// <summary>
    /// The signed-in user as the textbook SDK knows them: their id and the token its book server
    /// takes.
    /// </summary>
    public class Account
    {
        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonIgnore]
        public string Token { get; set; }

        /// <summary>
        /// The role the user signed in as (the student client sets it from the current role).
        /// </summary>
        [JsonIgnore]
        public string UserRole { get; set; }

        /// <summary>
        /// The subject of that role.
        /// </summary>
        [JsonIgnore]
        public string Subject { get; set; }
    }
}
