/*
 * Reads only _APP_RESULT_OPT_CODE and keeps it as a string, unlike OssUrlResultModel, which reads
 * the same key as an int.
 */
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.Model
{
    public class ReportResultModel
    {
        private string mCode;

        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Code
        {
            get { return mCode; }
            set { mCode = value; }
        }
    }
}
