using System.Collections.Generic;
using Newtonsoft.Json;

namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// 返回上传资源实体类
    /// </summary>
    public class ReturnUserResourceModel : ReturnJsonUserResourcesModel
    {
        /// <summary>
        /// 获得资源返回的id
        /// </summary>
        [JsonProperty("listResult")]
        public IList<ReturnUserListResult> ListResult { get; set; }
    }
}
