using Newtonsoft.Json;
using System.Collections.Generic;

namespace SELMELIO.Models
{
    /// <summary>
    /// 获取服务器信息响应对象
    /// </summary>
    public class ServerInfoResultModel
    {
        /// <summary>
        /// 服务器信息列表
        /// </summary>
        [JsonProperty("_APP_RESULT_LIST")]
        public List<ServerInfoModel> LstServerInfo { get; set; }
    }
}
