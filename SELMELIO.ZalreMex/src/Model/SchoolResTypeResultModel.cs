/*
 * Holds a reply whose data key is a list of strings, next to errCode and errMsg.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SELMELIO.ZalreMex.Model
{
    public class SchoolResTypeResultModel
    {
        private List<string> mTypeNumberList;

        private int mErrCode;

        private string mErrMessage;

        [JsonProperty("data")]
        public List<string> TypeNumberList
        {
            get { return mTypeNumberList; }
            set { mTypeNumberList = value; }
        }

        /// <summary>
        /// An absent errCode key leaves this at 0, so a reply with errCode 0 and one without
        /// errCode look the same here.
        /// </summary>
        [JsonProperty("errCode")]
        public int ErrCode
        {
            get { return mErrCode; }
            set { mErrCode = value; }
        }

        [JsonProperty("errMsg")]
        public string ErrMessage
        {
            get { return mErrMessage; }
            set { mErrMessage = value; }
        }
    }
}
