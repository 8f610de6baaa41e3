/*
 * Extension helpers set the status, description and content type on a listener response and return
 * it, so calls chain, as in response.Status404().SetText("x"). The error helpers also mark the
 * body as UTF-8 plain text, while Status200 and Status206 leave the content type to the caller.
 * SetText ends the exchange: it writes the body and closes the response, so status and headers go
 * before it and nothing can be written after it.
 */
using System.Text;
using SELMELIO.HttpProxy.Constant;
using SELMELIO.NetBasisLib.Net;

namespace SELMELIO.HttpProxy.Context
{
    static class ResponseUtility
    {
        /// <summary>
        /// 403
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static HttpListenerResponse Status403(this HttpListenerResponse response)
        {
            response.StatusCode = HttpStatusCode.Forbidden;
            // The description is just the code's digits, as in each Status helper here.
            response.StatusDescription = "403";

            response.ContentType = "text/plain; charset=utf-8";

            return response;
        }

        /// <summary>
        /// 404
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static HttpListenerResponse Status404(this HttpListenerResponse response)
        {
            response.StatusCode = HttpStatusCode.NotFound;
            response.StatusDescription = "404";

            response.ContentType = "text/plain; charset=utf-8";

            return response;
        }

        /// <summary>
        /// 500
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static HttpListenerResponse Status500(this HttpListenerResponse response)
        {
            response.StatusCode = HttpStatusCode.InternalServerError;
            response.StatusDescription = "500";

            response.ContentType = "text/plain; charset=utf-8";

            return response;
        }

        /// <summary>
        /// 503
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static HttpListenerResponse Status503(this HttpListenerResponse response)
        {
            response.StatusCode = HttpStatusCode.ServiceUnavailable;
            response.StatusDescription = "503";

            response.ContentType = "text/plain; charset=utf-8";

            return response;
        }

        /// <summary>
        /// 200
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static HttpListenerResponse Status200(this HttpListenerResponse response)
        {
            response.StatusCode = HttpStatusCode.OK;
            response.StatusDescription = "200";

            return response;
        }

        /// <summary>
        /// 206
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static HttpListenerResponse Status206(this HttpListenerResponse response)
        {
            response.StatusCode = HttpStatusCode.PartialContent;
            response.StatusDescription = "206";

            return response;
        }

        /// <summary>
        /// 设置返回的文本
        /// </summary>
        /// <param name="response"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public static HttpListenerResponse SetText(this HttpListenerResponse response, string text = "")
        {
            try
            {
                // The using block disposes the output stream once the single write is done.
                using (var stream = response.OutputStream)
                {
                    // Bytes come from the response's ContentEncoding, and the length is set from
                    // that byte count before the body is written; "abc" in UTF-8 gives 3.
                    var buffer = response.ContentEncoding.GetBytes(text);

                    response.ContentLength64 = buffer.Length;
                    stream.Write(buffer, 0, buffer.Length);
                }
            }
            catch { response.Status403(); }
            finally { response.Close(); }

            // By this point the response is closed on every path, because finally runs Close after
            // both the write and the 403 fallback.
            return response;
        }

        /// <summary>
        /// 设置状态
        /// </summary>
        /// <param name="response"></param>
        /// <param name="code"></param>
        /// <param name="desc"></param>
        /// <returns></returns>
        public static HttpListenerResponse SetStatus(this HttpListenerResponse response, HttpStatusCode code, string desc = "")
        {
            // Unlike the fixed helpers, this leaves the content type unchanged and takes any
            // description, empty by default.
            response.StatusCode = code;
            response.StatusDescription = desc;

            return response;
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="response"></param>
        public static void Flush(this HttpListenerResponse response)
        {
            // Pushes buffered bytes to the client without closing, for bodies written in several
            // parts.
            response.OutputStream.Flush();
        }

        /// <summary>
        /// 文件的大小
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static long FileSize(this HttpListenerResponse response)
        {
            // Returns the length last assigned to the response, for example by SetText, rather
            // than measuring what was written.
            return response.ContentLength64;
        }
    }
}
