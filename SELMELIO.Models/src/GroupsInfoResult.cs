using Newtonsoft.Json;
using System.Collections.Generic;

namespace SELMELIO.Models
{
    /// <summary>
    /// 查询组返回实体
    /// </summary>
    public class GroupsInfoResult
    {
        /// <summary>
        /// 返回参数
        /// </summary>
        [JsonProperty(PropertyName = "_APP_RESULT_OPT_CODE")]
        public string Code { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        [JsonProperty(PropertyName = "list")]
        public List<GroupInfoModel> LstGroups { get; set; }
    }
}
