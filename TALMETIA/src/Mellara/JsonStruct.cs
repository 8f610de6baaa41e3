/*
 * Defines the JSON shapes that CU deserializes with Newtonsoft.Json. Each response wrapper holds
 * code, msg, a typed data object and a debug array. CU reads data only after the wrapper's code is
 * "1". Property names keep the server's snake_case spelling so they bind to the JSON keys.
 */
namespace TALMETIA.Mellara
{
    public class RespAuthCode
    {
        public string code { get; set; }
        public string msg { get; set; }
        public AuthCode data { get; set; }
        public string[] debug { get; set; }
    }

    public class AuthCode
    {
        public string statusCode { get; set; }
        public string authorize_code { get; set; }
    }

    public class RespUser
    {
        public string code { get; set; }
        public string msg { get; set; }
        public UserID data { get; set; }
        public string[] debug { get; set; }
    }

    public class UserID
    {
        /// <summary>
        /// For login, a statusCode of "1" means the credentials were accepted; for any other value,
        /// UserLogin returns msg as the reason.
        /// </summary>
        public string statusCode { get; set; }
        public string msg { get; set; }
        public string user_id { get; set; }
    }


    public class RespVersion
    {
        public string code { get; set; }
        public string msg { get; set; }
        public VersionInfo data { get; set; }
        public string[] debug { get; set; }
    }

    public class VersionInfo
    {
        /// <summary>
        /// UserLogin does not use this value directly; versionNoGet stores it in LANTEVAN.version
        /// and returns it.
        /// </summary>
        public string version { get; set; }
    }


    public class RespAccessToken
    {
        public string code { get; set; }
        public string msg { get; set; }
        public AccessToken data { get; set; }
        public string[] debug { get; set; }
    }

    public class AccessToken
    {
        public string access_token { get; set; }
        public string expires_in { get; set; }
    }


    public class RespCodeUpdate
    {
        public string code { get; set; }
        public string msg { get; set; }
        public CodeUpdate data { get; set; }
        public string[] debug { get; set; }
    }

    public class CodeUpdate
    {
        public string statusCode { get; set; }
        public string msg { get; set; }
    }


    public class RespCodeString
    {
        public string code { get; set; }
        public string msg { get; set; }
        public CodeString data { get; set; }
        public string[] debug { get; set; }
    }

    public class CodeString
    {
        public string statusCode { get; set; }
        public string msg { get; set; }
        /// <summary>
        /// codeGet returns this payload value, which is separate from the wrapper's success code.
        /// </summary>
        public string code { get; set; }
    }
}
