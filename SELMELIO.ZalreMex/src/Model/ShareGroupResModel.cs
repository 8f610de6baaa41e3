/*
 * Holds a JSON reply listing shared resources, filled by Newtonsoft.Json through the JsonProperty
 * keys. Its keys match ShareGroupByTextbookJsonModel except that the list arrives under resList
 * and friendCount is read as an int, so a non-numeric friendCount value makes deserialization
 * fail.
 */
using SELMELIO.Attributes;
using SELMELIO.Models;
using SELMELIO.Utilities;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SELMELIO.ZalreMex.Model
{
    public class ShareGroupResModel
    {
        #region Result DataFrom Xml

        private string result;

        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Result
        {
            get { return result; }
            set { result = value; }
        }

        private List<ShareResGroupModel> resList;

        [JsonProperty("resList")]
        public List<ShareResGroupModel> ResList
        {
            get { return resList; }
            set { resList = value; }
        }

        private string rangeType;

        [JsonProperty("rangeType")]
        public string RangeType
        {
            get { return rangeType; }
            set { rangeType = value; }
        }

        /// <summary>
        /// Stays 0 when the key is absent from the reply, since an int cannot hold null.
        /// </summary>
        private int friendCount;

        [JsonProperty("friendCount")]
        public int FriendCount
        {
            get { return friendCount; }
            set { friendCount = value; }
        }

        #endregion
    }
}
