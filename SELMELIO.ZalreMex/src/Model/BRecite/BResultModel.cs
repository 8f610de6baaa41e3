/*
 * Wraps a resource listing reply: the BResResultModel page under data, plus the errCode and errMsg
 * status. It has the same shape as BActivityResultModel but a different payload.
 */
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.Model.BRecite
{
    public class BResultModel
    {
        private BResResultModel _resData;
        /// <summary>
        /// Defaults to 0 when errCode is absent.
        /// </summary>
        private int _errorCode;
        private string _errorMessage;

        [JsonProperty("data")]
        public BResResultModel ResData
        {
            get { return _resData; }
            set { _resData = value; }
        }

        [JsonProperty("errCode")]
        public int ErrorCode
        {
            get { return _errorCode; }
            set { _errorCode = value; }
        }

        [JsonProperty("errMsg")]
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }
    }
}
