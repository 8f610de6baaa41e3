using Newtonsoft.Json;
using NLog;
using Student.Entity;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Student.Util
{
    /// <summary>
    /// Sends the web API's requests. Request&lt;T&gt; reads the {code, message, data} envelope; the
    /// other two leave the body to the caller.
    /// </summary>
    public static class HttpUtil
    {
        private static Logger logger = LogManager.GetLogger(typeof(HttpUtil).FullName);

        /// <summary>
        /// Called with each request before it is sent (StudentContext.SetHttpInterceptor sets it).
        /// </summary>
        public static Action<HttpReqInfo> Interceptor;

        public static int Timeout = 15000;

        /// <summary>
        /// True when the server answered with a 2xx status; otherwise resp.Body holds the server's
        /// answer or the reason there was none.
        /// </summary>
        public static bool Request(HttpReqInfo req, out HttpRespInfo resp)
        {
            return Send(req, out resp) && resp.StatusCode >= 200 && resp.StatusCode < 300;
        }

        /// <summary>
        /// As Request, but any answer counts, whatever its status: the caller reads the business
        /// code from the body.
        /// </summary>
        public static bool RequestN(HttpReqInfo req, out HttpRespInfo resp)
        {
            return Send(req, out resp);
        }

        /// <summary>
        /// The envelope's data when the call succeeds with code 200; otherwise the default, and msg
        /// (empty only on success) tells why.
        /// </summary>
        public static T Request<T>(HttpReqInfo req, out HttpRespInfo resp, out string msg)
        {
            msg = string.Empty;
            bool ok = Request(req, out resp);
            RespBase<T> rep;
            try
            {
                rep = JsonConvert.DeserializeObject<RespBase<T>>(resp.Body);
            }
            catch (Exception e)
            {
                msg = ok ? e.Message : resp.Body;
                logger.Error("url:" + req.Url + " body:" + resp.Body + " error:" + e.Message);
                return default(T);
            }
            if (ok && rep != null && rep.Code == 200)
            {
                return rep.Data;
            }
            msg = rep == null || string.IsNullOrEmpty(rep.Message) ? "请求失败(" + (rep == null ? resp.StatusCode : rep.Code) + ")" : rep.Message;
            return default(T);
        }

        private static bool Send(HttpReqInfo req, out HttpRespInfo resp)
        {
            resp = new HttpRespInfo();
            try
            {
                Interceptor?.Invoke(req);
                string body = req.Body;
                string url = req.Url;
                if (req.IsGet && body.Length > 0)
                {
                    url += (url.Contains("?") ? "&" : "?") + body;
                }
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = req.ReqMethod;
                request.Timeout = Timeout;
                if (!string.IsNullOrEmpty(req.ContentType))
                {
                    request.ContentType = req.ContentType;
                }
                if (req.Headers != null)
                {
                    foreach (var header in req.Headers)
                    {
                        request.Headers[header.Key] = header.Value;
                    }
                }
                if (!req.IsGet)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    request.ContentLength = bytes.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    Read(response, resp);
                }
                return true;
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                using (HttpWebResponse response = (HttpWebResponse)e.Response)
                {
                    Read(response, resp);
                }
                logger.Error("url:" + req.Url + " status:" + resp.StatusCode + " body:" + resp.Body);
                return true;
            }
            catch (Exception e)
            {
                resp.Body = e.Message;
                logger.Error("url:" + req.Url + " body:" + req.Body + " error:" + e.Message);
                return false;
            }
        }

        private static void Read(HttpWebResponse response, HttpRespInfo resp)
        {
            resp.StatusCode = (int)response.StatusCode;
            resp.Headers = response.Headers;
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                resp.Body = reader.ReadToEnd();
            }
        }
    }
}
