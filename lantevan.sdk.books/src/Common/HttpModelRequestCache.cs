using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using SELMELIO.Logs;

namespace lantevan.sdk.books.Common
{
    /// <summary>
    /// Book API replies kept in the cache folder (cache\http\&lt;name&gt;_&lt;hash of the query&gt;.json).
    /// </summary>
    public class HttpModelRequestCache
    {
        /// <summary>
        /// How long a kept reply is used without asking again.
        /// </summary>
        public static readonly TimeSpan Expired = TimeSpan.FromDays(1);

        private static readonly HttpModelRequestCache sInstance = new HttpModelRequestCache();

        public static HttpModelRequestCache GetInstance()
        {
            return sInstance;
        }

        /// <summary>
        /// Hands the reply of GET {BookApiUrl}{name}?{the parameter's properties} to the callback: a
        /// kept reply younger than expired without asking; else the server's, which is kept; when
        /// the request fails, the kept reply, or null.
        /// </summary>
        public void Get(object param, string name, Action<string> callback, TimeSpan expired)
        {
            string query = string.Join("&", param.GetType().GetProperties()
                .Select(p => p.Name + "=" + Uri.EscapeDataString(Convert.ToString(p.GetValue(param)) ?? string.Empty)));
            string file;
            using (MD5 md5 = MD5.Create())
            {
                string hash = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(query))).Replace("-", "");
                file = Path.Combine(PathHelper.GetCachePath(), "http", name + "_" + hash + ".json");
            }
            if (File.Exists(file) && DateTime.Now - File.GetLastWriteTime(file) < expired)
            {
                callback(File.ReadAllText(file, Encoding.UTF8));
                return;
            }
            string reply;
            try
            {
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    reply = client.DownloadString(ConfigurationClientParam.ApiUrl + name + "?" + query);
                }
                FileHelper.FileWriteAllByte(file, Encoding.UTF8.GetBytes(reply));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("请求失败：" + name + " " + ex.Message);
                reply = File.Exists(file) ? File.ReadAllText(file, Encoding.UTF8) : null;
            }
            callback(reply);
        }
    }
}
