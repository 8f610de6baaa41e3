using Newtonsoft.Json;
using lantevan.sdk.models;

namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// Reply to a code-recovery request; errno is kept as a string, so compare it with "0" and
    /// "301003" as text.
    /// </summary>
    public class UserGetBackCodeModel
    {
        /// <summary>
        /// 消息"登录成功"/"出错啦",注意如果 errno 为 301003 时， errmsg 为：手机号不存在
        /// </summary>
        [JsonProperty("errmsg")]
        public string Message { get; set; }
        /// <summary>
        /// 错误码，0 表示无错误
        /// </summary>
        [JsonProperty("errno")]
        public string ErrorNumber { get; set; }
    }
    /// <summary>
    /// Book lookup reply; Tbid only counts when Result equals the string "0".
    /// </summary>
    public class UserBookIdModel
    {
        /// <summary>
        /// 图书Id
        /// </summary>
        [JsonProperty("tbId")]
        public string Tbid { get; set; }
        /// <summary>
        /// 接口状态返回,正常返回为：0
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Result { get; set; }
    }
    /// <summary>
    /// Request identifier pair sent with a call; both values are plain strings and no date format
    /// is enforced here.
    /// </summary>
    public class DesModel
    {
        /// <summary>
        /// 请求流水号唯一
        /// </summary>
        [JsonProperty("uuid")]
        public string Uuid { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        [JsonProperty("date")]
        public string Date { get; set; }
    }
    /// <summary>
    /// Registration reply; Code arrives as the string "0" or "1", so test it as text rather than
    /// parsing.
    /// </summary>
    public class RegisterModel
    {
        /// <summary>
        /// 成功时返回“成功”
        /// </summary>
        [JsonProperty("message")]
        public string Msg { get; set; }
        /// <summary>
        /// 成功的code为0，失败时为1。
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }
    }
}
