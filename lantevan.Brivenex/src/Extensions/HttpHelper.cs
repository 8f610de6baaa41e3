using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using lantevan.Brivenex.Commands;
using SELMELIO.Utilities;
using Newtonsoft.Json;

namespace lantevan.Brivenex.Extensions
{
    /// <summary>
    /// JSON calls to the courseware service: each reply is read as T.
    /// </summary>
    public static class HttpHelper
    {
        private static readonly HttpClient _client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        private static WebClientEx NewClient()
        {
            return new WebClientEx { Encoding = Encoding.UTF8 };
        }

        /// <summary>
        /// Sends data (JSON) with the method and reads the reply as T.
        /// </summary>
        public static T UploadValue<T>(string url, string method, string data)
        {
            using (var client = NewClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json;charset=UTF-8";
                return JsonConvert.DeserializeObject<T>(client.UploadString(url, method, data ?? string.Empty));
            }
        }

        public static async Task<T> PostAsync<T>(string url, string data)
        {
            var content = new StringContent(data ?? string.Empty, Encoding.UTF8, "application/json");
            using (var response = await _client.PostAsync(url, content))
            {
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
            }
        }

        public static T Get<T>(string url)
        {
            using (var client = NewClient())
            {
                return JsonConvert.DeserializeObject<T>(client.DownloadString(url));
            }
        }

        public static async Task<T> GetAsync<T>(string url)
        {
            using (var response = await _client.GetAsync(url))
            {
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
            }
        }

        /// <summary>
        /// Uploads the file as the form field "file" and reads the reply as T.
        /// </summary>
        public static T Upload<T>(string url, string method, string fileName)
        {
            var multiPart = new UploadMultiPart();
            var body = multiPart.MultiPart(url, new NameValueCollection(), new Dictionary<string, string> { { "file", fileName } });
            if (body == null)
            {
                return default(T);
            }
            using (var client = NewClient())
            {
                client.Headers[multiPart.Header.Key] = multiPart.Header.Value;
                return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(client.UploadData(url, method, body)));
            }
        }

        /// <summary>
        /// Downloads the address into saveAs.
        /// </summary>
        public static void Download(string url, string saveAs)
        {
            using (var client = NewClient())
            {
                client.Timeout = -1;
                client.DownloadBigFile(url, saveAs);
            }
        }

        /// <summary>
        /// Posts the fields and files (field name, local path) as multipart/form-data and answers
        /// the reply's text.
        /// </summary>
        public static async Task<string> UploadValueWithFormDataAsync(string url, Dictionary<string, string> values, Dictionary<string, string> files, CancellationToken cancellationToken)
        {
            var fields = new NameValueCollection();
            foreach (var value in values)
            {
                fields.Add(value.Key, value.Value);
            }
            var multiPart = new UploadMultiPart();
            var body = multiPart.MultiPart(url, fields, files);
            if (body == null)
            {
                return null;
            }
            var content = new ByteArrayContent(body);
            content.Headers.TryAddWithoutValidation("Content-Type", multiPart.Header.Value);
            using (var response = await _client.PostAsync(url, content, cancellationToken))
            {
                return await response.Content.ReadAsStringAsync();
            }
        }
    }
}
