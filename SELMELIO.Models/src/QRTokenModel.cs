/*
 * Holds the reply that starts a QR login, as read by Newtonsoft.Json. It has a result code under
 * the same "_APP_RESULT_OPT_CODE" key as QRLoginInfoModel, the token, the "wx_url" address and a
 * message. It carries no user data or cookies.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// qr二维码登录
    /// </summary>
    public class QRTokenModel
    {
        #region 字段
        /// <summary>
        /// Stays 0 when the key is absent, so a missing code looks the same as a returned 0.
        /// </summary>
        private int result;
        private string token;
        private string wxUrl;
        /// <summary>
        /// Null unless the reply has a "msg" key.
        /// </summary>
        private string msg;
        #endregion

        #region 属性

        /// <summary>
        /// 返回码
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public int Result
        {
            get { return result; }
            set { result = value; }
        }

        /// <summary>
        /// Token口令——二维码生成对象
        /// </summary>
        [JsonProperty(propertyName: "token")]
        public string Token
        {
            get { return token; }
            set { token = value; }
        }

        /// <summary>
        /// WxUrl登录成功后跳转的地址
        /// </summary>
        [JsonProperty(propertyName: "wx_url")]
        public string WxUrl
        {
            get { return wxUrl; }
            set { wxUrl = value; }
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        [JsonProperty(propertyName: "msg")]
        public string Msg
        {
            get { return msg; }
            set { msg = value; }
        }
        #endregion
    }
}
