using System;
using System.Net;
using System.Text;
using lantevan.sdk.books.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SELMELIO.Logs;
using SELMELIO.SelvaRa.Common;

namespace lantevan.sdk.books.Common
{
    /// <summary>
    /// The book API's requests: a model POSTed as JSON with the user's token, the JSON reply back.
    /// </summary>
    public static class JSRealizer
    {
        public static HttpToken JSRequest<T>(string url, T model)
        {
            return Post(ConfigurationClientParam.ApiUrl + url, model);
        }

        /// <summary>
        /// A request whose reply gives a file's download link (filelink); baseUrl replaces the book
        /// API's address.
        /// </summary>
        public static HttpToken DownRequest<T>(string url, T model, string baseUrl = null)
        {
            HttpToken token = Post((baseUrl ?? ConfigurationClientParam.ApiUrl) + url, model);
            token.FileLink = (token.JsonData as JObject)?["filelink"]?.ToString();
            return token;
        }

        private static HttpToken Post<T>(string url, T model)
        {
            try
            {
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    client.Headers["token"] = BaseDataHelper.TOKEN ?? string.Empty;
                    string reply = client.UploadString(url, JsonConvert.SerializeObject(model));
                    return new HttpToken { Result = true, JsonData = JToken.Parse(reply) };
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("请求失败：" + url + " " + ex.Message);
                return new HttpToken { Result = false };
            }
        }
    }
}
