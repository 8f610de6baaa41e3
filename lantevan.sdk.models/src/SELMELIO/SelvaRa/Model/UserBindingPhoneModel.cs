using Newtonsoft.Json;

namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// 保存
    /// </summary>
    public class UserBindingPhoneModel
    {
        /// <summary>
        /// 接口返回的用户信息
        /// </summary>
        [JsonProperty("msg")]
        public string Message { get; set; }
        /// <summary>
        /// 注册测试用户后返回的状态
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public int Result { get; set; }
    }
}
