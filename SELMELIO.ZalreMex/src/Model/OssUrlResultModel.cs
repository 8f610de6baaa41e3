/*
 * Receives a JSON reply whose _APP_RESULT_OPT_CODE is read as an integer and whose RESULT_URL
 * carries a URL string.
 */
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.Model
{
    public class OssUrlResultModel
    {
        private int mCode;

        private string mOssUrl;

        /// <summary>
        /// If the key is absent, Code stays at its default of 0.
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public int Code
        {
            get { return mCode; }
            set { mCode = value; }
        }

        [JsonProperty("RESULT_URL")]
        public string OssUrl
        {
            get { return mOssUrl; }
            set { mOssUrl = value; }
        }
    }
}
