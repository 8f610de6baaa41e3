/*
 * Maps a JSON response carrying a numeric result code and a URL onto Result and Url, with the
 * JsonProperty names matching the response keys.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    public class CdnResponseModel
    {
        private int iResult;
        private string sUrl;

        /// <summary>
        /// If a key is absent from the response, Result stays 0 and Url stays null after
        /// deserialization.
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public int Result
        {
            get
            {
                return iResult;
            }
            set
            {
                iResult = value;
            }
        }

        [JsonProperty("RESULT_URL")]
        public string Url
        {
            get
            {
                return sUrl;
            }
            set
            {
                sUrl = value;
            }
        }
    }
}
