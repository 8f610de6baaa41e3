/*
 * Receives a paged resource-list response: the items under "resList" with the result code, page
 * and item totals, and a base path from "u_path". Its properties are plain and raise no change
 * notifications, unlike the item models they contain.
 */
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.Model
{
    public class SharedResListResultModel
    {
        private SharedResDataModelList sharedResDataModelList;
        private string code;
        /// <summary>
        /// Nullable, so a total missing from the response stays null instead of reading as 0.
        /// </summary>
        private int? totalPage;
        private int? totalCount;
        private string baseUrl;

        /// <summary>
        /// Left null, not empty, when the response has no "resList" key.
        /// </summary>
        [JsonProperty("resList")]
        public SharedResDataModelList SharedResDataModelList
        {
            get { return sharedResDataModelList; }
            set { sharedResDataModelList = value; }
        }

        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        [JsonProperty("totalpage")]
        public int? TotalPage
        {
            get { return totalPage; }
            set { totalPage = value; }
        }

        [JsonProperty("_APP_RESULT_COUNT")]
        public int? TotalCount
        {
            get { return totalCount; }
            set { totalCount = value; }
        }

        [JsonProperty("u_path")]
        public string BaseUrl
        {
            get { return baseUrl; }
            set { baseUrl = value; }
        }
    }
}
