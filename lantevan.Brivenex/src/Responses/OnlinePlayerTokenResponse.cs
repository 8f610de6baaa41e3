using Newtonsoft.Json;

namespace lantevan.Brivenex.Responses
{
    /// <summary>
    /// 在线播放器Token (p/user/accesstoken); the page gets it through cookies.
    /// </summary>
    public class OnlinePlayerTokenResponse
    {
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public int AppResultOptCode { get; set; }

        [JsonProperty("access_token")]
        public string AccessToken { get; set; } = string.Empty;

        [JsonProperty("user_id")]
        public string UserId { get; set; } = string.Empty;

        [JsonIgnore]
        public bool IsEmpty => string.IsNullOrEmpty(AccessToken);
    }
}
