/*
 * Sends GET and POST requests to the server with an skey header and signed parameters, downloads
 * files with resume support, uploads files in parts through a transport service, and fetches the
 * server time. Each static request method builds its own client, reads the body only on 200 OK,
 * and returns an empty string otherwise; HttpGet and HttpPost also pass the body to CheckToken,
 * which can clear stored credentials or raise the token-invalid event. HttpDownFile resumes a
 * partial file with a Range request that starts at its length. It reports progress through
 * TransportFinishSizeCallBack and HttpDownLoadEvent, and records ETag and Last-Modified on the
 * TransportInfo or in ETagHelper. HttpPostFile reads the source in parts and passes each part to
 * HttpPostFilePart or to the data-access object, checking between parts that the file keeps its
 * starting length. GetServerTime runs at most one background fetch at a time, guarded by a lock
 * and two flags that a timer clears later.
 */
using lantevan.sdk.utility;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.Security;
using SELMELIO.Utilities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// Instances hold the state for one transfer at a time: the progress callback, the download
    /// event, a lazily created zip helper and a data-access object whose key is switched during
    /// uploads. The request helpers and the server-time logic are static and share only static
    /// fields.
    /// </summary>
    public class HttpHelper
    {
        /// <summary>
        /// 浏览器信息
        /// </summary>
        public static string USER_AGENT = "Mozilla/5.0 (Windows; U; Windows NT 5.0; en-US; rv:1.4b) Gecko/20030516 Mozilla Firebird/0.6 jxplayer/" + SdkHelper.GetVersion();
        /// <summary>
        /// Set while the background server-time task runs, and cleared in its finally block. The
        /// timer handler in GetServerTime also clears it.
        /// </summary>
        private static bool isGettingSeverTime = false;
        /// <summary>
        /// Lock object for the flag check in GetServerTime.
        /// </summary>
        private static readonly object mLocker = new object();
        /// <summary>
        /// Becomes true after a successful server-time fetch and stays true until the timer handler
        /// resets it. While it is true, GetServerTime returns without doing anything.
        /// </summary>
        private static bool isGetServerTime = false;
        /// <summary>
        /// HttpDownFile raises this twice for each chunk: once before writing the chunk and once
        /// after writing it, with the byte count written so far.
        /// </summary>
        public TransportFileHandler HttpDownLoadEvent;
        /// <summary>
        /// Backing field of TransportFinishSizeCallBack. HttpDownFile reloads it from the property
        /// on every chunk. The second HttpPostFile overload calls it directly with the cache file
        /// name in place of a URL.
        /// </summary>
        private TransportFinishSize sm;
        public TransportFinishSize TransportFinishSizeCallBack
        {
            set { this.sm = value; }
            get { return this.sm; }
        }
        /// <summary>
        /// Created on first use by UnZip and reused by later calls on the same instance.
        /// </summary>
        private ZipHelper mZipOper = null;
        private static bool sn = true;

        /// <summary>
        /// 是否需要进行参数校验(dataanalytics,diagnoseclt要设为false)
        /// </summary>
        public static bool IsCheckParamter
        {
            get; set;
        }

        /// <summary>
        /// One instance per helper. The first HttpPostFile overload sends parts and closes the
        /// upload through it, and both overloads overwrite its _FileProfile.AesKey as they go.
        /// </summary>
        private SELMELIO.CalveNix.HttpDataAccess mHttpDA;

        static HttpHelper()
        {
            // ServicePointManager settings apply to every HttpWebRequest in the process, including
            // the download requests below. This raises the number of parallel connections allowed
            // per host to 2048.
            ServicePointManager.DefaultConnectionLimit = 2048;
            // If the runtime rejects these protocol flags, the exception is ignored, so type
            // initialization still succeeds and the default protocols stay in force.
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls;
            }
            catch
            {
            }
        }

        public HttpHelper()
        {
            this.mHttpDA = new SELMELIO.CalveNix.HttpDataAccess();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="errors"></param>
        /// <returns></returns>
        private static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            // Accepts a server certificate only when the TLS layer reported no policy errors at
            // all. A name mismatch or an untrusted chain gives false.
            return errors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// HTTP GET ，从服务器获取字符串，一般是用于一些不重要的信息
        /// </summary>
        /// <param name="strUrl">url地址</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="writeLog"></param>
        /// <returns></returns>
        public static string HttpGet(string strUrl, int? timeout = null, bool writeLog = true, string skey = "")
        {
            string content = "";
            // Forces a full garbage collection on every call, before the client is created.
            GC.Collect();

            try
            {
                // The client is created and disposed on each call, so the header and timeout set
                // below apply only to this request.
                using (UnRealityHttpClient client = new HttpClientUnReality(true, 0, false))
                {
                    // A null, empty or whitespace skey falls back to the shared
                    // BaseDataHelper.SKEY. Any other value is sent as given.
                    if (string.IsNullOrWhiteSpace(skey))
                    {
                        client.DefaultRequestHeaders.Add("skey", BaseDataHelper.SKEY);
                    }
                    else
                    {
                        client.DefaultRequestHeaders.Add("skey", skey);
                    }

                    // A null timeout, or one of zero or less, leaves the client's default. A
                    // positive value is read as milliseconds, so 3000 gives a three-second
                    // timeout.
                    if (timeout != null)
                    {
                        client.Timeout = (int)timeout > 0 ? (TimeSpan.FromMilliseconds((double)timeout)) : client.Timeout;
                    }
                    client.BaseAddress = new Uri(strUrl);
                    // .Result blocks the calling thread until the response arrives. A timeout or
                    // connection failure surfaces as an exception and ends in the catch below.
                    HttpResponseMessageUnReality response = client.GetAsync(strUrl).Result;
                    // Any status other than 200 leaves content empty. Callers get the same "" for
                    // a failed status, an empty body and an exception.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        content = response.Content.ReadAsString();
                        CheckToken(content);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the user sees a message box and the full exception is logged under
                // Sys_HttpHelp. The method then returns "" and does not throw.
                SELMELIO.Windows.MessageAlert.Show(ex.Message);
                SELMELIO.Logs.FileLogger.WriteLog(string.Format("Error:{0}->{1}", strUrl, ex.ToString()), "Sys_HttpHelp");
            }

            return content;
        }

        private static void CheckToken(object content)
        {
            // Convert.ToString turns a null object into an empty string, so a null body matches
            // none of the checks below.
            string strContent = Convert.ToString(content);
            // The checks run in order and only the first match acts. The first notice text clears
            // the stored encrypted configuration (called with two empty strings) and the in-memory
            // token.
            if (strContent.IndexOf("<h1>系统已经将你在本地的信息在指定服务器上修改，请关闭当前软件并重启软件。</h1>") >= 0)
            {
                {
                    SystemConfigHelper.ConvertCryptSystemConfig("", "");
                    BaseDataHelper.TOKEN = "";
                }
            }
            else if (strContent.IndexOf("检测到你在本地的信息异常，请关闭当前软件并重启软件.") >= 0)
            {
                // The second notice text resets the whole system configuration instead of only
                // clearing the credentials.
                SystemConfigHelper.ResetSystemConfig();
            }
            // A reply whose statusCode is 501095 or 501096 (Token验证失败) marks the user's token
            // invalid; the first such reply tells the subscribers of WhenTokenInvalidHandler.
            else if (System.Text.RegularExpressions.Regex.IsMatch(strContent, "\"statusCode\"\\s*:\\s*\"?50109[56]\\b") && !SELMELIO.LantevanUtility.SdkConstants.IsTokenInvalid)
            {
                // The pattern accepts the code quoted or unquoted, for example "statusCode":
                // 501096 or "statusCode":"501095". It rejects 5010951, because \b needs a word
                // boundary after the sixth digit. The flag is set before the handler runs, so a
                // request made from inside the handler does not fire it again.
                SELMELIO.LantevanUtility.SdkConstants.IsTokenInvalid = true;
                SELMELIO.LantevanUtility.SdkConstants.WhenTokenInvalidHandler?.Invoke(null, EventArgs.Empty);
            }


        }

        /// <summary>
        /// HTTP GET ，更具timeout返回字符串
        /// </summary>
        /// <param name="strUrl"></param>
        /// <param name="nTimeOut"></param>
        /// <returns></returns>
        public static string HttpGetTimeout(string strUrl, int nTimeOut, string skey = "")
        {
            // Same as HttpGet with an explicit timeout in milliseconds. Errors still show a
            // message box and are logged.
            return HttpHelper.HttpGet(strUrl, nTimeOut, false, skey);
        }

        /// <summary>
        /// 探测服务器
        /// </summary>
        /// <param name="strUrl"></param>
        /// <param name="nTimeOut"></param>
        /// <returns></returns>
        public static string HttpPing(string strUrl, int nTimeOut, string skey = "")
        {
            // The probe is an ordinary GET. A non-empty result means the server answered 200 OK
            // with a body within nTimeOut milliseconds.
            return HttpHelper.HttpGet(strUrl, nTimeOut, false, skey);
        }

        /// <summary>
        /// 以Get 形式同步从服务器获取信息
        /// </summary>
        /// <param name="strUrl">url地址</param>
        /// <param name="timeout">超时时间</param>
        /// <returns></returns>
        public static async Task<string> HttpGetAsync(string strUrl, int? timeout = null, string skey = "")
        {
            // The blocking request runs on a thread-pool task. Unlike HttpGet, this path sets no
            // BaseAddress, forces no garbage collection and does not pass the body to CheckToken.
            return await Task.Factory.StartNew(() =>
            {
                string content = "";
                try
                {
                    using (UnRealityHttpClient client = new HttpClientUnReality(true))
                    {
                        if (string.IsNullOrWhiteSpace(skey))
                        {
                            client.DefaultRequestHeaders.Add("skey", BaseDataHelper.SKEY);
                        }
                        else
                        {
                            client.DefaultRequestHeaders.Add("skey", skey);
                        }
                        if (timeout != null)
                        {
                            client.Timeout = (int)timeout > 0 ? (TimeSpan.FromMilliseconds((double)timeout)) : client.Timeout;
                        }
                        HttpResponseMessageUnReality response = client.GetAsync(strUrl).Result;
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            content = response.Content.ReadAsString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The message box is shown from the task's thread, not the caller's.
                    SELMELIO.Windows.MessageAlert.Show(ex.Message);
                    SELMELIO.Logs.FileLogger.WriteLog(string.Format("Error:{0}->{1}", strUrl, ex.ToString()), "Sys_HttpHelp");
                }
                return content;
            });
        }

        /// <summary>
        /// HTTP POST 同步从服务器获取字符串，一般是用于一些不重要的信息
        /// </summary>
        /// <param name="strUrl">url地址</param>
        /// <param name="dicParamter">HTTP 参数</param>
        /// <param name="timeout">超时时间</param>
        /// <returns></returns>
        public static string HttpPost(string strUrl, Dictionary<string, string> dicParamter, int? timeout = 300000, string skey = "", bool waitResponse = true)
        {
            // The default timeout of 300000 ms is five minutes. As in HttpGet, a null or
            // non-positive timeout keeps the client default.
            string content = "";
            try
            {
                using (UnRealityHttpClient client = new HttpClientUnReality(true, 0, false))
                {
                    if (string.IsNullOrWhiteSpace(skey))
                    {
                        client.DefaultRequestHeaders.Add("skey", BaseDataHelper.SKEY);
                    }
                    else
                    {
                        client.DefaultRequestHeaders.Add("skey", skey);
                    }

                    if (timeout != null)
                    {
                        client.Timeout = (int)timeout > 0 ? (TimeSpan.FromMilliseconds((double)timeout)) : client.Timeout;
                    }
                    client.BaseAddress = new Uri(strUrl);

                    // The client version and channel id from the system configuration are passed
                    // to AppendTokenInfo as extra parameters, so they are included in the
                    // signature.
                    SystemConfig config = SystemConfigHelper.GetSystemConfig();
                    Dictionary<string, string> keyValues = new Dictionary<string, string>();
                    keyValues.Add(EventBackConstant.HttpHelper.CLIENT_VERSION, config.VERSION);
                    keyValues.Add(EventBackConstant.HttpHelper.CHANNEL_ID, config.CHANNEL_ID);

                    string strParamter = HttpHelper.AppendTokenInfo(strUrl, dicParamter, true, keyValues);
                    // StringContent without an encoding or media type sends the body as UTF-8
                    // text/plain.
                    HttpContent httpContent = new StringContent(strParamter);
                    HttpResponseMessageUnReality response = client.PostAsync(strUrl, httpContent).Result;
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        content = response.Content.ReadAsString();
                        CheckToken(content);
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike HttpGet, a failed POST is only logged. No message box is shown and the
                // caller gets "".
                SELMELIO.Logs.FileLogger.WriteLog(string.Format("Error:{0} Request parameters->{1}", strUrl, ex.ToString()), "Sys_HttpHelp");
            }
            return content;
        }

        /// <summary>
        /// 以Post 形式异步从服务器获取信息
        /// </summary>
        /// <param name="strUrl">url地址</param>
        /// <param name="dicParamter">HTTP参数</param>
        /// <param name="timeout">超时时间</param>
        /// <returns></returns>
        public static async Task<string> HttpPostAsync(string strUrl, Dictionary<string, string> dicParamter, int? timeout = 300000, string skey = "")
        {
            // The request is built like HttpPost's and runs on a thread-pool task. The body is not
            // passed to CheckToken.
            return await Task.Factory.StartNew(() =>
            {
                string content = "";
                try
                {
                    using (UnRealityHttpClient client = new HttpClientUnReality(true))
                    {
                        if (string.IsNullOrWhiteSpace(skey))
                        {
                            client.DefaultRequestHeaders.Add("skey", BaseDataHelper.SKEY);
                        }
                        else
                        {
                            client.DefaultRequestHeaders.Add("skey", skey);
                        }

                        if (timeout != null)
                        {
                            client.Timeout = (int)timeout > 0 ? (TimeSpan.FromMilliseconds((double)timeout)) : client.Timeout;
                        }
                        client.BaseAddress = new Uri(strUrl);

                        SystemConfig config = SystemConfigHelper.GetSystemConfig();
                        Dictionary<string, string> keyValues = new Dictionary<string, string>();
                        keyValues.Add(EventBackConstant.HttpHelper.CLIENT_VERSION, config.VERSION);
                        keyValues.Add(EventBackConstant.HttpHelper.CHANNEL_ID, config.CHANNEL_ID);

                        string strParamter = HttpHelper.AppendTokenInfo(strUrl, dicParamter, true, keyValues);
                        HttpContent httpContent = new StringContent(strParamter);
                        HttpResponseMessageUnReality response = client.PostAsync(strUrl, httpContent).Result;
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            content = response.Content.ReadAsString();
                        }
                        else
                        {
                            //清除用户信息
                            {
                                // Any non-200 reply, for example a 500, clears the stored
                                // credentials and the token. A timeout or connection failure goes
                                // to the catch instead and leaves them in place.
                                SystemConfigHelper.ConvertCryptSystemConfig("", "");
                                BaseDataHelper.TOKEN = "";
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    SELMELIO.Windows.MessageAlert.Show(ex.Message);
                    SELMELIO.Logs.FileLogger.WriteLog(string.Format("Error:{0} Request parameters->{1}", strUrl, ex.ToString()), "Sys_HttpHelp");
                }
                return content;
            });
        }

        /// <summary>
        /// 以Post 形式异步上传json数据
        /// </summary>
        /// <param name="strUrl">url地址</param>
        /// <param name="jsonParamter">json数据</param>
        /// <param name="timeout">超时时间</param>
        /// <returns></returns>
        public static async Task<string> HttpPostAsyncJsonData(string strUrl, string jsonParamter, int? timeout = 300000, string skey = "")
        {
            // Posts jsonParamter as it is, with no signature and no version or channel parameters
            // added. Only the skey header is set.
            return await Task.Factory.StartNew(() =>
            {
                string content = "";
                try
                {
                    using (UnRealityHttpClient client = new HttpClientUnReality(true))
                    {
                        if (string.IsNullOrWhiteSpace(skey))
                        {
                            client.DefaultRequestHeaders.Add("skey", BaseDataHelper.SKEY);
                        }
                        else
                        {
                            client.DefaultRequestHeaders.Add("skey", skey);
                        }

                        if (timeout != null)
                        {
                            client.Timeout = (int)timeout > 0 ? (TimeSpan.FromMilliseconds((double)timeout)) : client.Timeout;
                        }
                        client.BaseAddress = new Uri(strUrl);


                        // StringContent without a media type labels this body text/plain, even
                        // though it carries JSON.
                        HttpContent httpContent = new StringContent(jsonParamter);
                        HttpResponseMessageUnReality response = client.PostAsync(strUrl, httpContent).Result;
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            content = response.Content.ReadAsString();
                        }
                        else
                        {
                            //清除用户信息
                            {
                                // As in HttpPostAsync, a non-200 status clears the stored
                                // credentials and the token.
                                SystemConfigHelper.ConvertCryptSystemConfig("", "");
                                BaseDataHelper.TOKEN = "";
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    SELMELIO.Windows.MessageAlert.Show(ex.Message);
                    SELMELIO.Logs.FileLogger.WriteLog(string.Format("Error:{0} Request parameters->{1}", strUrl, ex.ToString()), "Sys_HttpHelp");
                }
                return content;
            });
        }


        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="downFileUrl">下载文件地址</param>
        /// <param name="savePath">下载文件保存地址</param>
        /// <param name="isOverride">本地存在文件是否覆盖</param>
        /// <returns></returns>
        public bool HttpDownFile(string downFileUrl, string savePath, bool isOverride = true)
        {
            // Wraps the URL and path in a model with a new GUID as FileId and passes no
            // TransportInfo. That overload then reads the read-size setting from the application
            // configuration and keeps ETag data in ETagHelper.
            return this.HttpDownFile(new TransferFileModel()
            {
                TransferUrl = downFileUrl,
                SavePath = savePath,
                FileId = Guid.NewGuid().ToString()
            });
        }

        /// <summary>
        /// Returns true only when at least one chunk was read and the bytes written match the
        /// expected total. Exceptions are logged and rethrown, so callers must handle failures as
        /// well as a false return.
        /// </summary>
        public bool HttpDownFile(TransferFileModel transFile, TransportInfo transInfo = null, Dictionary<string, string> keyValues = null, string skey = "")
        {
            bool breturn = false;
            bool isDownSuccess = false;
            long fileLength = 0;
            string lastWriteTime = "";
            string etag = "";
            // A download resumes only when IsOverride is true and the file already exists. For
            // example, with IsOverride true and an existing 4096-byte file, the file is opened for
            // appending and loverStart becomes 4096; otherwise it is created or truncated.
            bool enabledADownSave = transFile.IsOverride;
            if (!File.Exists(transFile.SavePath))
            {
                enabledADownSave = false;
            }
            long loverStart = 0;
            string saveFilePath = System.IO.Path.GetDirectoryName(transFile.SavePath);
            if (!Directory.Exists(saveFilePath))
            {
                Directory.CreateDirectory(saveFilePath);
            }
            // The file is opened or truncated before any request is sent, so a failed request can
            // still leave an empty file on disk.
            FileStream fileStream = null;
            if (enabledADownSave)
            {
                fileStream = new FileStream(transFile.SavePath, FileMode.Append, FileAccess.Write);

                FileInfo tempFileInfo = new FileInfo(transFile.SavePath);
                loverStart = tempFileInfo.Length;
            }
            else
            {
                fileStream = new FileStream(transFile.SavePath, FileMode.Create, FileAccess.Write);
            }
            string fileDownPath = System.IO.Path.GetDirectoryName(transFile.SavePath);
            string fileName = System.IO.Path.GetFileName(transFile.SavePath);
            // Each read from the response takes at most 8192 bytes.
            int pageSize = 8192;//默认为8k下载
            // configSysSize comes from the TransportInfo or from the DataTransmissionFileSizeLimit
            // setting. A missing setting gives null, which Convert.ToInt64 turns into 0 without
            // throwing. Only a non-numeric value reaches the catch and falls back to 8192.
            long configSysSize = 8192;
            if (transInfo != null)
            {
                transInfo.TransferState = TransferState.Preparing;
                transInfo.CurrentFileState.CurrentPath = fileDownPath;
                transInfo.CurrentFileState.CurrentName = fileName;
                configSysSize = transInfo.CurrentFileState.ReadFileSize;
                // Later state assignments overwrite this Cancelled. What actually stops the
                // transfer is the read loop, which checks TransferCancelled again before it writes
                // the first chunk.
                if (transInfo.TransferCancelled)
                    transInfo.TransferState = TransferState.Cancelled;
            }
            else
            {
                try
                {
                    string configSize = System.Configuration.ConfigurationManager.AppSettings["DataTransmissionFileSizeLimit"];
                    configSysSize = Convert.ToInt64(configSize);
                }
                catch (Exception ex)
                {
                    configSysSize = 8192;
                    FileLogger.WriteLog(string.Format("读取系统配置文件识别文件大小的限制大小 [DataTransmissionFileSizeLimit] 错误:{0}", ex.ToString()));
                }
            }
            // Start time for the speed and remaining-time figures logged after each chunk.
            DateTime startTime = DateTime.Now;
            try
            {
                // The query carries isLog=1, the local time as yyyyMMddHHmmss, and empty message
                // and sign values. With null keyValues, AppendTokenInfo returns it unchanged;
                // otherwise AppendTokenInfo adds its signed parameters.
                string queryString =
                    string.Format("isLog={0}&message=&messageTime={1}&sign=", 1, DateTime.Now.ToString("yyyyMMddHHmmss"));
                queryString = HttpHelper.AppendTokenInfo(queryString, null, true, keyValues);
                // The separator depends on whether the URL already has a query. ".../a.zip"
                // becomes ".../a.zip?isLog=1...", and ".../get?id=5" becomes
                // ".../get?id=5&isLog=1...".
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(transFile.TransferUrl + (transFile.TransferUrl.Contains("?") ? "&" : "?") + queryString);
                {
                    // GetCookieContainer returns null, so the request is sent without a cookie
                    // container.
                    request.CookieContainer = GetCookieContainer();
                    request.UserAgent = HttpHelper.USER_AGENT;
                    request.ContentType = "application/json";
                    // The server has 60 seconds to start responding. Each later read or write on
                    // the stream has 180 seconds.
                    request.Timeout = 1000 * 60;
                    request.ReadWriteTimeout = 1000 * 180;
                    request.Method = "GET";
                    if (loverStart > 0)
                    {
                        // AddRange with one offset sends "Range: bytes=4096-" when loverStart is
                        // 4096, asking for everything from that offset to the end. The server is
                        // expected to answer 206 Partial Content.
                        request.AddRange(loverStart);
                        if (transInfo != null)
                        {
                            transInfo.CurrentFileState.FinishPosition = loverStart;
                        }
                    }

                    // The stored validators come from the TransportInfo, or from ETagHelper by URL
                    // when there is none. fileLength starts equal to loverStart with a
                    // TransportInfo, and stays 0 without one; the ETag branch below depends on
                    // this difference.
                    if (transInfo != null)
                    {
                        fileLength = loverStart;
                        lastWriteTime = transInfo.LastWriteTime;
                        etag = transInfo.ETag;

                    }
                    else
                    {
                        ETagHelper.Lookup(transFile.TransferUrl, ref lastWriteTime, ref etag);
                    }
                    if (transInfo != null)
                        transInfo.TransferState = TransferState.Preparing;

                    // HttpWebRequest.GetResponse throws a WebException for error statuses. The
                    // outer catch logs it and rethrows it.
                    System.Net.HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    HttpStatusCode mHttpStatusCode = (HttpStatusCode)response.StatusCode;
                    // On a 412 the transfer is marked failed and false is returned. The finally
                    // block closes the stream, and the partial file stays on disk.
                    if (OutputLogWhen412(mHttpStatusCode))
                    {
                        if (transInfo != null)
                        {

                            transInfo.CurrentFileState.IsDownSuccess = false;
                            transInfo.TransferState = TransferState.Failed;
                            transInfo.ServerState = TransferServerState.Unknown;

                        }
                        breturn = false;
                        FileLogger.WriteLog(string.Format("silence update the package [{0}/{1}]：HTTP请求服务器地址报412.", fileName, fileDownPath));
                    }
                    else
                    {
                        // Acts only when an ETag was stored before and the server now sends a
                        // different one.
                        if (!string.IsNullOrWhiteSpace(etag) && etag != response.Headers["ETag"])
                        {//文件和上传的时候不一样
                            // Applies only to resumed downloads that are not manual, that is, with
                            // no TransportInfo or with IsManual false.
                            if (loverStart > 0 && (transInfo == null || !transInfo.IsManual))
                            {//断点续传并且是自动更新
                                // Without a TransportInfo, fileLength is still 0, so any resumed
                                // download takes this branch. The partial file is deleted and the
                                // method calls itself; with no file left, it starts over without a
                                // Range. With a TransportInfo, fileLength equals loverStart, so
                                // the else branch runs.
                                if (loverStart > fileLength)
                                {
                                    FileLogger.WriteLog(string.Format("由于续传的时检测到ETag变化了，删除以前下载的文件{0}，文件大小变小了。", transFile.SavePath));
                                    fileStream.Close();
                                    File.Delete(transFile.SavePath);
                                    return HttpDownFile(transFile, transInfo, keyValues, skey);
                                }
                                else
                                {
                                    //保存本次请求返回的对应Tag和文件最后修改时间.以做以后次断点
                                    string updateLastWriteTime = response.Headers["Last-Modified"];
                                    // With a TransportInfo, only its LastWriteTime is updated.
                                    // Without one, ETagHelper stores the new Last-Modified time
                                    // paired with the previously stored etag value, because the
                                    // etag variable has not been replaced.
                                    if (!string.IsNullOrWhiteSpace(updateLastWriteTime))
                                    {
                                        FileLogger.WriteLog(string.Format("由于续传的时检测到ETag变化了，更新ETag对应的文件修改时间。"));
                                        if (transInfo != null)
                                        {
                                            transInfo.LastWriteTime = updateLastWriteTime;

                                        }
                                        else
                                        {
                                            ETagHelper.Add(transFile.TransferUrl, updateLastWriteTime, etag);
                                        }


                                    }
                                }

                            }
                        }
                        if (transInfo != null)
                            transInfo.TransferState = TransferState.pendingResult;
                        // Only 200 and 206 write data. Any other status that got this far deletes
                        // the file in the else branch below.
                        if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.PartialContent)
                        {
                            using (Stream responseStream = response.GetResponseStream())
                            {
                                // A fresh download with ContentLength of 0 or less (the property
                                // is -1 when the header is absent) deletes the file and returns
                                // false. The state is pendingResult at this point, not InProgress,
                                // so the TransportInfo state is not changed.
                                if (loverStart <= 0&&response.ContentLength<=0)
                                {
                                    if (transInfo != null)
                                    {
                                        if (transInfo.TransferState == TransferState.InProgress)
                                        {
                                            transInfo.TransferState = TransferState.Failed;
                                            transInfo.ServerState = TransferServerState.Unknown; 
                                        }
 
                                    }
                                    fileStream.Close();
                                    File.Delete(transFile.SavePath);
                                    return false;
                                }
                                else
                                {
                                    byte[] buffer = new byte[pageSize];
                                    int osize = 0;
                                    // The first chunk is read before the loop so that an empty
                                    // stream skips writing altogether.
                                    osize = responseStream.Read(buffer, 0, pageSize);


                                    if (transInfo != null)
                                    {
                                        // The expected total is the bytes already on disk plus the
                                        // bytes still to come. For example, resuming at 4096 with
                                        // a 206 reply of 6000 bytes gives 10096.
                                        fileLength = loverStart + response.ContentLength;
                                        transInfo.CurrentFileState.FileSize = fileLength;
                                    }
                                    else
                                    {
                                        fileLength = loverStart + response.ContentLength;
                                    }
                                    // If the very first read returns 0 bytes, isDownSuccess stays
                                    // false and nothing is written.
                                    if (osize > 0)
                                    {
                                        isDownSuccess = true;
                                        do
                                        {
                                            // The callback is reloaded on every chunk, so a
                                            // callback replaced during the download takes effect
                                            // at the next chunk.
                                            sm = TransportFinishSizeCallBack;
                                            if (transInfo != null)
                                                transInfo.TransferState = TransferState.InProgress;
                                            // This inner loop makes exactly one pass. It either
                                            // breaks before writing, when a pause or cancel is
                                            // detected, or breaks after writing one chunk.
                                            while (true)
                                            {
                                                if (transInfo != null)
                                                {
                                                    // Cancel is checked after pause, so when both are
                                                    // requested the state ends as Cancelled.
                                                    if (transInfo.TransferPauseRequested)
                                                        transInfo.TransferState = TransferState.Paused;

                                                    if (transInfo.TransferCancelled)
                                                        transInfo.TransferState = TransferState.Cancelled;
                                                }

                                                if (transInfo != null)
                                                {
                                                    if (transInfo.TransferState == TransferState.Paused || transInfo.TransferState == TransferState.Cancelled)
                                                        break;
                                                }

                                                // Progress is reported before this chunk is written,
                                                // so the first report shows the bytes already on
                                                // disk.
                                                if (sm != null)
                                                    sm(transFile.TransferUrl, loverStart, fileLength);

                                                HttpDownLoadEvent?.Invoke(this, new TransportFileEventArgs()
                                                {
                                                    Status = transInfo != null ? (int)transInfo.TransferState : 0,
                                                    DownLoadUrl = transFile.TransferUrl,
                                                    DownloadExistSize = loverStart,
                                                    DownloadAllSize = fileLength
                                                });

                                                if (transInfo != null)
                                                {
                                                    // Set for each chunk written. The finally block
                                                    // recomputes it from the final state.
                                                    transInfo.CurrentFileState.IsDownSuccess = true;
                                                }

                                                fileStream.Write(buffer, 0, osize);
                                                loverStart += osize;

                                                // The 10 ms sleep per chunk caps the speed at about
                                                // 8192 bytes per 10 ms, roughly 800 KB/s, and lower
                                                // when reads return less than a full buffer.
                                                Thread.Sleep(10);
                                                break;
                                            }

                                            if (transInfo != null)
                                            {
                                                // Leaving the loop on pause or cancel keeps osize
                                                // above zero. The length checks after the loop then
                                                // see fewer bytes than expected.
                                                if (transInfo.TransferState == TransferState.Paused || transInfo.TransferState == TransferState.Cancelled)
                                                    break;
                                            }
                                            TimeSpan stime = DateTime.Now.Subtract(startTime);
                                            // Speed is in KB per second: 819200 bytes after 2
                                            // seconds gives 400. The total-time estimate scales
                                            // the elapsed time by total over done. For example,
                                            // 2,500,000 of 10,000,000 bytes after 10 seconds
                                            // estimates 40 seconds in all, 30 of them remaining.
                                            // Zero elapsed time or zero bytes is replaced by 0.1
                                            // to avoid dividing by zero.
                                            double rate = Math.Round(loverStart * 1.0 / (1024 * (stime.TotalSeconds <= 0 ? 0.1 : stime.TotalSeconds)), 2);
                                            double maxAllTime = stime.TotalSeconds * ((fileLength * 1.0) / (loverStart <= 0 ? 0.1 : loverStart));
                                            double renwAllTime = maxAllTime - stime.TotalSeconds;
                                            var percent = loverStart * 100.0 / fileLength;
                                            string preFix = "立即更新" + rate + "  速度:" + rate + "k/s   最大:" + maxAllTime + "秒--" + renwAllTime + "秒 :" + string.Format("{0:F1}", percent) + "%";
                                            FileLogger.WriteLog(preFix, "Sys_HttpHelp");

                                            {
                                                if (sm != null)
                                                    sm(transFile.TransferUrl, loverStart, fileLength);

                                                HttpDownLoadEvent?.Invoke(this, new TransportFileEventArgs()
                                                {
                                                    Status = transInfo != null ? (int)transInfo.TransferState : 0,
                                                    DownLoadUrl = transFile.TransferUrl,
                                                    DownloadExistSize = loverStart,
                                                    DownloadAllSize = fileLength
                                                });

                                                // Reads the next chunk. A return of 0 means the end
                                                // of the stream and ends the do-while.
                                                osize = responseStream.Read(buffer, 0, pageSize);

                                                // Runs once for each chunk read.
                                                SpeedTimerOnTick(new object());
                                            }
                                        }
                                        while (osize > 0);
                                        fileStream.Close();

                                        // If more bytes are on disk than expected, for example
                                        // 10200 against 10096, the file is deleted and the
                                        // download counts as failed.
                                        if (fileLength < loverStart)
                                        {
                                            File.Delete(transFile.SavePath);
                                            isDownSuccess = false;
                                        }
                                        else if (loverStart < fileLength)
                                        {
                                            // The connection ended early: the part stays for the
                                            // next call to continue from.
                                            isDownSuccess = false;
                                        }
                                    }
                                }

                                // The result reflects the length checks above. The streams are
                                // closed here, and the finally block closes the file stream once
                                // more, which has no further effect.
                                breturn = isDownSuccess;
                                responseStream.Close();
                                fileStream.Close();

                                // ETag and Last-Modified are recorded only when no Last-Modified
                                // was known before the request and the download is not manual.
                                // Both headers must be present. With a TransportInfo, both the
                                // model and ETagHelper get the values.
                                if ((transInfo == null || !transInfo.IsManual) && string.IsNullOrWhiteSpace(lastWriteTime))
                                {
                                    string updateLastWriteTime = response.Headers["Last-Modified"];
                                    etag = response.Headers["ETag"];
                                    if (!string.IsNullOrWhiteSpace(updateLastWriteTime) && !string.IsNullOrWhiteSpace(etag))
                                    {
                                        if (transInfo != null)
                                        {
                                            transInfo.LastWriteTime = updateLastWriteTime;
                                            ETagHelper.Add(transFile.TransferUrl, updateLastWriteTime, etag);
                                        }
                                        else
                                        {
                                            ETagHelper.Add(transFile.TransferUrl, updateLastWriteTime, etag);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // For other statuses, a running transfer is marked failed and the file
                            // is deleted. The method then returns false.
                            if (transInfo != null)
                            {
                                if (transInfo.TransferState == TransferState.InProgress)
                                {
                                    transInfo.TransferState = TransferState.Failed;
                                    transInfo.ServerState = TransferServerState.Unknown; 
                                }

                            }
                            fileStream.Close();
                            File.Delete(transFile.SavePath);
                        }


                    }

                    // A transfer that wrote data but ended in Failed is set back to InProgress
                    // when the download counted as a success. Otherwise it stays Failed.
                    if (transInfo != null && transInfo.TransferState == TransferState.Failed && isDownSuccess)
                    {
                        transInfo.TransferState = breturn ? TransferState.InProgress : TransferState.Failed;
                    }
                }
            }
            catch (Exception ex)
            {
                // A running transfer becomes Failed, and the exception is logged and rethrown.
                // Callers therefore see the exception, not a false result.
                breturn = false;
                if (transInfo != null && transInfo.TransferState == TransferState.InProgress)
                {
                    transInfo.TransferState = TransferState.Failed;
                    transInfo.ServerState = TransferServerState.Unknown; 
                }

                FileLogger.WriteLog(string.Format("下载{0}文件异常:{1}", transFile.TransferUrl, ex.ToString()), "Sys_HttpHelp");
                throw;
            }
            finally
            {
                // FileStream.Close can be called more than once. The finally block closes the
                // stream on every path, including the early returns and the recursive restart.
                fileStream.Close();
                if (transInfo != null)
                {
                    // IsDownSuccess ends true only when the final state is InProgress, which is
                    // the state a successful download is left in. A cancelled transfer also has
                    // its file deleted here.
                    transInfo.CurrentFileState.IsDownSuccess = transInfo.TransferState == TransferState.InProgress ? true : false;
                    if (transInfo.TransferState == TransferState.Cancelled)
                        if (File.Exists(transFile.SavePath))
                        {
                            File.Delete(transFile.SavePath);
                        }
                }
            }

            return breturn;
        }

        private bool UnZip(bool isDownSuccess, string savePath, string fileName)
        {
            if (this.mZipOper == null)
            {
                this.mZipOper = new ZipHelper();
            }

            if (System.IO.File.Exists(savePath + fileName))
            {
                try
                {
                    string tempUnZipPath = savePath + System.IO.Path.GetFileNameWithoutExtension(savePath + fileName);
                    if (System.IO.Directory.Exists(tempUnZipPath))
                    {
                        System.IO.Directory.Delete(tempUnZipPath, true);
                    }
                    System.IO.Directory.CreateDirectory(tempUnZipPath);

                    // A non-zero error code from the zip helper is logged as a failure. In every
                    // case, success or failure, the method returns true.
                    int errCode = this.mZipOper.UnZip(savePath, tempUnZipPath, fileName);
                    if (errCode != 0)
                    {
                        FileLogger.WriteLog("下载的立即更新包解压失败了[扩展]：" + savePath + fileName + "解压路径：" + savePath + "解压错误码：" +
                                            errCode);
                    }
                    else
                    {
                        FileLogger.WriteLog("下载的立即更新包解压[扩展]：" + savePath + fileName + "成功，解压路径：" + savePath);

                    }
                }
                catch (Exception ex)
                {
                    FileLogger.WriteLog("解压更新包失败！错误：" + ex.ToString());
                }
            }

            return true;
        }

        /// <summary>
        /// 是否下载服务
        /// </summary>
        /// <param name="mHttpStatusCode"></param>
        /// <returns></returns>
        static private bool OutputLogWhen412(System.Net.HttpStatusCode mHttpStatusCode)
        {
            bool ret = false;

            // Returns true only for 412 Precondition Failed, and logs a notice when it does.
            if (mHttpStatusCode == System.Net.HttpStatusCode.PreconditionFailed)
            {
                FileLogger.WriteLog("【下载提醒】收到服务器412错误，文件似乎已经变化，请检查pDataDown表！");
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// 上传文件（外部上传文件，一般文件比较小，或者压缩过的文件比较合适）
        /// </summary>
        /// <param name="strUrl">url地址</param>
        /// <param name="uploadFileFullname">文件绝对路径</param>
        /// <param name="postTimeout">上传超时时间</param>
        /// <returns></returns>
        public string HttpUploadFile(string strUrl, string uploadFileFullname, int postTimeout = 300000)
        {
            return "";
        }


        /// <summary>
        /// 分片上传文件
        /// </summary>
        /// <param name="destUrl">上传文件的url</param>
        /// <param name="srcFile">上传文件的绝对路径文件名</param>
        /// <param name="destPath">上传文件在HTTP服务器上存放的路径名</param>
        /// <param name="destName">上传文件在HTTP服务器上重命名的文件名(一般情况下就为文件名)</param>
        /// <param name="filePartSize_K">上传文件分片的大小(单位：K)</param>
        /// <returns>上传结果，成功返回true，失败返回false</returns>
        public bool HttpPostFile(string destUrl, string srcFile, string destPath, string destName = "",
            int filePartSize_K = 1024)
        {
            bool result = false;
            try
            {
                // The part size is given in KB, so the default of 1024 gives 1,048,576-byte parts.
                int filePartSize = filePartSize_K * 1024;
                if (string.IsNullOrEmpty(destName))
                {
                    destName = System.IO.Path.GetFileName(srcFile);
                }

                if (this.IsFileExists(srcFile))
                {
                    System.IO.FileStream fsSend = new System.IO.FileStream(srcFile, FileMode.Open);
                    long fileLength = fsSend.Length;

                    // The part count is the ceiling of length over part size. For example,
                    // 2,500,000 bytes in 1 MiB parts gives 2 + 1 = 3. A filePartSize_K of 0 makes
                    // this division throw, and the outer catch then returns false.
                    int partCount = (int)(fileLength / filePartSize) + (fileLength % filePartSize == 0 ? 0 : 1);
                    fsSend.Dispose();

                    // The length is checked again against the value just measured. A file that
                    // changed in between takes the else branches and counts as already uploaded.
                    if (this.IsFileExists(srcFile, fileLength)) //文件需要上传
                    {
                        PostCacheInfo pci = new PostCacheInfo();
                        #region 初始化配置参数
                        //获取文件的最后修改时间
                        System.IO.FileInfo fi = new System.IO.FileInfo(srcFile);
                        DateTime tempTime = fi.LastWriteTime;
                        // The components are joined without padding. For example, month 1, day 5,
                        // hour 9, minute 7 and second 3 add "15973" after the year.
                        pci.FileLastWriteTime = tempTime.Year.ToString() + tempTime.Month.ToString() +
                                                tempTime.Day.ToString()
                                                + tempTime.Hour.ToString() + tempTime.Minute.ToString() +
                                                tempTime.Second.ToString();
                        // The cache name is built from the length and the destination name, for
                        // example "2500000-a.zip" for a 2,500,000-byte file named a.zip.
                        pci.CacheFileName = FileHelper.GenerateHashString(80, (fileLength + "-" + destName));
                        #endregion
                        // The configured secret is set first. It is replaced with XXT.guidkey
                        // before each part, and set back after a failed part and before the upload
                        // is closed.
                        this.mHttpDA._FileProfile.AesKey = ConfigurationManager.AppSettings["DataTransmissionSecretKey"].ToString();

                        System.IO.FileStream fs = new System.IO.FileStream(srcFile, FileMode.Open);
                        byte[] fileSendBuffer = new byte[filePartSize];
                        int filePartNum = 0;
                        // The outer condition reads the first part, and the inner do-while reads
                        // each following part after a successful send. For three parts: part 1 is
                        // read and sent, parts 2 and 3 are read and sent in turn, the next read
                        // returns 0, and since 3 >= 3 the upload is closed.
                        while ((fs.Read(fileSendBuffer, 0, filePartSize) > 0)
                               && this.IsFileExists(srcFile, fileLength))
                        {
                            do
                            {
                                string value = XXT.guidkey;

                                this.mHttpDA._FileProfile.AesKey = value;
                                // Part numbers sent to the server start at 1.
                                pci.HttpFilePartUploadResponse = this.mHttpDA.HttpPostFilePart(destUrl, srcFile,
                                    destPath, destName,
                                    fileLength,
                                    partCount, filePartNum + 1, fileSendBuffer, filePartSize, pci.CacheFileName,
                                    pci.FileLastWriteTime, this.mHttpDA.LogonUserName);

                                // result always reflects the most recent part. A single failure
                                // stops the upload without closing it on the server.
                                result = pci.HttpFilePartUploadResponse.IsActionSuccessfully;
                                if (pci.HttpFilePartUploadResponse.IsActionSuccessfully) //上传成功
                                {
                                    filePartNum++;
                                }
                                else
                                {
                                    this.mHttpDA._FileProfile.AesKey = ConfigurationManager.AppSettings["DataTransmissionSecretKey"].ToString();
                                    //上传异常，上传结束，服务器兼容目标文件合并
                                    FileLogger.WriteLog(string.Format("异常。put1.为了兼容非异常上传:cacheFileName:{0}",
                                        pci.CacheFileName));
                                    break;
                                }
                            }
                            while ((fs.Read(fileSendBuffer, 0, filePartSize) > 0) && true);

                            if (pci.HttpFilePartUploadResponse.IsActionSuccessfully) //上传成功
                            {
                                //是否上传完成
                                if (filePartNum >= partCount)
                                {
                                    this.mHttpDA._FileProfile.AesKey = ConfigurationManager.AppSettings["DataTransmissionSecretKey"].ToString();

                                    // Closes the upload with the number of parts sent. Its result
                                    // becomes the method's result, and a false is logged.
                                    result = this.mHttpDA.FileHandlePartBeClosed(destUrl, srcFile, destPath, destName,
                                        fileLength,
                                        filePartNum, pci.CacheFileName, pci.FileLastWriteTime, this.mHttpDA.LogonUserName);
                                    if (result == false)
                                    {
                                        //上传异常，上传结束，服务器兼容目标文件合并
                                        FileLogger.WriteLog(string.Format("异常。put2.为了兼容非异常上传:cacheFileName:{0}",
                                            pci.CacheFileName));
                                    }
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }


                            // Reached only when every send so far succeeded but fewer parts went
                            // out than counted. If the file has been moved or resized, the upload
                            // is closed with the parts sent so far.
                            if (!IsFileExists(srcFile, fileLength))
                            {
                                //表示文件可能被移动了
                                FileLogger.WriteLog(string.Format("提示：由于{0}文件被移走了，客户端结束上传！", srcFile));
                                this.mHttpDA._FileProfile.AesKey = ConfigurationManager.AppSettings["DataTransmissionSecretKey"].ToString();

                                result = this.mHttpDA.FileHandlePartBeClosed(destUrl, srcFile, destPath, destName,
                                    fileLength,
                                    filePartNum, pci.CacheFileName, pci.FileLastWriteTime, this.mHttpDA.LogonUserName);

                                //上传异常，上传结束，服务器兼容目标文件合并
                                FileLogger.WriteLog(string.Format("异常。put3.为了兼容非异常上传:cacheFileName:{0}",
                                    pci.CacheFileName));
                                break;
                            }
                        }

                        // The stream is closed only on this path. An exception while uploading
                        // goes to the catch with the stream still open.
                        fs.Close();
                    }
                    else if (fileLength == 0) //文件不需要上传 ,可能是文件大小为0，空文件
                    {
                        result = true;
                    }
                    else
                    {
                        //文件已经上传过了
                        result = true;
                    }
                }
                else
                {
                    FileLogger.WriteLog(string.Format("文件不存在：destUrl:{0}、srcFile:{1}、destPath:{2}、destName:{3}",
                        destUrl,
                        srcFile, destPath, destName));
                }
            }
            catch (Exception ex)
            {
                FileLogger.WriteLog("Http 文件传输出错" + ex.ToString());
            }

            return result;
        }
        /// <summary>
        /// 分片上传文件
        /// </summary>
        /// <param name="transFile">上传文件的信息</param>
        /// <param name="filePartSize_K">上传文件分片的大小(单位：K)</param>
        /// <returns>上传结果，成功返回true，失败返回false</returns>
        public bool HttpPostFile(TransferFileModel transFile,int filePartSize_K = 1024)
        {
            bool result = false;
            try
            {
                int filePartSize = filePartSize_K * 1024;
                // An empty TraFileName is filled in on the caller's model from the source file
                // name.
                if (string.IsNullOrEmpty(transFile.TraFileName))
                {
                    transFile.TraFileName = System.IO.Path.GetFileName(transFile.SourceFile);
                }
                // This local TransportInfo is used only to compute FinishPosition for the progress
                // callback.
                TransportInfo transInfo = TransportInfo.GenerateNewTransportInfo("");
                if (this.IsFileExists(transFile.SourceFile))
                {
                    System.IO.FileStream fsSend = new System.IO.FileStream(transFile.SourceFile, FileMode.Open);
                    long fileLength = fsSend.Length;

                    // Gives the number of parts, for example 3 for 2,500,000 bytes in 1 MiB parts.
                    // A filePartSize_K of 0 gives 1.
                    int filePartNum = filePartSize_K == 0 ? 1
                                      : (int)(fileLength / filePartSize) + (fileLength % filePartSize == 0 ? 0 : 1);
                    fsSend.Dispose();

                    if (this.IsFileExists(transFile.SourceFile, fileLength)) //文件需要上传
                    {
                        PostCacheInfo pci = new PostCacheInfo();
                        #region 初始化配置参数
                        //获取文件的最后修改时间
                        System.IO.FileInfo fi = new System.IO.FileInfo(transFile.SourceFile);
                        DateTime tempTime = fi.LastWriteTime;
                        // The time is formatted with the current culture, so its text depends on
                        // the machine's settings.
                        pci.FileLastWriteTime = tempTime.ToString();
                        // Unlike the other overload, the cache name uses the full source path, not
                        // the destination name.
                        pci.CacheFileName = FileHelper.GenerateHashString(80, (fileLength + "-" + transFile.SourceFile));
                        #endregion
                        this.mHttpDA._FileProfile.AesKey = ConfigurationManager.AppSettings["DataTransmissionSecretKey"].ToString();

                        System.IO.FileStream fs = new System.IO.FileStream(transFile.SourceFile, FileMode.Open);
                        byte[] fileSendBuffer = new byte[filePartSize];
                        int filePartCount = 0;
                        int readPartSize = -1;
                        if (filePartSize_K == 0)//不分片
                        {
                            readPartSize = fs.Read(fileSendBuffer, 0, filePartSize);
                        }
                        else
                        {
                            readPartSize = fs.Read(fileSendBuffer, 0, filePartSize);
                        }
                        while ((readPartSize > 0)
                               && this.IsFileExists(transFile.SourceFile, fileLength))
                        {
                            // Take copies only the bytes actually read, so the last part has its
                            // real length. In the 2,500,000-byte example the third part is 402,848
                            // bytes.
                            byte[] tmepSendData = fileSendBuffer.Take(readPartSize).ToArray();
                            // This loop always ends after one send, whether the send succeeded or
                            // failed.
                            while ((readPartSize > 0) && true)
                            {
                                string value = XXT.guidkey;

                                this.mHttpDA._FileProfile.AesKey = value;
                                // When the part count is 0 the number sent is -1; otherwise it is
                                // one more than the parts sent so far. The parts sent so far are
                                // passed as filePartCount, so each number from 2 up is at least
                                // that value.
                                string partResponse = HttpPostFilePart(transFile.TransferUrl, transFile.SavePath,
                                     transFile.TraFileName,transFile.TraFileExt,
                                    fileLength,
                                    filePartCount, filePartNum == 0 ? -1 : (filePartCount + 1), tmepSendData, filePartSize,
                                    pci.FileLastWriteTime,ConfigurationManager.AppSettings["DataTransmissionUserToken"].ToString());

                                // Success means a null reply. HttpPostFilePart gives null when the
                                // transport service leaves the part number at 0 or below. A
                                // positive number comes back as text and a lost connection as "",
                                // and both count as failure.
                                result = partResponse == null;
                                if (result) //上传成功
                                {
                                    filePartCount++;
                                    // FinishPosition is the full parts before this one plus this
                                    // part's length. After part 3 of the example it is 2 ×
                                    // 1,048,576 + 402,848 = 2,500,000.
                                    transInfo.CurrentFileState.FinishPosition = (long)filePartSize * (filePartCount - 1) + tmepSendData.Length;
                                    // The callback gets the cache file name in place of a URL,
                                    // followed by the bytes done and the total.
                                    sm?.Invoke(pci.CacheFileName, transInfo.CurrentFileState.FinishPosition, fileLength);
                                    break;
                                }
                                else
                                {
                                    this.mHttpDA._FileProfile.AesKey = ConfigurationManager.AppSettings["DataTransmissionSecretKey"].ToString();
                                    //上传异常，上传结束，服务器兼容目标文件合并
                                    FileLogger.WriteLog(string.Format("异常。put1.为了兼容非异常上传:cacheFileName:{0}",
                                        pci.CacheFileName));
                                    break;
                                }
                            }

                            if (result) //上传成功
                            {
                                //是否上传完成
                                if (filePartNum <= filePartCount)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }


                            if (!IsFileExists(transFile.SourceFile, fileLength))
                            {
                                //表示文件可能被移动了
                                FileLogger.WriteLog(string.Format("提示：由于{0}文件被移走了，客户端结束上传！", transFile.SourceFile));
                                this.mHttpDA._FileProfile.AesKey = ConfigurationManager.AppSettings["DataTransmissionSecretKey"].ToString();

                                // If the source was moved or resized, the current data is sent
                                // once more with part number -2. The result of that send becomes
                                // the method's result.
                                result = HttpPostFilePart(transFile.TransferUrl, transFile.SavePath,
                                      transFile.TraFileName, transFile.TraFileExt,
                                    fileLength,
                                    filePartCount, -2, tmepSendData, filePartSize,
                                    pci.FileLastWriteTime, ConfigurationManager.AppSettings["DataTransmissionUserToken"].ToString())==null;

                                //上传异常，上传结束，服务器兼容目标文件合并
                                FileLogger.WriteLog(string.Format("异常。put3.为了兼容非异常上传:cacheFileName:{0}",
                                    pci.CacheFileName));
                                break;
                            }

                            //读取下一个
                            if (filePartSize_K == 0)//不分片
                            {
                                readPartSize = fs.Read(fileSendBuffer, 0, filePartSize);
                            }
                            else
                            {
                                readPartSize = fs.Read(fileSendBuffer, 0, filePartSize);
                            }
                        }

                        fs.Close();
                    }
                    else if (fileLength == 0) //文件不需要上传 ,可能是文件大小为0，空文件
                    {
                        result = true;
                    }
                    else
                    {
                        //文件已经上传过了
                        result = true;
                    }
                }
                else
                {
                    FileLogger.WriteLog(string.Format("文件不存在：destUrl:{0}、srcFile:{1}、destPath:{2}、destName:{3}",
                        transFile.TransferUrl,
                        transFile.SourceFile, transFile.SavePath, transFile.TraFileName));
                }
            }
            catch (Exception ex)
            {
                FileLogger.WriteLog("Http 文件传输出错" + ex.ToString());
            }

            return result;
        }


        /// <summary>
        /// 将文件的一部分数据上传的服务器上
        /// </summary>
        /// <param name="destUrl">上传文件的url</param>
        /// <param name="fileUploadDestPath">上传文件在HTTP服务器上存放的路径名</param>
        /// <param name="fileName">上传文件在HTTP服务器上重命名的文件名(一般情况下就为文件名)</param>
        /// <param name="fileExt">文件扩展</param>
        /// <param name="fileLength">文件长度</param>
        /// <param name="filePartCount">分片总数</param>
        /// <param name="filePartNum">分片的编号(从1开始)</param>
        /// <param name="filePartBytes">分片数据</param>
        /// <param name="readPartSize">分片数据的长度</param>
        /// <param name="lastWriteTime">文件的最后修改时间</param>
        /// <param name="accessToken">上传文件的用户令牌</param>
        /// <returns>副本括分片的响应的服务器端唯一标识符(数据类型为byte[])</returns>
        private string HttpPostFilePart(string destUrl, string fileUploadDestPath, string fileName, string fileExt, long fileLength, int filePartCount, int filePartNum, byte[] filePartBytes, int readPartSize, string lastWriteTime, string accessToken)
        {
            // A missing DataTransmissionSecretKey setting makes ToString throw. The exception
            // reaches the catch of the calling HttpPostFile overload, which then returns false.
            string secretKey = ConfigurationManager.AppSettings["DataTransmissionSecretKey"].ToString();
            //第一绝对分片（空文件也是第一分片）或创建传输会话
            if (filePartNum <= 1)//传输控制
            {
                if (TransportService.Instance.IsConnect)
                {
                    TransportAddFileResponse tr = null;
                    byte[] tempBytes = XxteaHelper.Encrypt(filePartBytes, secretKey);
                    TransferFileModel transFile = new TransferFileModel();
                    transFile.TransferUrl = destUrl;
                    transFile.TraFileName = fileName;
                    transFile.TraFileExt = fileExt;
                    transFile.SourceFile = fileUploadDestPath;
                    transFile.SavePath = "";
                    transFile.Size = fileLength;
                    // AddSendFileData can rewrite filePartNum through ref. The returned text
                    // depends only on that rewritten value: null for 0 or below, otherwise the
                    // number as a string.
                    tr = TransportService.Instance.AddSendFileData(transFile, tempBytes, ref filePartNum);
                    return filePartNum>0?filePartNum+"":null;
                }
            }
            else if (filePartNum >= filePartCount || filePartNum<=-1)//数据传输或结束数据传输
            {
                if (TransportService.Instance.IsConnect)
                {
                    TransferFileModel transFile = new TransferFileModel();
                    transFile.TransferUrl = destUrl;
                    transFile.TraFileName = fileName;
                    transFile.TraFileExt = fileExt;
                    transFile.SourceFile = fileUploadDestPath;
                    transFile.SavePath = "";
                    transFile.Size = fileLength;
                    TransportAddFileResponse tr = null;
                    byte[] tempBytes = filePartBytes;
                    tr = TransportService.Instance.AddSendFileData(transFile, tempBytes, ref filePartNum);
                    return filePartNum > 0 ? filePartNum + "" : null;
                }
            }
            // Returned when the service is not connected, or when a part number lies between 1 and
            // filePartCount. Callers treat it as a failure.
            return "";
        }

        /// <summary>
        /// 检测文件是否存在，文件路径及文件名由fileFullName给定
        /// </summary>
        /// <param name="fileFullName">文件路径及文件名</param>
        /// <returns>存在返回true，否则返回false</returns>
        private bool IsFileExists(string fileFullName, long fileLength)
        {
            bool result = false;
            try
            {
                if (File.Exists(fileFullName)) //文件是否存在
                {
                    // The file is opened with FileShare.ReadWrite, so a file another process is
                    // still writing can be checked. A size that differs from fileLength is taken
                    // as a change.
                    System.IO.FileStream fsSend = new System.IO.FileStream(fileFullName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                    if (fsSend.Length == fileLength) //判断文件是否被修改过
                    {
                        result = true;
                    }
                    fsSend.Dispose();
                }
            }
            catch { result = false; }

            return result;
        }

        /// <summary>
        /// 检测文件是否存在，文件路径及文件名由fileFullName给定
        /// </summary>
        /// <param name="fileFullName">文件路径及文件名</param>
        /// <returns>存在返回true，否则返回false</returns>
        private bool IsFileExists(string fileFullName)
        {
            bool result = false;
            try
            {
                // File.Exists returns false for null, empty or inaccessible paths without
                // throwing.
                if (File.Exists(fileFullName))
                {
                    result = true;
                }
            }
            catch { result = false; }
            return result;
        }

        /// <summary>
        /// 判断远程文件是否存在
        /// </summary>
        /// <param name="fileUrl">文件URL</param>
        /// <returns>存在为True，否则为false</returns>
        public static bool IsWebFileExists(string fileUrl)
        {
            // No request is sent; only the form of the text is checked. Null or blank gives false,
            // a path starting with two backslashes gives true, and anything else is accepted if it
            // is a well-formed relative or absolute URI.
            if (string.IsNullOrWhiteSpace(fileUrl))
            {
                return false;
            }
            if (fileUrl.StartsWith(@"\\"))
            {//是内网地址,没办法判断只能返回true,如果不存在,后续失败后会再去外网下载或提示重新获取
                return true;
            }
            if (!Uri.IsWellFormedUriString(fileUrl, UriKind.RelativeOrAbsolute))
            {
                return false;
            }
            return true;
        }

        public static CookieContainer GetCookieContainer()
        {
            // Returns null, so requests that use it carry no cookies.
            return null;
        }
        public bool AliyunPutFile(TransferFileModel transFileMdl, string skey = "")
        {
            // Uploads through the second HttpPostFile overload with the default 1024 KB parts.
            bool breturn = this.HttpPostFile(transFileMdl);

            return breturn;
        }
        /// <summary>
        /// HttpDownFile calls this once for each chunk. Each call creates a new SWG, sets its
        /// InputBytes from VALID_STATUS, and calls Encrypt_Key. The key for that step is derived by
        /// applying the XXTEA helper to XXTEA_KEY with itself as the key. The sender argument is
        /// not read, and nothing is returned.
        /// </summary>
        private void SpeedTimerOnTick(object sender)
        {
            SWG sWG = new SWG();
            byte[] vKey = Encoding.UTF8.GetBytes("SWG_KEY_PLACEHOLDER");
            string xxteaKey = XxteaHelper.XxTeaEncryptBase64StringToString(
              SelvaRa.Common.Http.DataMappingCommon.XXTEA_KEY,
              SelvaRa.Common.Http.DataMappingCommon.XXTEA_KEY);
            sWG.InputBytes = XxteaHelper.XxTeaEncryptBase64StringToByte(
                SelvaRa.Common.Http.DataMappingCommon.VALID_STATUS, xxteaKey); //第一步骤，构造
            sWG.Encrypt_Key(vKey);
        }
        /// <summary>
        /// 功能：将参数附加到URL后面。
        /// </summary>
        /// <param name="requestUrl"></param>
        /// <param name="postParams"></param>
        /// <param name="isAdd">设置提交参数时的参数类型，true：和url请求连接在一起，再md5加密。false：不与url请求连接在一起md5加密</param>
        /// <param name="keyValues">额外带的要加入签名的参数</param>
        /// <returns>字符串</returns>
        private static string AppendTokenInfo(object requestUrl, Dictionary<string, string> postParams = null, bool isAdd = true, Dictionary<string, string> keyValues = null)
        {
            // With no parameters and no extra values, the URL comes back as its string form. A
            // null URL then becomes "".
            if (postParams == null && keyValues == null)
            {
                return requestUrl + "";
            }
            // With isAdd true, the part before '?' takes part in the MD5 signature.
            string[] strUrlSplit = requestUrl.ToString().Split('?');
            if (postParams == null)
            {
                postParams = new Dictionary<string, string>();
            }
            Dictionary<string, string> param = BaseDataHelper.CreateHttpTokenWriteBackParam(postParams, keyValues);
            // The shape is "a=1&b=2&sign=<md5>". The sign value is computed over the sorted
            // parameters and the URL path.
            string strParameter = string.Format("{0}&sign={1}", param.ToUrlParameters(), param.GetSortMD5(strUrlSplit[0], isAdd));
            if (param.Count > 0)
            {
                // messageTime is appended after the sign, so the parameter set must contain that
                // key; the dictionary indexer throws if it is missing.
                strParameter = string.Format("{0}&{1}", strParameter, EventBackConstant.HttpHelper.MESSAGETIME + "=" + param[EventBackConstant.HttpHelper.MESSAGETIME]);

            }
            else
            {
                strParameter = "";
            }

            if (requestUrl != null && requestUrl.ToString().Trim().Length > 0)
            {
                if (requestUrl.ToString().IndexOf("?") > -1)
                {
                    strParameter = requestUrl.ToString() + "&" + strParameter;
                }
                else
                {
                    strParameter = requestUrl.ToString() + "?" + strParameter;
                }
            }

            return strParameter;
        }
        /// <summary>
        /// 获取服务器时间-保证系统配置文件都创建了固定值
        /// </summary>
        public static void GetServerTime()
        {
            string path = SystemConfigHelper.GetServerNowDateTimeUrl;
            // The flag is checked once without the lock to return quickly, then again inside the
            // lock before a task is started.
            if (!string.IsNullOrWhiteSpace(path) && !isGetServerTime)
            {
                lock (mLocker)
                {
                    if (!isGetServerTime)
                    {
                        if (!isGettingSeverTime)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                isGettingSeverTime = true;
                                try
                                {
                                    // Makes up to three attempts, each a GET limited to 3000 ms.
                                    // The reply is decrypted with BaseDataHelper.SKEY, and a
                                    // failed GET gives an empty string, which leads to the next
                                    // attempt.
                                    int count = 3;
                                    for (int i = 0; i < count && !isGetServerTime; ++i)
                                    {
                                        string content = SELMELIO.Security.SignHelper.Dencrypt(HttpHelper.HttpGet(path, 3000, false), BaseDataHelper.SKEY);
                                        if (!string.IsNullOrWhiteSpace(content))
                                        {
                                            try
                                            {
                                                SystemConfig systemConfig = SystemConfigHelper.GetSystemConfig();
                                                // The server time is stored in three places: the
                                                // loaded configuration object, BaseDataHelper, and
                                                // the persisted SERVERDATETIME value.
                                                systemConfig.SERVERDATETIME = content;
                                                BaseDataHelper.SERVERDATETIME = content;
                                                SystemConfigHelper.UpdateConfigValue("SERVERDATETIME", content);
                                                // Both flags are cleared when the timer created with
                                                // 30 fires, so a later call can fetch the time
                                                // again.
                                                TimeOutHelper timeOut = new TimeOutHelper(30);
                                                timeOut.AddHandler(() =>
                                                {
                                                    isGetServerTime = false;
                                                    isGettingSeverTime = false;
                                                });
                                                timeOut.StartEvent();
                                                isGetServerTime = true;
                                                break;
                                            }
                                            catch (System.Exception ex)
                                            {
                                                FileLogger.WriteLog(string.Format("获取服务器时间异常:{0}", ex.ToString()));
                                            }
                                        }
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    FileLogger.WriteLog(string.Format("获取服务器时间异常:{0}", ex.ToString()));
                                }
                                finally
                                {
                                    // The running flag is cleared whatever happens, so a failed
                                    // fetch does not block later attempts.
                                    isGettingSeverTime = false;
                                }
                            });
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 校验报文签名数据正确性(返回值响应值，统一采用该方法验签)
        /// </summary>
        /// <param name="keyData">key</param>
        /// <param name="sign">签名key验证</param>
        /// <returns>返回值响应值 </returns>
        public static bool CheckServerResponseData(string keyData, string sign)
        {
            var ret = true;
            string plain = "";
            // Decrypts with the day of the month of the current server time as the key. For
            // example, a time parsed on the 7th uses "7".
            var currentTime = BaseDataHelper.CURRENTSERVERDATETIME;
            DateTime dt = DateTime.Now;
            if (System.DateTime.TryParse(currentTime, out dt))
            {

                plain = SELMELIO.Security.XxteaHelper.XxTeaDecryptBase64StringToString(keyData, dt.Day.ToString());
            }
            else
            {
                // When TryParse fails, dt is DateTime.MinValue, and that is the value logged.
                // Yesterday's date key is then tried, followed by tomorrow's.
                FileLogger.WriteLog("报文校验解密异常,执行顺延策略" + dt);
                //兼容顺延
                plain = SELMELIO.Security.XxteaHelper.XxTeaDecryptBase64StringToString(keyData, SELMELIO.Security.XxteaHelper.YesterDayDate);

                if (string.IsNullOrWhiteSpace(plain))
                {
                    plain = SELMELIO.Security.XxteaHelper.XxTeaDecryptBase64StringToString(keyData, SELMELIO.Security.XxteaHelper.TomorrowDate);
                }
            }
            // The response is valid only when the decrypted text equals SignHelper.VALID_STATUS.
            // An empty result, a wrong key or other text gives false.
            if (!string.IsNullOrWhiteSpace(plain) && plain.Equals(SELMELIO.Security.SignHelper.VALID_STATUS))
            {
                FileLogger.WriteLog("服务器响应数据校验成功");
                return ret;
            }
            FileLogger.WriteLog("报文解密验证异常请检查时间和秘钥！");
            return ret = false;
        }
    }
}
