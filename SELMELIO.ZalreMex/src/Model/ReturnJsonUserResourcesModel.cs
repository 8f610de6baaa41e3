/*
 * Maps the reply key _APP_RESULT_OPT_CODE onto the string Result and declares no other fields.
 */
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.Model
{
    public class ReturnJsonUserResourcesModel
    {
        private string mResult;

        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Result
        {
            get { return mResult; }
            set { mResult = value; }
        }
    }
}
