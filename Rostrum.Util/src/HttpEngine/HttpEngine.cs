using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rostrum.Entity;

namespace Rostrum.Util.HttpEngine
{
    /// <summary>
    /// The client's web APIs, against the server that the WebServerUrl setting names. Every answer
    /// is JSON {"code":0,"msg":"...","data":...}; a code other than 0 is a refusal with msg as the
    /// reason. Calls made after sign-in carry the user's token in the Token header.
    /// </summary>
    public class HttpEngine
    {
        public static FileTransferApi.FileTransferApi fileTransferApi = new FileTransferApi.FileTransferApi(ConfigurationManager.AppSettings["WebServerUrl"]);

        /// <summary>
        /// The web API's base address; a test may point it elsewhere.
        /// </summary>
        public static string ServerUrl { get; set; } = (ConfigurationManager.AppSettings["WebServerUrl"] ?? string.Empty).TrimEnd('/');

        /// <summary>
        /// The page address that path leads to: an absolute address as it is, else path taken
        /// against baseUrl's folder (the pages' root), with or without a leading '/'. For example
        /// "/personalInfo.html#/message/myMsg" on "http://h/web/personalInfo.html" gives
        /// "http://h/web/personalInfo.html#/message/myMsg".
        /// </summary>
        public static string ReassembleNavUrl(string baseUrl, string path)
        {
            if (string.IsNullOrEmpty(path))
                return baseUrl;
            Uri absolute;
            if (Uri.TryCreate(path, UriKind.Absolute, out absolute) && (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps))
                return path;
            return new Uri(new Uri(baseUrl), path.TrimStart('/')).ToString();
        }

        /// <summary>
        /// GET path, or POST body as JSON when body is given: the answer's data (an empty object
        /// when it has none), or null with msg when the call fails or the server refuses. code is
        /// the answer's code (-1 when there is no answer).
        /// </summary>
        internal static JToken Send(string path, object body, out int code, out string msg)
        {
            code = -1;
            msg = string.Empty;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(ServerUrl + path);
                request.Timeout = 15000;
                string token = GlobalData.User?.Token;
                if (!string.IsNullOrEmpty(token))
                    request.Headers["Token"] = token;
                if (body != null)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(body as string ?? JsonConvert.SerializeObject(body));
                    request.Method = "POST";
                    request.ContentType = "application/json";
                    request.ContentLength = bytes.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
                string text;
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    text = reader.ReadToEnd();
                }
                JObject reply = JObject.Parse(text);
                code = (int?)reply["code"] ?? -1;
                msg = (string)reply["msg"] ?? string.Empty;
                if (code != 0)
                    return null;
                return reply["data"] ?? new JObject();
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return null;
            }
        }

        public static JToken Send(string path, object body, out string msg)
        {
            int code;
            return Send(path, body, out code, out msg);
        }
    }
}
