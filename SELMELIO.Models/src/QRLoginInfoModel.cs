/*
 * Carries the reply to a QR login as read by Newtonsoft.Json: a result code under
 * "_APP_RESULT_OPT_CODE", a message, a state and a "data" array of UserModel entries. CookieInfo
 * is marked JsonIgnore, so it is never read from or written to JSON and has to be set by code
 * after deserialization.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// qr二维码登录
    /// </summary>
    public class QRLoginInfoModel
    {
        #region 字段
        /// <summary>
        /// Result and State are int, so a missing key leaves 0 and a non-numeric value makes
        /// deserialization fail.
        /// </summary>
        private int result;
        private string msg;
        /// <summary>
        /// Stays null when the reply has no "data" key, while an empty JSON array gives an empty
        /// list.
        /// </summary>
        private List<UserModel> lstUserData;
        private int state;
        private IEnumerable<string> cookieInfo;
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
        /// 信息
        /// </summary>
        [JsonProperty(propertyName: "msg")]
        public string Msg
        {
            get { return msg; }
            set { msg = value; }
        }

        /// <summary>
        /// 数据
        /// </summary>
        [JsonProperty(propertyName: "data")]
        public List<UserModel> LstUserData
        {
            get { return lstUserData; }
            set { lstUserData = value; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [JsonProperty(propertyName: "state")]
        public int State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// Cooies信息
        /// </summary>
        [JsonIgnore]
        public IEnumerable<string> CookieInfo
        {
            get { return cookieInfo; }
            set { cookieInfo = value; }
        }
        #endregion 
    }
}
