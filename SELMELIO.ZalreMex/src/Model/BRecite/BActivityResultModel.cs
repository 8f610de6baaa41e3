/*
 * Wraps an activity listing reply: the page payload under data, plus the errCode and errMsg status
 * fields, all bound by Newtonsoft.Json from the keys on each property.
 */
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.Model.BRecite
{
    public class BActivityResultModel
    {
        /// <summary>
        /// Null when the reply has no data key.
        /// </summary>
        private ActivityListResultModel _acResData;
        private int _errorCode;
        private string _errorMessage;

        [JsonProperty("data")]
        public ActivityListResultModel AcResData
        {
            get { return _acResData; }
            set { _acResData = value; }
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
