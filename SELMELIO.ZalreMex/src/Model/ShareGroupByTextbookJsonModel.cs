/*
 * Holds a JSON reply that groups shared items by textbook: Newtonsoft.Json fills each property
 * from the key named in its JsonProperty attribute, so the C# names need not match the wire names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SELMELIO.ZalreMex.Model
{
    public class ShareGroupByTextbookJsonModel
    {
        private string rangeType;

        [JsonProperty("rangeType")]
        public string RangeType
        {
            get { return rangeType; }
            set { rangeType = value; }
        }

        private List<ShareTbGroupModel> groupList;

        /// <summary>
        /// The wire key is tbList, so renaming this attribute to match the property name would
        /// leave GroupList null after deserialization.
        /// </summary>
        [JsonProperty("tbList")]
        public List<ShareTbGroupModel> GroupList
        {
            get { return groupList; }
            set { groupList = value; }
        }

        /// <summary>
        /// Kept as a string here, while ShareGroupResModel reads the same key as an int.
        /// </summary>
        private string friendCount;

        [JsonProperty("friendCount")]
        public string FriendCount
        {
            get { return friendCount; }
            set { friendCount = value; }
        }

        private string result;

        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Result
        {
            get { return result; }
            set { result = value; }
        }
    }
}
