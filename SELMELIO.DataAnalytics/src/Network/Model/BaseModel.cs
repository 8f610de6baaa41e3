/*
 * Holds the error fields shared by JSON response models, mapped from the "errmsg" and "errcode"
 * keys.
 */
using Newtonsoft.Json;

namespace SELMELIO.DataAnalytics.Network.Model
{
    class BaseModel
    {
        #region Private Fields
        string errMsg;
        string errCode;
        #endregion

        #region Properties
        /// <summary>
        /// The attribute lets Json.NET bind this internal property, which it would otherwise skip.
        /// </summary>
        [JsonProperty("errmsg")]
        internal string ErrMsg { get; set; }

        [JsonProperty("errcode")]
        internal string ErrCode { get; set; }
        #endregion

        #region Constructor
        public BaseModel()
        {

        }
        #endregion

    }
}
