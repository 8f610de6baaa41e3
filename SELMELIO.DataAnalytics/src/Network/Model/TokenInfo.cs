using Newtonsoft.Json;

namespace SELMELIO.DataAnalytics.Network.Model
{
    /// <summary>
    /// Shape of the token reply's "result" object: the token and how many seconds it lasts.
    /// </summary>
    class TokenInfo
    {
        #region Properties
        [JsonProperty("token")]
        internal string Token { get; set; }

        [JsonProperty("expires_in")]
        internal int ExpiresIn { get; set; }
        #endregion

        #region Constructor
        public TokenInfo()
        {

        }
        #endregion
    }
}
