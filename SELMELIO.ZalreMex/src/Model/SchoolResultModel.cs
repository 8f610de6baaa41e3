/*
 * Wraps a SchoolDataResultModel under the data key with errCode and errMsg, the same envelope
 * shape as SchoolResDataModel and SchoolResTypeResultModel.
 */
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.Model
{
    public class SchoolResultModel
    {
        private SchoolDataResultModel mSchoolData;

        private int mErrCode;

        private string mErrMsg;

        [JsonProperty("data")]
        public SchoolDataResultModel SchoolData
        {
            get { return mSchoolData; }
            set { mSchoolData = value; }
        }

        /// <summary>
        /// A missing errCode key deserializes as 0.
        /// </summary>
        [JsonProperty("errCode")]
        public int ErrCode
        {
            get { return mErrCode; }
            set { mErrCode = value; }
        }

        [JsonProperty("errMsg")]
        public string ErrMsg
        {
            get { return mErrMsg; }
            set { mErrMsg = value; }
        }
    }
}
