/*
 * Holds a state code and a message read from JSON with Newtonsoft.Json, mapping the keys "s_state"
 * and "msg" onto States and Msg. Both are plain strings with no checks, so a missing key leaves
 * the property null.
 */
using SELMELIO.Attributes;
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// 教师或者审批返回验证码
    /// </summary>
    public class ElevenBookInfoModel
    { 
        #region 字段
        private string states; 
        private string msg; 
        #endregion

        #region 属性
        /// <summary>
        /// Ctrs返回的编码
        /// </summary>
        [JsonProperty(propertyName: "s_state")]
        public string States
        {
            get { return states; }
            set { states = value; }
        }

        /// <summary>
        /// CTRS返回的信息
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
