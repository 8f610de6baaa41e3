/*
 * Defines one class for each kind of reply from the user account calls, each filled by
 * Newtonsoft.Json from the keys in its JsonProperty attributes. Some replies report status through
 * _APP_RESULT_OPT_CODE, others through errno with errmsg, and the same key can map to different C#
 * types in different classes.
 */
using SELMELIO.Models;
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.Model
{
    public class UserActivateModel
    {
        private string jsonUserModelInfo;

        /// <summary>
        /// Receives the user info as a JSON string, not an object; this class does not parse it
        /// into UserModelResult, so the caller fills that property.
        /// </summary>
        [JsonProperty("userInfo")]
        public string UserModelInfo
        {
            get { return jsonUserModelInfo;}
            set { jsonUserModelInfo = value; }
        }
        
        private string message;

        [JsonProperty("message")]
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        private int result;

        /// <summary>
        /// An int here, while the share models read the same key as a string.
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public int Result
        {
            get { return result; }
            set { result = value; }
        }


        public UserModel UserModelResult
        {
            get;
            set;
        }
    }

    public class UserGetVerificationCodeModel
    {
        [JsonProperty("errno")]
        public int ErrorNo
        {
            get; set;
        }

        [JsonProperty("errmsg")]
        public string Message
        {
            get; set;
        }

        [JsonProperty("oldUname")]
        public string UserName
        {
            get; set;
        }

        [JsonProperty("djs")]
        public int Mark
        {
            get; set;
        }
    }

    public class UserBindingPhoneModel
    {
        [JsonProperty("msg")]
        public string Message
        {
            get; set;
        }

        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public int Result
        {
            get; set;
        }
    }

    public class UserGetBackCodeModel
    {
        [JsonProperty("errmsg")]
        public string Message
        {
            get; set;
        }

        /// <summary>
        /// A string here, unlike the int errno in UserGetVerificationCodeModel and
        /// UserRegisterModel, so checks on it must compare text.
        /// </summary>
        [JsonProperty("errno")]
        public string ErrorNumber
        {
            get; set;
        }
    }

    public class UserRegisterModel
    {
        [JsonProperty("errno")]
        public int ErrorNumber
        {
            get; set;
        }

        [JsonProperty("errmsg")]
        public string Message
        {
            get; set;
        }

        /// <summary>
        /// Stays 0 when the reply has no userId key, since an int cannot hold null.
        /// </summary>
        [JsonProperty("userId")]
        public int UserId
        {
            get; set;
        }
    }
}
