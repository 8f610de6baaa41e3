using NLog;
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;

namespace RostrumLauncher.Models.Http
{
    public class HttpReqM
    {
        /// <summary>
        /// 版本更新接口地址，取自 App.config 的 appSettings "UpdateApiUrl"
        /// </summary>
        public static string UpdateApiUrl = ConfigurationManager.AppSettings["UpdateApiUrl"];
        private static Logger logger = LogManager.GetLogger("Nlogs");

        /// <summary>
        /// 按本地版本编号获取版本信息
        /// </summary>
        /// <param name="json">接口返回的 JSON</param>
        /// <param name="sourceNumber">本地版本编号</param>
        /// <returns>请求成功</returns>
        public bool GetVersionInfo(out string json, int sourceNumber)
        {
            // On any failure json stays empty and the result is false.
            json = string.Empty;
            try
            {
                // Adds with "&" when the URL already has a query, e.g. "check?app=1" becomes
                // "check?app=1&sourceNumber=42"; a missing setting makes this throw and return
                // false.
                string url = UpdateApiUrl + (UpdateApiUrl.Contains("?") ? "&" : "?") + "sourceNumber=" + sourceNumber;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                // 10 000 ms, i.e. 10 seconds, for the response to start.
                request.Timeout = 10000;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    json = reader.ReadToEnd();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Network errors and non-success statuses, which GetResponse throws as
                // WebException, end here.
                logger.Error("获取版本信息失败： " + ex.Message);
                return false;
            }
        }
    }
}
