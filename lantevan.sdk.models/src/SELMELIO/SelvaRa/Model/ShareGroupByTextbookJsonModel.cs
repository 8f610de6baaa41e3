using System.Collections.Generic;
using Newtonsoft.Json;

namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// 共享资源分组Model,根据教材分组
    /// </summary>
    /// <example>
    /// {
    ///"rangeType": 1,
    ///"friendCount": 1,
    ///"_APP_RESULT_OPT_CODE": "200002",
    ///"tbList": [
    ///  {
    ///     "g_id": "a^b^c",
    ///     "name": "教材名称",
    ///    "t_to_g_id": 0(0非1是)
    ///  }
    ///]
    ///}
    /// </example>
    public class ShareGroupByTextbookJsonModel
    {

        /// <summary>
        /// 获取列表的Code   枚举类型见WebLoader
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Result { set; get; }

        /// <summary>
        /// String so the numeric rangeType in the answer is still read without error.
        /// </summary>
        [JsonProperty("rangeType")]
        public string RangeType { set; get; }
        /// <summary>
        /// Null when the answer has no tbList, so callers check it before looping.
        /// </summary>
        [JsonProperty("tbList")] 
        public List<ShareTbGroupModel> GroupList { set; get; }
        /// <summary>
        /// A string here, while ShareGroupResModel reads the same field as an int.
        /// </summary>
        [JsonProperty("friendCount")]
        public string FriendCount { set; get; }
    }
}
