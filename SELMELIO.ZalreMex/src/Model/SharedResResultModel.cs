/*
 * Receives a single-resource response, pairing the "resObject" payload, parsed as
 * UserResourceModel, with the string result code. That code sits under the same
 * "_APP_RESULT_OPT_CODE" key that SharedResListResultModel reads.
 */
using SELMELIO.Models;
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.Model
{
    /// <summary>
    /// 资源结果集
    /// </summary>
    public class SharedResResultModel
    {
        /// <summary>
        /// Null when the response carries no "resObject", so check it before use even if Code is
        /// present.
        /// </summary>
        private UserResourceModel userResourceModel;
        private string code;

        /// <summary>
        /// 接口返回用户对象
        /// </summary>
        [JsonProperty("resObject")]
        public UserResourceModel UserResourceModel
        {
            get { return userResourceModel; }
            set { userResourceModel = value; }
        }


        /// <summary>
        /// 接口返回状态码
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Code
        {
            get { return code; }
            set { code = value; }
        }
    }
}
