/*
 * Maps one page of a resource listing response: a result code, the resource list under "resList",
 * and paging counters under the "_APP_P_COUNT", "_APP_RESULT_COUNT" and "_APP_P_NO" keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// 用户资源分页数据
    /// </summary>
    public class UserResourceJsonModel
    {
        /// <summary>
        /// No initializer, so Result stays null when the response lacks "_APP_RESULT_OPT_CODE",
        /// unlike the "" defaults in the other models.
        /// </summary>
        private string result;

        /// <summary>
        /// 返回命令是否成功
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Result
        {
            get { return result; }
            set { result = value; }
        }

        /// <summary>
        /// Null until assigned; a response without "resList" leaves it null rather than empty.
        /// </summary>
        private List<UserResourceModel> userResourcesList;

        /// <summary>
        /// 用户资源集合
        /// </summary>
        [JsonProperty("resList")]
        public List<UserResourceModel> UserResourcesList
        {
            get { return userResourcesList; }
            set { userResourcesList = value; }
        }

        /// <summary>
        /// Counters stay 0 when their keys are absent, and Json.NET throws when a present value
        /// cannot be converted to int.
        /// </summary>
        private int totalPage = 0;
        private int totalCount = 0;
        private int curPageNum = 0;

        [JsonProperty("_APP_P_COUNT")]
        public int TotalPage
        {
            get { return totalPage; }
            set { totalPage = value; }
        }

        [JsonProperty("_APP_RESULT_COUNT")]
        public int TotalCount
        {
            get { return totalCount; }
            set { totalCount = value; }
        }

        [JsonProperty("_APP_P_NO")]
        public int CurPageNum
        {
            get { return curPageNum; }
            set { curPageNum = value; }
        }

    }
}
