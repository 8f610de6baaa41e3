using System.IO;
using System.Net;
using System.Text;

namespace SELMELIO.SelvaRa.Common
{
    public static class HttpProxyClient
    {
        /// <summary>
        /// Sends the request (with the token as a Bearer authorization when given) and returns the
        /// reply's body; a failed request throws.
        /// </summary>
        public static string HttpProxySend(string url, string method, string body, string access_token = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.UserAgent = HttpHelper.USER_AGENT;
            // A null or empty token sends no Authorization header at all.
            if (!string.IsNullOrEmpty(access_token))
                request.Headers[HttpRequestHeader.Authorization] = "Bearer " + access_token;
            // Only a non-empty body is written, as UTF-8 with a JSON content type. Without a body,
            // no content type is set and no request stream is opened.
            if (!string.IsNullOrEmpty(body))
            {
                byte[] data = Encoding.UTF8.GetBytes(body);
                request.ContentType = "application/json";
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            // GetResponse throws WebException for error statuses, so only successful replies are
            // read. The body is always decoded as UTF-8.
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
