/*
 * Models a JSON response whose "result" object carries a "url" string, alongside the error fields
 * inherited from BaseModel. Deserializing an EndPointModel fills Result with an EndPointInfo.
 */
using Newtonsoft.Json;

namespace SELMELIO.DataAnalytics.Network.Model
{
    class EndPointModel: BaseModel
    {
        #region Private Fields
        EndPointInfo result;
        #endregion

        #region Properties
        /// <summary>
        /// Stays null when the response has no "result" key.
        /// </summary>
        [JsonProperty("result")]
        internal EndPointInfo Result { get; set; }
        #endregion

        #region Constructor
        public EndPointModel()
        {

        }
        #endregion
    }

    class EndPointInfo
    {
        #region Private Fields
        string url;
        #endregion

        #region Properties
        [JsonProperty("url")]
        internal string Url { get; set; }
        #endregion

        #region Constructor
        public EndPointInfo()
        {

        }
        #endregion
    }
}
