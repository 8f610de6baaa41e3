using System.Collections.Generic;
using Newtonsoft.Json;

namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// 共享资源分组Model,根据rangeType 读取返回的json. 个人电子书桌需求
    /// </summary>
    /// <example>
    /// {
    ///    "_APP_RESULT_OPT_CODE": "200002",
    ///    "resList": [
    ///        {
    ///            "id": 1,
    ///            "name": "价廉物美的好友"
    ///        },
    ///        {
    ///            "id": 2,
    ///            "name": "性格奇特的好友"
    ///        }
    ///    ],
    ///    "rangeType": 3
    ///}
    /// </example>
    public class ShareGroupResModel
    {
        /// <summary>
        /// 获取列表的Code   枚举类型见WebLoader
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Result { set; get; }


        // rangeType 为1：所有好友；2：指定分组里的好友；3：自定义分组里的好友
        // 后面2个属性名物理模型没变.
        [JsonProperty("resList")]
        public List<ShareResGroupModel> ResList { set; get; }
        /// <summary>
        /// Kept as a string although the sample sends a number; Newtonsoft.Json converts it on
        /// reading.
        /// </summary>
        [JsonProperty("rangeType")]
        public string RangeType { set; get; }
        /// <summary>
        /// An int here, unlike the string FriendCount in ShareGroupByTextbookJsonModel; a missing
        /// field leaves it 0.
        /// </summary>
        [JsonProperty("friendCount")]
        public int FriendCount { set; get; }

    }
}
