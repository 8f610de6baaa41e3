/*
 * Carries a list of group users under the list key, plus a result code kept as a string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SELMELIO.Models
{
    /// <summary>
    /// LstUserInnfo stays null when the JSON has no list key.
    /// </summary>
    public class GroupUserInfoResult
    {
        /// <summary>
        /// 返回代码
        /// </summary>
        [JsonProperty(PropertyName = "_APP_RESULT_OPT_CODE")]
        public string Code { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        [JsonProperty(PropertyName = "list")]
        public List<GroupUserInfoModel> LstUserInnfo { get; set; }
    }
}
