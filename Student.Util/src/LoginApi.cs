/*
 * Wraps the client's account endpoints (password, phone, QR, WeChat and partner logins, SMS,
 * captcha, logout, user lookup, version and partner queries) as methods that fill an HttpReqInfo,
 * send it through HttpUtil and return a bool, with details in out parameters. Two patterns recur.
 * Typed HttpUtil.Request<T> calls treat a non-empty msg or a null result as failure. Raw
 * Request/RequestN calls parse the body into RespBase<T> and judge it by Code. Login calls take
 * the session token from the "token" response header, and GetLoginInfo and QueryByToken send it
 * back as a "token" request header.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using Student.BusinessContext;
using Student.Entity;
using Student.Util.Download;
using System.IO;
using QRCoder;
using System.Drawing.Imaging;

namespace Student.Util
{
    public class LoginApi
    {
        private static Logger logger = LogManager.GetLogger(typeof(LoginApi).FullName);
        private string _msg = string.Empty;

        /// <summary>
        /// 第三方登录传递数据参数
        /// </summary>
        public static string Thirdpartyparameter = string.Empty;

        /// <summary>
        /// 登录校验
        /// </summary>
        /// <param name="username">手机/用户名</param>
        /// <param name="pwd">密码(MD5加密)</param>
        /// <param name="captcha">验证码</param>
        /// <param name="captchaId">验证码ID</param>
        /// <param name="token"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool Login(string username, string pwd, string captcha, string captchaId, out string token, out string msg)
        {
            token = string.Empty;
            msg = "";
            var body = new Dictionary<string, object>();
            body["username"] = username;
            body["password"] = Encryption.MD5Encode(pwd, false);
            body["appId"] = "system-application-student";
            body["captcha"] = captcha;
            body["captchaId"] = captchaId;
            body["clientType"] = "pc";
            HttpReqInfo reqInfo = new HttpReqInfo()
            {
                ContentType = "application/json; charset=UTF-8",
                ReqMethod = "POST",
                Url = BusinessUrl.LoginUrl,
                Data = body,
                Tag = "IGNORE_AUTH_HEADER"
            };
            HttpRespInfo respInfo;
            // The typed result is discarded; success is judged only by HttpUtil leaving msg empty.
            HttpUtil.Request<StudentAccount>(reqInfo, out respInfo, out msg);

            if (string.IsNullOrEmpty(msg))
            {
                // The token comes from the response headers, not from the deserialized body.
                token = respInfo.Headers["token"];
            }
            else
            {
                // 登录失败
                return false;
            }

            return true;
        }

        /// <summary>
        /// 登出
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool Logout(string userId, out string msg)
        {
            msg = "";
            var respInfo  = new HttpRespInfo();
            var reqInfo = new HttpReqInfo();
            var body = new Dictionary<string, object>();
            body["clientType"] = "pc";
            body["userId"] = userId;
            try
            {
                reqInfo.ContentType = "application/json; charset=UTF-8";
                reqInfo.ReqMethod = "GET";
                reqInfo.Url = BusinessUrl.LogoutUrl;
                reqInfo.Data = body;
                // When the raw request fails, the response body text becomes the error message and
                // no JSON parsing is attempted.
                if (!HttpUtil.Request(reqInfo, out respInfo))
                {
                    msg = respInfo.Body;
                    return false;
                }
                // Transport success is not enough: any Code other than 200 is a failure, reported
                // through rep.Message and logged. Malformed JSON or a null rep ends in the catch
                // block with the exception message.
                RespBase<string> rep = JsonConvert.DeserializeObject<RespBase<string>>(respInfo.Body);
                if (rep.Code != 200)
                {
                    msg = rep.Message;
                    logger.Error("登出失败,url:" + reqInfo.Url + " code is not 200, error:" + msg);
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                msg = e.Message;
                logger.Error("url:" + reqInfo.Url + "body:" + reqInfo.Body + "error:" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// 使用手机号登录
        /// </summary>
        /// <param name="number"></param>
        /// <param name="identifyCode"></param>
        /// <param name="scanUserInfos"></param>
        /// <param name="token"></param>
        /// <param name="msg"></param>
        /// <param name="userId">当为第三方登录时，传递userid</param>
        /// <returns></returns>
        public bool LoginByPhone(string number, string identifyCode, out List<ScanUserInfo> scanUserInfos, out string token, out string msg, string userId = null)
        {
            // Starts empty, and stays so when the reply has no list (a token alone), so callers
            // never see null.
            scanUserInfos = new List<ScanUserInfo>();
            token = string.Empty;
            msg = string.Empty;
            var body = new Dictionary<string, object>();
            body["number"] = number;
            body["identifyCode"] = identifyCode;
            body["appId"] = "system-application-student";
            body["clientType"] = "pc";
            // userId is sent only when given, as for a third-party login; otherwise the key is
            // absent from the body.
            if (userId != null)
            {
                body["userId"] = userId;
            }

            HttpReqInfo reqInfo = new HttpReqInfo
            {
                ContentType = "application/json; charset=UTF-8",
                ReqMethod = "POST",
                Url = BusinessUrl.LoginByPhoneUrl,
                Data = body,
                Tag = "IGNORE_AUTH_HEADER"
            };
            HttpRespInfo respInfo;
            // The ?? keeps the empty list when HttpUtil returns null, so the out list stays
            // non-null even on failure.
            scanUserInfos = HttpUtil.Request<List<ScanUserInfo>>(reqInfo, out respInfo, out msg) ?? scanUserInfos;

            if (string.IsNullOrEmpty(msg))
            {
                token = respInfo.Headers["token"];
            }
            else
            {
                // 登录失败
                return false;
            }

            return true;
        }


        /// <summary>
        /// 二维码登录授权时换取token
        /// </summary>
        /// <param name="thirdPartyType"></param>
        /// <param name="tokenId"></param>
        /// <param name="openId"></param>
        /// <param name="token"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool QRCodeLoginGetToken(string thirdPartyType, string tokenId, string openId, out string token, out string msg)
        {
            token = string.Empty;
            msg = "";
            var body = new Dictionary<string, object>();
            body["thirdParty"] = thirdPartyType;
            body["appId"] = "system-application-student";
            body["clientType"] = "pc";
            body["tokenId"] = tokenId;
            // openId is added only for the "wechat_web" type; any other thirdPartyType sends the
            // body without that key.
            if (thirdPartyType == "wechat_web")
            {
                body["openId"] = openId;
            }

            HttpReqInfo reqInfo = new HttpReqInfo()
            {
                ContentType = "application/json; charset=UTF-8",
                ReqMethod = "POST",
                Url = BusinessUrl.QRCodeLoginGetToken,
                Data = body,
                Tag = "IGNORE_AUTH_HEADER"
            };
            HttpRespInfo respInfo;
            HttpUtil.Request<StudentAccount>(reqInfo, out respInfo, out msg);

            if (string.IsNullOrEmpty(msg))
            {
                token = respInfo.Headers["token"];
            }
            else
            {
                // 登录失败
                return false;
            }

            return true;
        }


        /// <summary>
        /// 发起短信
        /// </summary>
        /// <param name="number"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool SendSMS(string number, out string msg, out string code)
        {
            code = "";
            msg = "";
            var body = new Dictionary<string, object>();
            body["number"] = number;
            body["appId"] = "system-application-student";
            HttpReqInfo reqInfo = new HttpReqInfo()
            {
                ContentType = "application/json; charset=UTF-8",
                ReqMethod = "POST",
                Url = BusinessUrl.SendSMS,
                Data = body,
                Tag = "IGNORE_AUTH_HEADER"
            };
            HttpRespInfo respInfo;
            // Only msg from this call decides the return value; the typed result is ignored.
            HttpUtil.Request<StudentAccount>(reqInfo, out respInfo, out msg);

            try
            {
                // The raw body is parsed a second time just to expose its "code" value. A null
                // body, non-object JSON or a missing key throws inside the try and is swallowed,
                // leaving code as "". code can therefore be filled even when the method returns
                // false.
                JObject jo = (JObject)JsonConvert.DeserializeObject(respInfo.Body);
                code = jo["code"].ToString();
            }
            catch (Exception)
            {

            }
            if (string.IsNullOrEmpty(msg))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取学生身份信息
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="account"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool GetLoginInfo(string Token, out StudentAccount account, out string msg)
        {
            account = null;
            msg = "";

            HttpRespInfo respInfo;
            HttpReqInfo reqInfo = new HttpReqInfo();
            reqInfo.ContentType = "application/json; charset=UTF-8";
            reqInfo.ReqMethod = "POST";
            reqInfo.Url = BusinessUrl.GetLoginInfoUrl;
            reqInfo.Tag = "IGNORE_AUTH_HEADER";
            reqInfo.Headers = new Dictionary<string, string>();
            reqInfo.Headers.Add("token", Token);

            //这里解决登录过程中登录慢导致加载空白的问题
            System.Threading.Thread.Sleep(500);
            // A null account means failure, and msg holds whatever HttpUtil reported.
            account = HttpUtil.Request<StudentAccount>(reqInfo, out respInfo, out msg);
            if (account == null)
            {
                return false;
            }
            // The token used for the query is stored on the returned account, so the object
            // carries its own session token.
            account.Token = Token;
            return true;
        }

        /// <summary>
        /// 根据tokenid查询用户信息
        /// </summary>
        /// <param name="token"></param>
        /// <param name="account"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool QueryByToken(string token, out StudentAccount account, out string msg)
        {
            account = null;
            msg = "";

            HttpRespInfo respInfo;
            HttpReqInfo reqInfo = new HttpReqInfo();
            // A GET with no body: the token travels only in the header. This works like
            // GetLoginInfo but without the delay.
            reqInfo.ContentType = "application/x-www-form-urlencoded";
            reqInfo.ReqMethod = "GET";
            reqInfo.Url = BusinessUrl.QuryUserInfoByToken;
            reqInfo.Tag = "IGNORE_AUTH_HEADER";
            reqInfo.Headers = new Dictionary<string, string> { { "token", token } };

            account = HttpUtil.Request<StudentAccount>(reqInfo, out respInfo, out msg);
            if (account == null)
            {
                return false;
            }
            account.Token = token;
            return true;
        }

        /// <summary>
        /// 微信扫码登录
        /// </summary>
        /// <param name="openID"></param>
        /// <param name="data"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool WXLoginAfterScanQRCode(string openID, out ThirdpartLoginData data, out string msg)
        {
            msg = "";

            var body = new Dictionary<string, object>();
            body["thirdParty"] = "wechat_web";
            body["appId"] = "system-application-teacher";
            // The openID argument is sent under the "code" key.
            body["code"] = openID;
            body["clientType"] = "pc";

            HttpRespInfo respInfo;
            HttpReqInfo reqInfo = new HttpReqInfo
            {
                ContentType = "application/json; charset=UTF-8",
                ReqMethod = "POST",
                Url = BusinessUrl.WXLogin,
                Data = body,
                Tag = "IGNORE_AUTH_HEADER"
            };
            // A null result is the only failure signal here; msg carries HttpUtil's error text.
            data = HttpUtil.Request<ThirdpartLoginData>(reqInfo, out respInfo, out msg);

            if (data == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 绑定
        /// </summary>
        /// <param name="InputData"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool WXLoginBind(ThirdpartLoginData InputData, out string msg)
        {
            msg = "";

            var body = new Dictionary<string, object>();
            body["thirdParty"] = "wechat_app";
            body["appId"] = "system-application-teacher";
            // InputData is dereferenced directly, so a null argument throws
            // NullReferenceException; nothing here catches it.
            body["openId"] = InputData.openId;
            body["unionId"] = InputData.unionId;
            body["userId"] = InputData.userId;
            body["clientType"] = "pc";

            HttpRespInfo respInfo;
            HttpReqInfo reqInfo = new HttpReqInfo
            {
                ContentType = "application/json; charset=UTF-8",
                ReqMethod = "POST",
                Url = BusinessUrl.WXLoginBind,
                Data = body,
            };
            // Only whether a body came back matters; the returned data is not handed to the
            // caller.
            ThirdpartLoginData data = HttpUtil.Request<ThirdpartLoginData>(reqInfo, out respInfo, out msg);

            if (data == null)
            {
                return false;
            }
            return true;
        }

        #region 获取登录验证码
        /// <summary>
        /// 获取登录验证码
        /// </summary>
        /// <param name="verifyCode"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool GetVerifyCode(out VerifyCode verifyCode, out string msg)
        {
            msg = "";
            verifyCode = null;
            var respInfo = new HttpRespInfo();
            var reqInfo = new HttpReqInfo();
            try
            {
                reqInfo.ContentType = "application/json; charset=UTF-8";
                reqInfo.ReqMethod = "GET";
                reqInfo.Url = BusinessUrl.VerifyCodeUrl;
                reqInfo.Tag = "IGNORE_AUTH_HEADER";
                if (!HttpUtil.Request(reqInfo, out respInfo))
                {
                    msg = respInfo.Body;
                    return false;
                }
                // Unlike the typed calls, Code 200 is the success test here, and only then is
                // rep.Data handed out as the verify code.
                RespBase<VerifyCode> rep = JsonConvert.DeserializeObject<RespBase<VerifyCode>>(respInfo.Body);
                if (rep.Code != 200)
                {
                    msg = rep.Message;
                    logger.Error("获取验证码失败,url:" + reqInfo.Url + " code is not 200, error:" + msg);
                    return false;
                }
                verifyCode = rep.Data;
                return true;
            }
            catch (Exception e)
            {
                msg = e.Message;
                logger.Error("url:" + reqInfo.Url + "body:" + reqInfo.Body + "error:" + e.Message);
                return false;
            }
        }

        #endregion


        #region 获取版本信息
        /// <summary>
        /// 获取版本信息
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool GetVersionInfoNew(out string result)
        {
            result = "";
            var respInfo = new HttpRespInfo();
            var reqInfo = new HttpReqInfo();
            try
            {
                reqInfo.ContentType = "application/json; charset=UTF-8";
                reqInfo.ReqMethod = "POST";
                // sourceNumber starts at 10 and keeps that value when Student.exe has no
                // AssemblyConfiguration attribute or its value is empty. int.TryParse writes 0
                // when it fails, so a value of "abc" sends 0, while "12" sends 12.
                int sourceNumber = 10;
                string sourceNumberStr = "";
                //获取版本：当前目录下面的Student.exe
                Object[] attributes = System.Reflection.Assembly.LoadFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Student.exe"))
                    .GetCustomAttributes(typeof(System.Reflection.AssemblyConfigurationAttribute), false);
                if (attributes.Length > 0)
                {
                    sourceNumberStr = ((System.Reflection.AssemblyConfigurationAttribute)attributes[0]).Configuration;

                }
                if (!string.IsNullOrEmpty(sourceNumberStr))
                {
                    int.TryParse(sourceNumberStr, out sourceNumber);
                }
                // With sourceNumber 12 the URL ends in
                // "?sourceNumber=12&terminalType=PC&platform=学生端".
                string filterStr = string.Format("?sourceNumber={0}&terminalType=PC&platform=学生端", sourceNumber);
                reqInfo.Url = BusinessUrl.VersionUrlNew + filterStr;
                reqInfo.Tag = "IGNORE_AUTH_HEADER";
                if (!HttpUtil.Request(reqInfo, out respInfo))
                {
                    // On a failed request result stays "" and nothing is logged.
                    return false;
                }
                // The raw body is returned unparsed; the caller interprets the version data.
                result = respInfo.Body;
                return true;

            }
            catch (Exception e)
            {
                result = e.Message;
                logger.Error("url:" + reqInfo.Url + "body:" + reqInfo.Body + "error:" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// 查询图书预先下载
        /// </summary>
        /// <returns></returns>
        public bool QryBookkDownload(out bool result)
        {
            // result defaults to true, so a caller that ignores the return value sees true after
            // any failure. The return value tells whether result came from the server.
            result = true;
            var respInfo = new HttpRespInfo();
            var reqInfo = new HttpReqInfo();
            try
            {
                reqInfo.ContentType = "application/json; charset=UTF-8";
                reqInfo.ReqMethod = "GET";
                reqInfo.Url = BusinessUrl.QryIfBookDownload;
                reqInfo.Headers = new Dictionary<string, string>();
                // GlobalData.User must already be set. If it is null, the NullReferenceException
                // is caught and the method returns false.
                reqInfo.Headers.Add("token", GlobalData.User.Token);
                if (HttpUtil.Request(reqInfo, out respInfo))
                {
                    // rep.Code is not checked; whatever Data deserializes to is returned, and
                    // false if Data is absent.
                    RespBase<bool> rep = JsonConvert.DeserializeObject<RespBase<bool>>(respInfo.Body);
                    result = rep.Data;
                    return true;
                }
                return false;

            }
            catch (Exception e)
            {
                logger.Error("url:" + reqInfo.Url + "body:" + reqInfo.Body + "error:" + e.Message);
                return false;
            }
        }
        #endregion

        /// <summary>
        ///  获取教育网URL
        /// </summary>
        /// <returns></returns>
        public string GetEduURL(StudentAccount account, out string msg)
        {
            msg = "";
            var body = new Dictionary<string, object>();

            // Find returns the first role with IsCurrentRole set, or null when there is none. Such
            // a null, or a null UserAuths, throws here uncaught, so callers must pass an account
            // with a current role.
            UserAuth userAuth = account.UserAuths.Find(u => u.IsCurrentRole == true);
            body["province"] = userAuth.Province;
            body["city"] = userAuth.City;
            body["district"] = userAuth.District;
           

            HttpRespInfo respInfo = new HttpRespInfo();
            HttpReqInfo reqInfo = new HttpReqInfo
            {
                ContentType = "application/json; charset=UTF-8",
                ReqMethod = "POST",
                Url = BusinessUrl.GetEduURL,
                Data = body
            };
            // The method returns whatever the typed call yields, and msg carries HttpUtil's error
            // text.
            return HttpUtil.Request<string>(reqInfo, out respInfo, out msg);
        }

        public static bool FindPartner(string partnerId, out string msg)
        {
            msg = "";
            var respInfo = new HttpRespInfo();
            var reqInfo = new HttpReqInfo();
            try
            {
                reqInfo.ContentType = "application/json; charset=UTF-8";
                reqInfo.ReqMethod = "POST";
                // partnerId is appended to the query string as given, without encoding.
                reqInfo.Url = BusinessUrl.FindPartner + string.Format("?partnerId={0}", partnerId);
                reqInfo.Tag = "IGNORE_AUTH_HEADER";
                if (!HttpUtil.Request(reqInfo, out respInfo))
                {
                    msg = respInfo.Body;
                    return false;
                }
                RespBase<dynamic> rep = JsonConvert.DeserializeObject<RespBase<dynamic>>(respInfo.Body);
                if (rep.Code != 200)
                {
                    msg = rep.Message;
                    logger.Error("获取服务状态失败,url:" + reqInfo.Url + " code is not 200, error:" + msg);
                    return false;
                }              
                // true means only that the server answered with Code 200; the response data is
                // ignored.
                return true;
            }
            catch (Exception e)
            {
                msg = e.Message;
                logger.Error("url:" + reqInfo.Url + "body:" + reqInfo.Body + "error:" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// 第三方方法获取token
        /// </summary>
        /// <param name="partnerId"></param>
        /// <param name="authorizedCode"></param>
        /// <param name="userid"></param>
        /// <param name="token"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool ThirdpartyLogin(string partnerId, string authorizedCode, out string userid, out string token, out string msg)
        {
            msg = "";
            userid = "";
            token = "";
            var respInfo = new HttpRespInfo();
            var reqInfo = new HttpReqInfo();
            try
            {
                var body = new Dictionary<string, object>();
                body["partnerId"] = partnerId;
                body["authorizedCode"] = authorizedCode;
                body["appId"] = "system-application-student";
                body["clientType"] = "pc";
                reqInfo.ContentType = "application/json; charset=UTF-8";
                reqInfo.ReqMethod = "POST";
                reqInfo.Url = BusinessUrl.ThirdpartyLogin;
                reqInfo.Data = body;
                reqInfo.Tag = "IGNORE_AUTH_HEADER";                
                if (!HttpUtil.Request(reqInfo, out respInfo))
                {
                    msg = respInfo.Body;
                    return false;
                }
                RespBase<string> rep = JsonConvert.DeserializeObject<RespBase<string>>(respInfo.Body);
                if (rep.Code != 200)
                {
                    msg = rep.Message;
                    logger.Error("登录失败,url:" + reqInfo.Url + " code is not 200, error:" + msg);
                    return false;
                }
                // The user id comes from the body's Data and the token from the response header;
                // both are filled only after Code 200.
                userid = rep.Data;
                token = respInfo.Headers["token"];
                return true;
            }
            catch (Exception e)
            {
                msg = e.Message;
                logger.Error("url:" + reqInfo.Url + "error:" + e.Message);
                return false;
            }
        }

        public static bool ShowButton(out string msg)
        {
            msg = "";
            var respInfo = new HttpRespInfo();
            var reqInfo = new HttpReqInfo();
            try
            {
                reqInfo.ContentType = "application/json; charset=UTF-8";
                reqInfo.ReqMethod = "POST";
                reqInfo.Url = BusinessUrl.ShowButton;
                reqInfo.Tag = "IGNORE_AUTH_HEADER";
                if (!HttpUtil.Request(reqInfo, out respInfo))
                {
                    msg = respInfo.Body;
                    return false;
                }
                RespBase<string> rep = JsonConvert.DeserializeObject<RespBase<string>>(respInfo.Body);
                if (rep.Code != 200)
                {
                    msg = rep.Message;
                    logger.Error("查询失败,url:" + reqInfo.Url + " code is not 200, error:" + msg);
                    return false;
                }              
                // As in FindPartner, success is just Code 200; Data is not returned.
                return true;
            }
            catch (Exception e)
            {
                msg = e.Message;
                logger.Error("url:" + reqInfo.Url + "body:" + reqInfo.Body + "error:" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Maps to the camelCase JSON keys authorizedCode and partnerId when serialized or
        /// deserialized with Newtonsoft.
        /// </summary>
        public class PartnerParameter
        {
            [JsonProperty("authorizedCode")]
            public string AuthorizedCode { get; set; }
            [JsonProperty("partnerId")]
            public string PartnerId { get; set; }
        }

        public static bool NewUserLogin(string captchaId, string data, out int code, out string bindPhone, out string token, out string msg)
        {
            msg = "";
            code = 0;
            // bindPhone defaults to "1" and becomes "0" only for response code 1006.
            bindPhone = "1";
            token = "";
            var respInfo = new HttpRespInfo();
            var reqInfo = new HttpReqInfo();
            try
            {
                var body = new Dictionary<string, object>();
                body["data"] = data;
                body["captchaId"] = captchaId;
                reqInfo.ContentType = "application/json; charset=UTF-8";
                reqInfo.ReqMethod = "POST";
                reqInfo.Url = BusinessUrl.NewUserLogin + "?type=1";
                reqInfo.Data = body;
                reqInfo.Tag = "IGNORE_AUTH_HEADER";
                // Uses HttpUtil.RequestN instead of Request; a failure returns the raw body text
                // as msg.
                if (!HttpUtil.RequestN(reqInfo, out respInfo))
                {
                    msg = respInfo.Body;
                    return false;
                }
                RespBase<string> rep = JsonConvert.DeserializeObject<RespBase<string>>(respInfo.Body);
                // code is set before the check, so the caller sees the server code even when the
                // method returns false.
                code = rep.Code;
                // Success here means code 1004, 1005 or 1006, so 200 counts as a failure. For
                // example, 1006 returns true with bindPhone "0", 1004 returns true with bindPhone
                // "1", and 200 returns false with rep.Message.
                if (rep.Code !=1004 && rep.Code != 1005 && rep.Code != 1006)
                {
                    msg = rep.Message;
                    logger.Error("登录失败,url:" + reqInfo.Url + " code is not 1004or1005, error:" + msg);
                    return false;
                }

                if (rep.Code == 1006)
                {
                    bindPhone = "0";
                }
                // The token is read only on the success codes; a response without the header ends
                // in the catch block.
                token = respInfo.Headers["token"];
                return true;
            }
            catch (Exception e)
            {
                msg = e.Message;
                logger.Error("url:" + reqInfo.Url + "error:" + e.Message);
                return false;
            }
        }
    }
}
