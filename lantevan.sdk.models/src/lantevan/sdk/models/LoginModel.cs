/*
 * Models a login response. LoginResultModel adds a success flag, a message and a dataMap payload
 * to SdkResultModel, and LoginDataModel splits that payload into an access token and a user. The
 * JSON keys dataMap, access_token and user_bean are renamed onto Data, AccToken and User.
 */
using SELMELIO.Models;
using Newtonsoft.Json;

namespace lantevan.sdk.models
{
    public class LoginResultModel : SdkResultModel
    {
        private LoginDataModel _dataMap;
        private bool _success;
        private string _msg;

        [JsonProperty("dataMap")]
        public LoginDataModel Data
        {
            get { return _dataMap; }
            set { _dataMap = value; }
        }

        /// <summary>
        /// This property and ResultMsg have no JsonProperty, so their property names are their JSON
        /// keys. An absent flag reads as false.
        /// </summary>
        public bool IsSuccess
        {
            get { return _success; }
            set { _success = value; }
        }

        public string ResultMsg
        {
            get { return _msg; }
            set { _msg = value; }
        }
    }

    public class LoginDataModel
    {
        private AccessTokenModel _token;
        private UserModel _user;

        [JsonProperty("access_token")]
        public AccessTokenModel AccToken
        {
            get { return _token; }
            set { _token = value; }
        }

        [JsonProperty("user_bean")]
        public UserModel User
        {
            get { return _user; }
            set { _user = value; }
        }
    }
}
