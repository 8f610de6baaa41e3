/*
 * Wraps calls to the configured web server. Each method joins ConfigHelper.WebServerUrl with a
 * relative interface path using Path.Combine, then sends a GET, a synchronous form POST or an
 * asynchronous form POST. The GET and the synchronous POST share one static HttpHelper, while the
 * async POST builds its own HttpClient. WebSubmitDataRequest adds a status check on top of the GET
 * result. An empty path returns an empty string or false without sending any request.
 */
using SELMELIO.Logs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 访问web services接口调用类
    /// </summary>
    public class WebRequestHelper
    {
        /// <summary>
        /// One static instance shared by every GET and synchronous POST made through this class.
        /// </summary>
        private static HttpHelper mHttpOperate = new HttpHelper();

        /// <summary>
        /// web服务提交数据接口，判断调用是否成功
        /// </summary>
        /// <param name="interInfo">接口信息</param>
        /// <returns></returns>
        public static bool WebSubmitDataRequest(string interInfo)
        {
            bool result = false;
            if (!string.IsNullOrEmpty(interInfo))
            {
                string jsonData = HttpGetRequest(interInfo);
                if (!string.IsNullOrEmpty(jsonData))
                {
                    // A body of 3 characters or fewer is compared whole against
                    // HttpHelper.HttpSuccess.
                    string status = jsonData;
                    if (jsonData.Length > 3)
                    {
                        // Takes the three characters just before the last one; for the body
                        // "abcdef" (length 6) this is Substring(2, 3), giving "cde", and for a
                        // 4-character body it is the first three characters.
                        status = jsonData.Substring(jsonData.Length - 4, 3);
                    }
                    if (status == HttpHelper.HttpSuccess)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// web服务get请求
        /// </summary>
        /// <param name="interInfo"></param>
        /// <returns></returns>
        public static string HttpGetRequest(string interInfo)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(interInfo))
            {
                string requestUrl = Path.Combine(ConfigHelper.WebServerUrl, interInfo);
                result = mHttpOperate.HttpGet(requestUrl);
            }
            return result;
        }

        /// <summary>
        /// web服务post同步请求
        /// </summary>
        /// <param name="interInfo"></param>
        /// <returns></returns>
        public static string HttpPostRequest(string interInfo, Dictionary<string, string> parameters)
        {
            string result = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(interInfo))
                {
                    string requestUrl = Path.Combine(ConfigHelper.WebServerUrl, interInfo);
                    result = mHttpOperate.HttpPost(requestUrl, parameters);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("HttpPostRequest Error " + ex.Message + ex.InnerException);
                // The exception is rethrown after logging, so callers of this synchronous POST
                // must handle failures themselves, unlike callers of the async version.
                throw;
            }
            return result;
        }
        /// <summary>
        /// web服务post异步请求
        /// </summary>
        /// <param name="interInfo"></param>
        /// <returns></returns>
        public static async Task<string> HttpPostAsyncRequest(string interInfo, IDictionary<string, string> parameters)
        {
            string result = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(interInfo))
                {
                    HttpClient client = new HttpClient();
                    client.Timeout = TimeSpan.FromSeconds(10);   //设置此次HTTP请求的超时时间为10秒
                    string requestUrl = Path.Combine(ConfigHelper.WebServerUrl, interInfo);
                    var response = await client.PostAsync(requestUrl, new FormUrlEncodedContent(parameters));
                    // A non-success status code leaves the result empty without logging, the same
                    // outcome as an empty interInfo.
                    if (response.IsSuccessStatusCode)
                    {
                        result = await response.Content.ReadAsStringAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // Timeouts and other failures are logged and swallowed, so the caller gets an
                // empty string and cannot tell a failure from an empty body.
                LogHelper.Instance.Error("HttpPostAsyncRequest Error " + ex.Message + ex.InnerException);
            }
            return result;
        }
    }
}
