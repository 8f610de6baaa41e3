/*
 * Models a JSON response that pairs the inherited error fields with a "result" object deserialized
 * into TokenInfo.
 */
using Newtonsoft.Json;

namespace SELMELIO.DataAnalytics.Network.Model
{
    class TokenModel: BaseModel
    {
        #region Private Fields
        TokenInfo result;
        #endregion

        #region Properties
        /// <summary>
        /// Stays null if the response omits "result".
        /// </summary>
        [JsonProperty("result")]
        internal TokenInfo Result { get; set; }
        #endregion

        #region Constructor
        public TokenModel()
        {

        }
        #endregion
    }
}
