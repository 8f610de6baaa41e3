using System.Collections.Generic;
using Newtonsoft.Json;

namespace Rostrum.Entity.Account
{
    /// <summary>
    /// The signed-in teacher, as the sign-in answers it.
    /// </summary>
    public class Account
    {
        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("realName")]
        public string RealName { get; set; } = string.Empty;

        [JsonProperty("avatarUrl")]
        public string AvatarUrl { get; set; }

        [JsonProperty("userAuths")]
        public List<UserAuth> UserAuths { get; set; } = new List<UserAuth>();

        /// <summary>
        /// The functions the user may use; null when the sign-in named none.
        /// </summary>
        [JsonProperty("functionListMap")]
        public List<FunctionMap> functionListMap { get; set; }

        /// <summary>
        /// The token has expired: no server call is made until the user signs in again.
        /// </summary>
        [JsonIgnore]
        public bool TokenExpired { get; set; }
    }
}
