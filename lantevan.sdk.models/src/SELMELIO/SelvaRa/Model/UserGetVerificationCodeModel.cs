using Newtonsoft.Json;

namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// 获取验证码返回结果模型
    /// </summary>
    public class UserGetVerificationCodeModel
    {
        /// <summary>
        /// 错误编码
        /// </summary>
        [JsonProperty("errno")]
        public int ErrorNo { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        [JsonProperty("errmsg")]
        public string Message { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        [JsonProperty("oldUname")]
        public string UserName { get; set; }
        /// <summary>
        /// 获取验证码后计次
        /// </summary>
        [JsonProperty("djs")]
        public int Mark { get; set; }
    }

}
