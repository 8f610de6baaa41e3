using Newtonsoft.Json;

namespace Rostrum.Entity.Account
{
    /// <summary>
    /// One role of the user; the pages are told the current one.
    /// </summary>
    public class UserAuth
    {
        [JsonProperty("roleId")]
        public string RoleId { get; set; }

        [JsonProperty("isCurrentRole")]
        public bool IsCurrentRole { get; set; }
    }
}
