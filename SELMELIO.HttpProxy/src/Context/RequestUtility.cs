/*
 * Turns an incoming Range header into a byte window, forwards that window to a remote URL with
 * HttpWebRequest, and probes a remote file's size, start offset, type and modify date. Range
 * builds the RequestData that CreateProxyRequest consumes. CreateProxyRequest may widen that
 * window and writes the new bounds back into the same object, so callers should read them after
 * the call. Both remote calls swallow any exception and return null. The two private helpers read
 * the length and start offset from a response's Content-Range header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.HttpProxy.Constant;
using System.Net;
using SELMELIO.HttpProxy.Utils;
using SELMELIO.NetBasisLib.Net;
using System.IO;
using SELMELIO.HttpProxy.Files;
using HttpStatusCode = System.Net.HttpStatusCode;
using HttpListenerRequest = SELMELIO.NetBasisLib.Net.HttpListenerRequest;

namespace SELMELIO.HttpProxy.Context
{
    /// <summary>
    /// 请求帮助类
    /// </summary>
    static class RequestUtility
    {
        /// <summary>
        /// 取得请求中的请求数据
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static RequestData Range(this HttpListenerRequest request)
        {
            // Throughout this class a zero end means "to the end of the file", so a missing or
            // unreadable end leaves 0 here.
            long rangeStart = 0;
            long rangeEnd = 0;

            string rangeValues = request.Headers["Range"];
            if (!string.IsNullOrWhiteSpace(rangeValues))
            {
                // "bytes=100-199" splits into "100-199", then into "100" and "199", giving start
                // 100 and end 199. For "bytes=500-" the end text is empty, fails to parse and
                // stays 0.
                string[] rangeArr = rangeValues.Split('=');

                if (rangeArr.Length == 2)
                {
                    string[] rangeTypeArr = rangeArr[1].Split('-');

                    if (!long.TryParse(rangeTypeArr[0], out rangeStart))
                    {
                        rangeStart = 0;
                    }
                    else if (HttpConstants.DATA_1K + rangeStart >= HttpConstants.MAX_FILE_SIZE)
                    {
                        // The start is clamped when it plus 1K reaches MAX_FILE_SIZE: 209714176 +
                        // 1024 = 209715200, so the start becomes 209715199.
                        rangeStart = HttpConstants.MAX_FILE_SIZE - 1;
                    }

                    if (!long.TryParse(rangeTypeArr[1], out rangeEnd))
                    {
                        rangeEnd = 0;
                    }
                    else if (rangeStart > rangeEnd)
                    {
                        // A start past the end makes the request open-ended instead of rejecting
                        // it.
                        rangeEnd = 0;
                    }
                    else if (HttpConstants.DATA_1K + rangeEnd >= HttpConstants.MAX_FILE_SIZE)
                    {
                        rangeEnd = HttpConstants.MAX_FILE_SIZE - 1;
                    }
                }
            }

            return new RequestData { RangeStart = rangeStart, RangeEnd = rangeEnd };
        }

        /// <summary>
        /// 取得http请求的文件源信息
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static FileMeta GetHttpFileMeta(string url)
        {
            HttpWebResponse httpResponse = null;

            try
            {
                HttpWebRequest httpReqeust = (HttpWebRequest)WebRequest.Create(url);                
                httpReqeust.Method = HttpMethod.GET.ToString();
                // Requesting byte 0 alone keeps the reply small, while its Content-Range still
                // carries the full size.
                httpReqeust.AddRange(0, 0);

                httpResponse = (HttpWebResponse)httpReqeust.GetResponse();

                long streamLength = 0;
                long streamPosition = 0;
                string streamContentType = "video/mp4";

                // For any other status that comes back, the meta keeps length 0, position 0 and
                // the default video/mp4 type.
                if (httpResponse.StatusCode == HttpStatusCode.Moved || httpResponse.StatusCode == HttpStatusCode.Redirect || httpResponse.StatusCode == HttpStatusCode.PartialContent)
                {
                    streamLength = GetFileLength(httpResponse);
                    streamPosition = GetFilePosition(httpResponse);
                    streamContentType = httpResponse.ContentType;
                }

                return new FileMeta
                {
                    StreamLength = streamLength,
                    StreamPosition = streamPosition,
                    StreamContentType = streamContentType,
                    FileModifyDate = httpResponse.LastModified
                };
            }
            catch { return null; }
            finally { if (httpResponse != null) { httpResponse.Close(); httpResponse.Close(); } }
        }

        /// <summary>
        /// 创建http请求 
        /// </summary>
        /// <param name="url"></param>
        /// <param name="reqData"></param>
        /// <returns></returns>
        public static HttpWebResponse CreateProxyRequest(string url, RequestData reqData)
        {
            try
            {
                long startPosition = reqData.RangeStart;
                long endPosition = reqData.RangeEnd;

                HttpWebRequest httpReqeust = (HttpWebRequest)WebRequest.Create(url);

                httpReqeust.Method = HttpMethod.GET.ToString();
                httpReqeust.Proxy = null;
                httpReqeust.KeepAlive = false;
                // ReadWriteTimeout is in milliseconds, so 1024 * 1000 * 60 gives 61,440,000 ms.
                httpReqeust.ReadWriteTimeout = HttpConstants.DATA_1K * 1000 * 60;

                if (endPosition == 0)
                {
                    // An end of 0 sends an open range of the form "bytes=start-".
                    httpReqeust.AddRange(startPosition);
                }
                else
                {
                    httpReqeust.AddRange(startPosition, endPosition);
                }

                HttpWebResponse httpResponse = (HttpWebResponse)httpReqeust.GetResponse();

                if (httpResponse.StatusCode == HttpStatusCode.Moved || httpResponse.StatusCode == HttpStatusCode.Redirect || httpResponse.StatusCode == HttpStatusCode.PartialContent)
                {
                    // A zero end means "to the end"; the remote total size for this response
                    // gives the last index.
                    if (endPosition == 0)
                    {
                        //从开始位置读到最后一位
                        endPosition = GetFileLength(httpResponse) - 1;
                    }

                    //实际待读取的数据长度
                    long streamReadLength = endPosition - startPosition + 1;

                    // The window is widened to a whole number of 1K blocks. For start 0 and end
                    // 1499 the length is 1500 and count is 1, so the new end is 2047 (2048 bytes).
                    // The first response is then closed, and the request is reissued with the same
                    // settings for the wider range.
                    if (streamReadLength % HttpConstants.DATA_1K != 0)
                    {
                        long count = streamReadLength / HttpConstants.DATA_1K;

                        endPosition = startPosition + (count + 1) * HttpConstants.DATA_1K - 1;

                        // These bounds are written back so the caller sees the range that was
                        // actually requested.
                        reqData.RangeStart = startPosition;
                        reqData.RangeEnd = endPosition;

                        httpResponse.Close();

                        //重置请求范围
                        httpReqeust = (HttpWebRequest)WebRequest.Create(url);
                        httpReqeust.Method = HttpMethod.GET.ToString();
                        httpReqeust.Proxy = null;
                        httpReqeust.KeepAlive = false;
                        httpReqeust.ReadWriteTimeout = HttpConstants.DATA_1K * 1000 * 60;
                        httpReqeust.AddRange(startPosition, endPosition);

                        httpResponse = (HttpWebResponse)httpReqeust.GetResponse();
                    }
                }

                // The response is returned open for the caller to read and close. It is the first
                // response when the length was already a multiple of 1K or the status did not
                // match.
                return httpResponse;
            }
            catch { return null; }
        }

        /// <summary>
        /// 取得文件大小
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private static long GetFileLength(HttpWebResponse response)
        {
            if (response == null)
            {
                return 0;
            }

            // A range reply carries the whole length after the slash of "bytes 0-0/12345".
            string range = response.Headers["Content-Range"];
            if (!string.IsNullOrEmpty(range) && range.Contains("/"))
                return Convert.ToInt64(range.Substring(range.LastIndexOf('/') + 1));

            // Without Content-Range the declared Content-Length is used, which HttpWebResponse
            // reports as -1 when the server sends none.
            return response.ContentLength;
        }

        /// <summary>
        /// 取得开始位置
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private static long GetFilePosition(HttpWebResponse response)
        {
            try
            {
                if (response == null || !response.Headers.AllKeys.Contains("Content-Range"))
                {
                    return 0;
                }

                string range = response.Headers["Content-Range"];

                if (string.IsNullOrWhiteSpace(range))
                {
                    return 0;
                }

                // "bytes 100-199/1000" splits on the space into "bytes" and "100-199/1000", then
                // on '-' to give 100. Any parse failure falls to the catch and yields 0.
                string[] rangeArr = range.Split(' ');

                if (rangeArr.Length != 2)
                {
                    return 0;
                }

                rangeArr = rangeArr[1].Split('-');

                return Convert.ToInt64(rangeArr[0]);
            }
            catch { return 0; }
        }
    }
}
