using SELMELIO.Models;
using Newtonsoft.Json;

namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// 激活
    /// </summary>
    public class UserActivateModel
    {
        /// <summary>
        /// 接查询是否存在的结果
        /// </summary>
        [JsonProperty("userInfo")]
        public string UserModelInfo { get; set; }
        /// <summary>
        /// 用户信息提示
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }
        /// <summary>
        /// 测试用户注册的状态
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public int Result { get; set; }
        /// <summary>
        /// 用户账号的完整模型
        /// </summary>
        public UserModel UserModelResult { get; set; }
    }
}
