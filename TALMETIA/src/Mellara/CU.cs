/*
 * Wraps the portal's form-encoded POST endpoints and keeps session state in the static LANTEVAN
 * fields. GetAccessToken obtains a signed token and caches it with an expiry. versionNoGet
 * refreshes that token before asking for the version, while the other calls reuse whatever token
 * is already stored. UserLogin records User_id and userName, which AuthCode, codeGet and
 * codeStatusUpdate then send. Each call builds its own RestClient, checks for HTTP 200 and a
 * response code of "1", and turns any other outcome into a distinct string or number for the
 * caller.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.IO;
using RestSharp;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Text;
using SELMELIO.SelvaRa.Common;
using SELMELIO.ZalreMex.Common;

namespace TALMETIA.Mellara
{
    public class CU
    {
        /// <summary>
        /// 接口地址: the portal's API root (appSettings portalUrl, ending with '/').
        /// </summary>
        internal static string ApiUrl = ConfigHelper.GetKeyValue("portalUrl");

        // 读取mac地址
        public static string GetMAC()
        {
            NetworkInterface[] nis = NetworkInterface.GetAllNetworkInterfaces();
            // A new GUID is the fallback device id when no network interface is found, so in that
            // case the id differs on every call.
            string macID = Guid.NewGuid().ToString();

            if (nis.Length > 0)
            {
                // Only the first interface returned is used; PhysicalAddress.ToString gives its
                // hex digits with no separators.
                macID = nis[0].GetPhysicalAddress().ToString();
            }

            return macID;
        }

        // 获取token
        internal static void GetAccessToken()
        {
            // 如果token依然有效，就不用重新获取了
            if (LANTEVAN.Expires_Time > DateTime.Now)
            {
                return;
            }

            // 获取设备信息
            string deviceID = GetMAC();

            // 时间戳
            long timestamp = TimeEpoch();

            var client = new RestClient(ApiUrl + "5e4cd2348c010");
            client.Timeout = -1;
            RestRequest request = new RestRequest(Method.POST);
            request.AddHeader("access-token", AppConstants.App_Secret);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddParameter("app_id", AppConstants.APP_ID);
            request.AddParameter("app_secret", AppConstants.App_Secret);
            request.AddParameter("device_id", deviceID);
            // rand_str and timestamp carry the same seconds value, and both must match the values
            // in the signature string below.
            request.AddParameter("rand_str", timestamp);
            request.AddParameter("timestamp", timestamp);

            // The signed string lists the five form fields as key=value pairs joined by '&', in
            // alphabetical key order, for example
            // app_id=A&app_secret=S&device_id=D&rand_str=T&timestamp=T. MD5Str turns it into the
            // lowercase hex digest that is sent as signature.
            string key = "app_id=" + AppConstants.APP_ID + "&app_secret=" + AppConstants.App_Secret + "&device_id=" + deviceID + "&rand_str=" + timestamp + "&timestamp=" + timestamp;
            string sign = MD5Str(key);
            request.AddParameter("signature", sign);
            IRestResponse response = client.Execute(request);

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                RespAccessToken respAccessToken = JsonConvert.DeserializeObject<RespAccessToken>(response.Content);
                // The null-conditional covers a body that deserializes to null; code "1" is the
                // success marker checked throughout this class.
                if (respAccessToken?.code == "1")
                {
                    LANTEVAN.AccessToken = respAccessToken.data.access_token;
                    // The token is treated as valid for a fixed 7000 seconds, about 1 h 56 min,
                    // counted from now.
                    LANTEVAN.Expires_Time = DateTime.Now.AddSeconds(7000);
                    return;
                }
            }
            // Any failure clears the token and sets the expiry an hour in the past, so the next
            // GetAccessToken call fetches again instead of returning early.
            LANTEVAN.AccessToken = string.Empty;
            LANTEVAN.Expires_Time = DateTime.Now.AddHours(-1);
        }

        // 版本更新
        internal static string versionNoGet()
        {
            // 取上次access _token
            GetAccessToken();

            // Uses the token stored by GetAccessToken above; if that fetch failed, the header
            // carries an empty string.
            var client = new RestClient(ApiUrl + "5e673192073d8");
            client.Timeout = -1;
            RestRequest request = new RestRequest(Method.POST);
            request.AddHeader("access-token", LANTEVAN.AccessToken);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
           
            IRestResponse response = client.Execute(request);

            // There are three outcomes: the version string on success, a 网络连接失败[status] message
            // for a non-200 reply, and an empty string for a 200 reply whose code is not "1".
            // Callers must tell the error text apart from a real version.
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                RespVersion respVersion = JsonConvert.DeserializeObject<RespVersion>(response.Content);
                if (respVersion.code == "1")
                {
                    LANTEVAN.version = respVersion.data.version;
                    return LANTEVAN.version;
                }
            }
            else {
                // 其他程序之类的问题
                return "网络连接失败[" + response.StatusCode.ToString() + "]";
            }

            LANTEVAN.version = string.Empty;
            return LANTEVAN.version;
        }

        /// <summary>
        /// 拿code，用于显示
        /// </summary>
        /// <returns></returns>
        internal static string codeGet() {
            // Sends the stored token and the userName set by a passed UserLogin; no token refresh
            // happens here.
            var client = new RestClient(ApiUrl + "5e581c16c455a");
            client.Timeout = -1;
            RestRequest request = new RestRequest(Method.POST);
            request.AddHeader("access-token", LANTEVAN.AccessToken);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");

            request.AddParameter("username", LANTEVAN.userName);

            
            IRestResponse response = client.Execute(request);
            string code = "";
            // Returns the code on success, "-1" on a non-200 reply, and an empty string for a 200
            // reply that is not successful.
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                RespCodeString respUser = JsonConvert.DeserializeObject<RespCodeString>(response.Content);
                if (respUser?.code == "1")
                {
                    code = respUser.data.code;
                }
            }
            else
            {// 其他程序之类的问题
                code = "-1";
            }
            return code;
        }


        /// <summary>
        /// 更新code状态值
        /// </summary>
        /// <param name="code"></param>
        /// <param name="bookid"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        internal static int codeStatusUpdate(string code, string bookid, int status)
        {
            var client = new RestClient(ApiUrl + "5e581c3790ee8");
            client.Timeout = -1;
            RestRequest request = new RestRequest(Method.POST);
            request.AddHeader("access-token", LANTEVAN.AccessToken);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            
            request.AddParameter("code", code);
            request.AddParameter("username", LANTEVAN.userName);
            request.AddParameter("bookid", bookid);
            request.AddParameter("status", status);

            IRestResponse response = client.Execute(request);
            // The result is 1 on success, -2 on a non-200 reply, and this initial -1 for a 200
            // reply whose code is not "1".
            int resultcode = -1;
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                RespCodeUpdate respUser = JsonConvert.DeserializeObject<RespCodeUpdate>(response.Content);
                if (respUser?.code == "1")
                {
                    resultcode = 1;
                }
            }
            else {
                // 其他程序之类的问题
                resultcode = -2;
            }

            return resultcode;
        }

        /// <summary>
        /// 验证用户
        /// </summary>
        /// <returns></returns>
        internal static string UserLogin(string username,string password)
        {
            var client = new RestClient(ApiUrl + "5e4cd2bfe13e3");
            client.Timeout = -1;
            RestRequest request = new RestRequest(Method.POST);
            request.AddHeader("access-token", LANTEVAN.AccessToken);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddParameter("username", username);
            request.AddParameter(" password", password);
            IRestResponse response = client.Execute(request);
            Console.WriteLine(response.Content);
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                RespUser respUser = JsonConvert.DeserializeObject<RespUser>(response.Content);
                if (respUser?.code == "1")
                {
                    // code "1" only means the request was handled; data.statusCode "1" decides
                    // whether the credentials passed, and otherwise data.msg is returned as the
                    // refusal reason.
                    if (respUser.data.statusCode == "1")
                    {
                        // AuthCode, codeGet and codeStatusUpdate send these two fields later, so
                        // they are set only after a passed login.
                        LANTEVAN.User_id = respUser.data.user_id;
                        LANTEVAN.userName = username;
                        return "success";
                    }
                    else {
                        // 业务问题，
                       return  respUser.data.msg;
                    }


                }
               


            }
            else {
                // 其他程序之类的问题
                return "网络连接失败[" + response.StatusCode.ToString() + "]";
            }

            // Reached on a 200 reply with a code other than "1": User_id is cleared, userName
            // keeps its previous value, and an empty string is returned.
            LANTEVAN.User_id = string.Empty;
            return "";
        }


        /// <summary>
        /// AuthCode
        /// </summary>
        /// <returns></returns>
        internal static string AuthCode()
        {
            var client = new RestClient(ApiUrl + "5e4d1d8378706");
            client.Timeout = -1;
            RestRequest request = new RestRequest(Method.POST);
            request.AddHeader("access-token", LANTEVAN.AccessToken);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            
            // Sends the User_id stored by UserLogin, which is empty after a failed login.
            request.AddParameter("user_id", LANTEVAN.User_id);
            IRestResponse response = client.Execute(request);
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                RespAuthCode respAuthCode = JsonConvert.DeserializeObject<RespAuthCode>(response.Content);
                if (respAuthCode?.code == "1")
                {
                    LANTEVAN.AuthCode = respAuthCode.data.authorize_code;
                    return "success";
                }

            }
            // Any failure, including a non-200 reply, clears the stored AuthCode and returns an
            // empty string, so callers only need to test for "success".
            LANTEVAN.AuthCode = string.Empty;
            return "";
        }

        /// <summary>
        /// 32位MD5加密
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        internal static string MD5Str(string password)
        {
            MD5 md5Hasher = MD5.Create();
            // Encoding.Default depends on the runtime and the system, so non-ASCII input can
            // produce different bytes, and therefore a different hash, on different machines.
            byte[] data = md5Hasher.ComputeHash(Encoding.Default.GetBytes(password));
            // BitConverter formats the 16 digest bytes as "0A-1B-…"; removing the dashes and
            // lowering the case gives 32 lowercase hex characters.
            return BitConverter.ToString(data).Replace("-", "").ToLower();
        }

        /// <summary>
        /// 时间戳
        /// </summary>
        /// <returns></returns>
        internal static long TimeEpoch()
        {
            // 10位时间戳
            DateTime dt = DateTime.Now;
            // Converting to UTC first makes the result independent of the local time zone.
            dt = dt.ToUniversalTime();
            // 621355968000000000 is the tick count of 1970-01-01 00:00 UTC, and one tick is 100
            // ns, so dividing by 10,000,000 gives whole Unix seconds. For example, 1.5 s after the
            // epoch is 15,000,000 ticks past that mark and returns 1.
            return (dt.Ticks - 621355968000000000) / 10000000;
 
        }
    }

}
