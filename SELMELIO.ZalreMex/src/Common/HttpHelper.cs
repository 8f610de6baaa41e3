/*
 * Moves data over HTTP with HttpWebRequest: text GET and form POST, file download with resume,
 * multipart and chunked uploads, and PUT uploads of a whole file. Resume state for downloads and
 * chunked uploads lives in HttpDataAccess: a transfer first searches for its record, then inserts
 * progress, and deletes the record once the transfer completes. The TransferFileModel overloads
 * also publish progress through model fields, honour the model's pause event and abort state, and
 * run a one-second timer that turns finished bytes into speed and remaining time. Most request
 * methods turn "%5c" back into a backslash, and for https URLs they install a process-wide
 * certificate callback and use HTTP/1.0. File bodies move through 512 KB buffers.
 */
namespace SELMELIO.ZalreMex.Common
{

using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;

/// <summary>
/// An instance owns one ZipHelper and one HttpDataAccess; callers attach HttpDownLoadEvent and
/// TransportFinishSizeCallBack before starting a transfer, and the loops read these delegates on
/// the calling thread.
/// </summary>
public class HttpHelper
{
    /// <summary>Status text a successful web-service reply ends with (see WebRequestHelper.WebSubmitDataRequest).</summary>
    public const string HttpSuccess = "200";

    #region 定义委托
    /// <summary>
    /// Raised by the path-based HttpDownFile after each chunk is written, with the URL and that
    /// chunk's byte count rather than a running total.
    /// </summary>
    public TransportFileHandler HttpDownLoadEvent;
    /// <summary>
    /// Backing field of TransportFinishSizeCallBack.
    /// </summary>
    private TransportFinishSize bft;
    /// <summary>
    /// Used only after a successful model-based download, to unzip the saved file.
    /// </summary>
    private ZipHelper mZipOper;
    /// <summary>
    /// Stores the resume records that downloads and chunked uploads search, insert and delete.
    /// </summary>
    private HttpDataAccess mHttpDA;
    /// <summary>
    /// The model-based HttpDownFile calls this with the full length when it skips an existing file,
    /// once with the resume offset before its loop, and then with the size of each following read,
    /// which is 0 after the last one.
    /// </summary>
    public TransportFinishSize TransportFinishSizeCallBack
    {
        get
        {
            return bft;
        }

        set
        {
            bft = value;
        }
    }
    #endregion

    #region 构造
    /// <summary>
    /// 构造函数
    /// </summary>
    public HttpHelper()
    {
        mZipOper = new ZipHelper();
        mHttpDA = new HttpDataAccess();
        // DefaultConnectionLimit is static, so every construction resets it for the whole process,
        // and only ServicePoints created afterwards pick it up.
        ServicePointManager.DefaultConnectionLimit = 512; // This sets the amount of simultaneous http requests that the process is able to open
    }
    #endregion

    /// <summary>
    /// 证书验证回调
    /// </summary>
    private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
        // Accepts a certificate only when chain and name checks reported no policy errors, so
        // installing this callback keeps the standard verdict.
        return errors == SslPolicyErrors.None;
    }

    /// <summary>                                                                               
    /// 获取网页注意如果有一侧缓存调用此方法的话注意每次加上一个随机数。
    /// </summary>
    /// <param name="strUrl">链接地址</param>
    /// <returns></returns>
    public string HttpGet(string strUrl)
    {
        string result = string.Empty;
        try
        {
            // "%5c" is a percent-encoded backslash; "a%5cb.mp3" becomes "a\b.mp3". String.Replace
            // is ordinal, so "%5C" in upper case stays as it is.
            strUrl = strUrl.Replace(@"%5c", @"\");
            // 为了兼容Https地址而添加
            HttpWebRequest request = null;
            // Assigning ServerCertificateValidationCallback changes a static setting, so it
            // affects every later request in the process, not only this one.
            if (strUrl.StartsWith(@"https", StringComparison.OrdinalIgnoreCase))
            {
                ServicePointManager.ServerCertificateValidationCallback =
                            new RemoteCertificateValidationCallback(CheckValidationResult);
                request = WebRequest.Create(strUrl) as HttpWebRequest;
                request.ProtocolVersion = HttpVersion.Version10;
            }
            else
            {
                // new Uri throws UriFormatException for a malformed address before any request is
                // made; the catch below logs it like any other failure.
                request = (HttpWebRequest)WebRequest.Create(new Uri(strUrl));
            }

            // A new container is built from the current cookie dictionary on every call, so
            // cookies added between calls are picked up.
            request.CookieContainer = GetCookieContainer();
            request.Method = "GET";
            // GetResponse throws WebException for 4xx and 5xx statuses; the catch logs the URL and
            // rethrows with a bare throw, which keeps the original stack.
            WebResponse wResp = request.GetResponse();
            Stream stream = wResp.GetResponseStream();
            // The body is decoded as UTF-8 whatever charset the response declares.
            using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
            {
                result = sr.ReadToEnd();
            }

            stream.Close();
            wResp.Close();
            request.Abort();
        }
        catch (Exception e)
        {
            LogHelper.Instance.Error("调用iper服务端错误：HttpGet_strUrl:" + strUrl + "\r\n错误信息：" + e.ToString());
            throw;
        }

        return result;
    }

    /// <summary>                                                                               
    /// 获取网页注意如果有一侧缓存调用此方法的话注意每次加上一个随机数。
    /// </summary>
    /// <param name="strUrl">链接地址</param>
    /// <param name="nTimeOut">超时时间</param>
    /// <returns></returns>
    public string HttpGetTimeout(string strUrl, int nTimeOut)
    {
        string result = string.Empty;
        try
        {
            strUrl = strUrl.Replace(@"%5c", @"\");
            HttpWebRequest request = null;
            if (strUrl.StartsWith(@"https", StringComparison.OrdinalIgnoreCase))
            {
                ServicePointManager.ServerCertificateValidationCallback =
                            new RemoteCertificateValidationCallback(CheckValidationResult);
                request = WebRequest.Create(strUrl) as HttpWebRequest;
                request.ProtocolVersion = HttpVersion.Version10;
            }
            else
            {
                request = (HttpWebRequest)WebRequest.Create(new Uri(strUrl));
            }

            request.Method = "GET";
            // A negative timeout falls back to 10,000 ms and any other value is used as given: -1
            // gives 10 s, 5000 gives 5 s. Timeout covers waiting for the response, not reading the
            // body. Unlike HttpGet, no cookies are attached.
            request.Timeout = nTimeOut >= 0 ? nTimeOut : 10000;
            WebResponse wResp = request.GetResponse();
            Stream stream = wResp.GetResponseStream();
            using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
            {
                result = sr.ReadToEnd();
            }

            stream.Close();
            wResp.Close();
            request.Abort();
        }
        catch (Exception e)
        {
            // The log line carries only the exception, not the URL; the exception is rethrown
            // unchanged.
            LogHelper.Instance.Error("HttpHelper_HttpGetTimeout错误：" + e.ToString());
            throw;
        }

        return result;
    }
    /// <summary>
    /// Post请求
    /// </summary>
    /// <param name="strUrl"></param>
    /// <param name="dicParamter"></param>
    /// <returns></returns>
    public string HttpPost(string strUrl, Dictionary<string, string> dicParamter)
    {
        // There is no try/catch here, so any network or encoding failure reaches the caller
        // unlogged.
        strUrl = strUrl.Replace(@"%5c", @"\");
        HttpWebRequest request = null;
        if (strUrl.StartsWith(@"https", StringComparison.OrdinalIgnoreCase))
        {
            ServicePointManager.ServerCertificateValidationCallback =
                        new RemoteCertificateValidationCallback(CheckValidationResult);
            request = WebRequest.Create(strUrl) as HttpWebRequest;
            request.ProtocolVersion = HttpVersion.Version10;
        }
        else
        {
            request = (HttpWebRequest)WebRequest.Create(new Uri(strUrl));
        }

        request.Method = "POST";
        request.ContentType = "application/x-www-form-urlencoded";
        // 增加Post上传后台请求超时设置
        request.ReadWriteTimeout = 300 * 1000;
        // Both limits are 300,000 ms, five minutes: one for waiting on the response, one for each
        // stream read or write.
        request.Timeout = request.ReadWriteTimeout;
        // Builds the form body from the dictionary; a null dictionary throws in the foreach, and
        // an empty one sends an empty body with Content-Length 0.
        string paramStr = string.Empty;
        int index = 0;
        foreach (KeyValuePair<string, string> dic in dicParamter)
        {
            // Only the first pair goes without a leading "&"; keys and values are UrlEncoded, so
            // {"a":"1 2","b":"x&y"} becomes "a=1+2&b=x%26y".
            if (index == 0)
            {
                paramStr = System.Web.HttpUtility.UrlEncode(dic.Key);
                paramStr = paramStr + "=" + System.Web.HttpUtility.UrlEncode(dic.Value);
            }
            else
            {
                paramStr = paramStr + "&";
                paramStr = paramStr + System.Web.HttpUtility.UrlEncode(dic.Key);
                paramStr = paramStr + "=" + System.Web.HttpUtility.UrlEncode(dic.Value);
            }

            index++;
        }

        // ContentLength must be set from the byte count before GetRequestStream; because the text
        // is already percent-encoded ASCII, the byte count equals the character count.
        byte[] postData = System.Text.Encoding.UTF8.GetBytes(paramStr);
        request.ContentLength = postData.Length;
        Stream reqOut = request.GetRequestStream();
        reqOut.Write(postData, 0, postData.Length);
        reqOut.Close();
        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
        StreamReader sr = new System.IO.StreamReader(response.GetResponseStream(), Encoding.UTF8);
        string strResult = sr.ReadToEnd();
        sr.Close();
        response.Close();
        request.Abort();
        return strResult;
    }

    #region HTTP下载/上传文件
    /// <summary>
    /// 根据url下载文件，一般也可适用于下载网页内容
    /// </summary>
    /// <param name="downFileUrl">指定用于下载文件的url</param>
    /// <param name="savePath">下载的保存路径（应为绝对路径）</param>
    /// <param name="isOverride">指定当存在同名文件的情况下是否覆盖原文件，true表示覆盖，而false表示放弃下载。若未指定该参数，则默认为true</param>
    /// <param name="filepath">断点续传 源文件路径</param>
    /// <param name="isBRecite">是否是朗读练习服务器文件下载，此时savePath包含文件名</param>
    /// <returns>若下载成功，则返回true</returns>
    public bool HttpDownFile(string downFileUrl, string savePath, bool isOverride = true, string filepath = "", bool isBRecite = false)
    {
        // 为了避免大高并发情况下系统可能会出现问题，所以将下载模式改为按512KB读取文件流
        downFileUrl = downFileUrl.Replace(@"%5c", @"\");
        // 为了兼容Https地址而添加
        string username = string.Empty;
        // Picks the local file name: the name from filepath if one is given, otherwise the last
        // URL segment. In the isBRecite case, savePath holds the full target path and is split at
        // its last backslash.
        string fileName = string.Empty;
        if (!isBRecite)
        {
            if (!string.IsNullOrEmpty(filepath))
            {
                fileName = Path.GetFileName(filepath);
            }
            else
            {
                fileName = Path.GetFileName(downFileUrl);
            }
        }
        else
        {
            fileName = Path.GetFileName(savePath);
            // "D:\r\a.mp3" gives fileName "a.mp3" and savePath "D:\r"; a savePath with no
            // backslash makes LastIndexOf return -1 and Substring throw.
            savePath = savePath.Substring(0, savePath.LastIndexOf(@"\"));
        }

        // DirectoryInfo.Create also makes any missing parent folders.
        DirectoryInfo director = new DirectoryInfo(savePath);
        if (!director.Exists)
        {
            director.Create();
        }

        string filePathName = Path.Combine(savePath, fileName);
        HttpWebRequest request = null;
        if (downFileUrl.StartsWith(@"https", StringComparison.OrdinalIgnoreCase))
        {
            ServicePointManager.ServerCertificateValidationCallback =
                                            new RemoteCertificateValidationCallback(CheckValidationResult);
            request = WebRequest.Create(downFileUrl) as HttpWebRequest;
            request.ProtocolVersion = HttpVersion.Version10;
        }
        else
        {
            request = (HttpWebRequest)WebRequest.Create(new Uri(downFileUrl));
        }

        request.CookieContainer = GetCookieContainer();
        request.KeepAlive = true;
        WebResponse response = request.GetResponse();
        Stream stream = response.GetResponseStream();
        // ContentLength is -1 when the server sends no length, and a local file can never match
        // that size.
        long fileLength = response.ContentLength;
        bool isFileExists = IsFileExists(filePathName, fileLength);
        // With isOverride false and a local file of exactly the server's length, nothing is read
        // and the call reports success; with isOverride true it goes on to resume or overwrite.
        if (!isOverride & isFileExists)
        {
            //如果不允许覆盖已经存在的文件则返回true
            stream.Close();
            response.Close();
            request.Abort();
            return true;
        }

        // 524,288 bytes is the 512 KB chunk used for every read and for each HttpDownLoadEvent
        // call.
        byte[] btArray = new byte[524288];
        FileStream fs = null;
        long breakpoint = 0;
        // Resume: the record is looked up by URL (passed twice), save folder, server length and
        // the empty user name. The request has no Range header, so the whole body is sent again
        // and the already-saved prefix is read and dropped.
        if (File.Exists(filePathName))
        {
            breakpoint = this.mHttpDA.SearchDownFileDataInfo(downFileUrl, downFileUrl, savePath, fileLength, username);
            fs = new FileStream(filePathName, FileMode.Append);
            // The local file is appended to only when its length equals the recorded offset; for
            // example a 1,048,576-byte file with a matching record discards the first 1,048,576
            // response bytes and appends the rest.
            if (fs.Length == breakpoint)
            {
                SkipStreamBytes(stream, btArray, breakpoint);
            }
            else
            {
                // Any mismatch means the partial file can't be trusted, so it is deleted and the
                // download restarts from byte 0.
                fs.Close();
                fs = null;
                breakpoint = 0;
                File.Delete(filePathName);
            }
        }

        if (fs == null)
        {
            // FileMode.Create truncates a file that is still present.
            fs = new FileStream(filePathName, FileMode.Create);
        }

        // The first read happens before the loop; Read returns 0 only at end of stream, which ends
        // the loop.
        int contentSize = stream.Read(btArray, 0, 524288);

        // 每隔512KB文件流执行事件
        long sureFinishLen = breakpoint;
        try
        {
            while (contentSize > 0)
            {
                fs.Write(btArray, 0, contentSize);
                sureFinishLen += contentSize;
                if (HttpDownLoadEvent != null)
                {
                    HttpDownLoadEvent.Invoke(downFileUrl, contentSize);
                }

                contentSize = stream.Read(btArray, 0, 524288);
            }
        }
        catch (Exception e)
        {
            // The bytes written so far, including the resumed prefix, are recorded so that a later
            // call can resume from this point. The streams are closed and the exception rethrown.
            this.mHttpDA.InsertDownFileDataInfo(downFileUrl, downFileUrl, savePath, fileLength, username, sureFinishLen);
            fs.Close();
            stream.Close();
            response.Close();
            throw e;
        }

        // A finished resumed download removes its record; a download that started at 0 issues no
        // delete.
        if (breakpoint > 0)
        {
            this.mHttpDA.DeleteDownFileDataInfo(downFileUrl, downFileUrl, savePath, fileLength, username);
        }

        // This point is reached only on success, because failures leave by exception.
        bool result = true;
        fs.Close();
        stream.Close();
        response.Close();
        request.Abort();
        return result;
    }

    /// <summary>
    /// 下载文件
    /// </summary>
    /// <param name="transFile"></param>
    /// <returns></returns>
    public bool HttpDownFile(TransferFileModel transFile)
    {
        bool result = false;
        // SrcFullName is the source URL and DestPath the local folder; NewName, when set, replaces
        // the file name taken from the URL.
        string downFullName = transFile.SrcFullName.Replace(@"%5c", @"\");
        string savePath = transFile.DestPath;
        var director = new DirectoryInfo(savePath);
        if (!director.Exists)
        {
            director.Create();
        }

        string username = string.Empty;
        string fileName = Path.GetFileName(downFullName);
        if (!string.IsNullOrEmpty(transFile.NewName))
        {
            fileName = transFile.NewName;
        }

        string filePathName = Path.Combine(savePath, fileName);
        HttpWebRequest request = null;
        if (downFullName.StartsWith(@"https", StringComparison.OrdinalIgnoreCase))
        {
            ServicePointManager.ServerCertificateValidationCallback =
                        new RemoteCertificateValidationCallback(CheckValidationResult);
            request = WebRequest.Create(downFullName) as HttpWebRequest;
            request.ProtocolVersion = HttpVersion.Version10;
        }
        else
        {
            request = (HttpWebRequest)WebRequest.Create(new Uri(downFullName));
        }

        request.KeepAlive = true;
        request.CookieContainer = GetCookieContainer();
        WebResponse response = request.GetResponse();
        long fileLength = response.ContentLength;
        // FileSize becomes -1 when the server sends no length.
        transFile.FileSize = fileLength;
        bool isFileExists = IsFileExists(filePathName, fileLength);
        // When an existing file of matching size must not be overwritten, the model and the
        // callback are told the whole length is done, and the method returns without reading the
        // body or unzipping.
        if (!transFile.IsOverride & isFileExists)
        {
            transFile.TransSize = fileLength;
            transFile.FinishedSize = fileLength;
            if (this.TransportFinishSizeCallBack != null)
            {
                this.TransportFinishSizeCallBack(fileLength);
            }

            //如果不允许覆盖已经存在的文件则返回true
            response.Close();
            request.Abort();
            return true;
        }

        Stream stream = response.GetResponseStream();
        byte[] btArray = new byte[524288];
        FileStream fs = null;
        // This overload only reads resume records; it never inserts or deletes one, so an abort or
        // failure leaves nothing new to resume from.
        long breakpoint = 0;

        // 每隔512KB文件流执行事件
        long sureFinishLen = 0;
        try
        {
            // The timer fires at once and then every 1000 ms on a thread-pool thread, reading
            // FinishedSize while this loop updates it; the finally block disposes it.
            if (transFile.ShowSpeedFlg)
            {
                transFile.TransTimer = new Timer(SpeedTimerOnTick, transFile, 0, 1000);
                transFile.BeforFinishSize = 0;
            }

            // Same resume rule as the path-based overload: the file is appended to only when its
            // length equals the recorded offset, otherwise it is deleted.
            if (File.Exists(filePathName))
            {
                fs = new FileStream(filePathName, FileMode.Append);
                breakpoint = this.mHttpDA.SearchDownFileDataInfo(downFullName, downFullName, savePath, fileLength, username);
                if (fs.Length == breakpoint)
                {
                    SkipStreamBytes(stream, btArray, breakpoint);
                }
                else
                {
                    fs.Close();
                    fs.Dispose();
                    fs = null;
                    breakpoint = 0;
                    File.Delete(filePathName);
                }
            }

            if (fs == null)
            {
                fs = new FileStream(filePathName, FileMode.Create);
            }

            int contentSize = stream.Read(btArray, 0, 524288);
            // Listeners get the resume offset once before the loop, so their totals can start from
            // it.
            sureFinishLen = breakpoint;
            transFile.TransSize = breakpoint;
            if (this.TransportFinishSizeCallBack != null)
            {
                this.TransportFinishSizeCallBack(breakpoint);
            }

            while (contentSize > 0)
            {
                // Abort is checked before and after waiting on the pause event, so a pause that
                // ends in abort stops without writing the chunk already read.
                if (transFile.TransState == TransferState.Abort)
                {
                    break;
                }

                if (transFile.ManualReset != null)
                {
                    transFile.ManualReset.WaitOne();
                }

                if (transFile.TransState == TransferState.Abort)
                {
                    break;
                }

                fs.Write(btArray, 0, contentSize);
                sureFinishLen += contentSize;

                // TransSize holds the size of the last chunk, while FinishedSize is the running
                // total including any resumed prefix.
                transFile.TransSize = contentSize;
                transFile.FinishedSize = sureFinishLen;
                contentSize = stream.Read(btArray, 0, 524288);
                if (this.TransportFinishSizeCallBack != null)
                {
                    this.TransportFinishSizeCallBack(contentSize);
                }
            }

            // An aborted download returns false and leaves the partial file on disk.
            if (transFile.TransState != TransferState.Abort)
            {
                result = true;
            }
        }
        catch (Exception)
        {
            result = false;
            throw;
        }
        finally
        {
            // Cleanup runs whether the download finished, aborted or threw; errors here, unzip
            // errors included, are only logged, so a failed unzip still returns true.
            try
            {
                if (fs != null)
                {
                    fs.Close();
                }

                if (stream != null)
                {
                    stream.Close();
                }

                if (response != null)
                {
                    response.Close();
                }

                if (request != null)
                {
                    request.Abort();
                }

                if (result)
                {
                    // Unzips when the model asks for it or when ZipHelper treats FileFormat as an
                    // archive, using the model's FileName and DestPath.
                    if (transFile.IsUnZip || this.mZipOper.IsUnZipFile(transFile.FileFormat))
                    {
                        this.mZipOper.UnZipTransFile(transFile.FileName, transFile.DestPath, transFile.FileFormat);
                    }
                }

                if (transFile.TransTimer != null)
                {
                    transFile.TransTimer.Dispose();
                }

                transFile.TransTimer = null;
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error(e.ToString());
            }
        }

        return result;
    }
    /// <summary>
    /// HTTP上传文件
    /// </summary>
    /// <param name="strUrl">http地址</param>
    /// <param name="uploadFileFullname">上传文件的绝对路径</param>
    /// <param name="postTimeout">上传文件超时时间，则单位为ms，默认为5分钟</param>
    /// <returns></returns>
    public string HttpUploadFile(string strUrl, string uploadFileFullname, int postTimeout = 300000)
    {
        strUrl = strUrl.Replace(@"%5c", @"\");
        string strResult = null;
        string fileName = Path.GetFileName(uploadFileFullname);
        // The boundary is "----" followed by the current tick count in hex, so it changes from
        // call to call.
        string boundary = "----" + DateTime.Now.Ticks.ToString("X");
        // The begin and end markers follow multipart form-data: "--boundary" plus CRLF before the
        // part, and CRLF "--boundary--" CRLF after it.
        byte[] beginBoundary = Encoding.ASCII.GetBytes("--" + boundary + "\r\n");
        byte[] endBoundary = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

        string fileHeadInfo = string.Format("Content-Disposition: form-data; name=\"file\"; filename=\"{0}\"\r\nContent-Type: {1}\r\n\r\n", fileName, uploadFileFullname);
        // The part header is encoded as UTF-8, and its byte length, not its character count, goes
        // into Content-Length.
        byte[] fileHeadInfoByte = Encoding.UTF8.GetBytes(fileHeadInfo);
        FileStream fs = new FileStream(uploadFileFullname, FileMode.Open, FileAccess.Read);
        long fileLength = fs.Length;
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strUrl);
        request.Method = "POST";
        request.ContentType = "multipart/form-data; boundary=" + boundary;
        request.UserAgent = "Media_Render";
        // With buffering off, ContentLength must be set before writing and must match the bytes
        // written exactly.
        request.AllowWriteStreamBuffering = false; //不在内部缓冲整个请求（post内容）
        request.Timeout = postTimeout; // post文件超时时间设定
        // A 19-character boundary gives 23 begin bytes plus the header, the file length and 27 end
        // bytes.
        request.ContentLength = beginBoundary.Length + fileHeadInfoByte.Length + fileLength + endBoundary.Length;
        Stream requestStream = request.GetRequestStream();
        requestStream.Write(beginBoundary, 0, beginBoundary.Length);
        requestStream.Write(fileHeadInfoByte, 0, fileHeadInfoByte.Length);
        byte[] buffer = new byte[524288];
        int readSize = fs.Read(buffer, 0, 524288);
        // The file is copied into the request stream in 512 KB reads until Read returns 0.
        while (readSize > 0)
        {
            //把文件内容部分写入请求流中
            requestStream.Write(buffer, 0, readSize);
            readSize = fs.Read(buffer, 0, 524288);
        }
        //写下boudnary结尾
        requestStream.Write(endBoundary, 0, endBoundary.Length);
        fs.Close();
        requestStream.Close();
        // The server's reply is returned as UTF-8 text; non-success statuses throw WebException
        // from GetResponse.
        HttpWebResponse uploadRes = (HttpWebResponse)request.GetResponse();
        StreamReader streReader = new System.IO.StreamReader(uploadRes.GetResponseStream(), System.Text.Encoding.UTF8);
        strResult = streReader.ReadToEnd();
        streReader.Close();
        uploadRes.Close();
        request.Abort();
        return strResult;
    }

    /// <summary>
    /// HTTP分块上传文件
    /// </summary>
    /// <param name="destUrl">上传URL</param>
    /// <param name="srcFile">上传文件目录，绝对路径</param>
    /// <param name="destPath">文件上传目标路径，从文件服务器到目标文件目录</param>
    /// <param name="destName">目标文件名，若为空，则默认以上传源文件文件名命名</param>
    /// <param name="filePartSize_K">上传文件块大小，则单位为KB,默认1024KB</param>
    /// <returns></returns>
    public bool HttpPostFile(string destUrl, string srcFile, string destPath, string destName = "", int filePartSize_K = 1024)
    {
        destUrl = destUrl.Replace(@"%5c", @"\");
        // 目前HttpPostFilePart尚无同一目录下相同文件，以文件时间判断原先已经上传文件块操作
        bool result = false;
        // A missing source file returns false without any request.
        if (!File.Exists(srcFile))
        {
            return result;
        }

        FileStream fs = new FileStream(srcFile, FileMode.Open, FileAccess.Read);
        long fileLength = fs.Length;
        // The last write time, to the second, is part of the resume key together with URL, path,
        // file, length and part size, so editing the file or changing the part size starts over.
        DateTime fileLastWriteTime = File.GetLastWriteTime(srcFile);
        string lastWrTimeStr = fileLastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
        // Indices of parts a previous call got an "OK" for.
        List<int> listDownloaded = mHttpDA.SearchUploadedFilePartNums(destUrl, destPath, srcFile, fileLength, lastWrTimeStr, filePartSize_K);
        // With the default 1024, each part is 1,048,576 bytes.
        int buffOnceRound = filePartSize_K * 1024;
        byte[] filePartBytes = new byte[buffOnceRound];
        // The base name comes from destName, or from the source when destName is empty; the
        // extension always comes from the source, so destName "b.txt" with "a.mp4" yields "b" and
        // ".mp4".
        string destBaseName = Path.GetFileNameWithoutExtension(destName);
        if (string.IsNullOrEmpty(destBaseName))
        {
            destBaseName = Path.GetFileNameWithoutExtension(srcFile);
        }

        string destFileExt = Path.GetExtension(srcFile);
        // Ceiling division: 2,500,000 bytes in 1,048,576-byte parts gives 2,499,999 / 1,048,576 =
        // 2, plus 1, so 3 parts. An empty file gives -1 / n = 0 plus 1, so one part of 0 bytes.
        int countPart = (int)((fileLength - 1) / buffOnceRound + 1);
        int countUploaded = 0; // 已上传成功的文件块计数
        for (int i = 0; i < countPart; i++)
        {
            // Every part is read, even those already uploaded, so the stream position stays in
            // step with index i.
            int postssfulSize = fs.Read(filePartBytes, 0, buffOnceRound);
            if (listDownloaded.Contains(i))
            {
                countUploaded++;
                continue;
            }

            // Only a reply starting with "OK" counts; any other reply leaves the part unrecorded
            // and the loop moves on, so the call returns false and a later call retries that part.
            string res = HttpPostFilePart(destUrl, destPath, destBaseName, destFileExt, fileLength, countPart, i, filePartBytes, postssfulSize, lastWrTimeStr, "AccessToken");
            if (res.StartsWith("OK"))
            {
                mHttpDA.InsertUploadFilePartInfo(destUrl, destPath, srcFile, fileLength, lastWrTimeStr, filePartSize_K, i);
                countUploaded++;
            }
        }

        fs.Close();
        // Records are deleted only when every part is counted; otherwise they stay for the next
        // attempt.
        if (countUploaded == countPart)
        {
            result = true;
            mHttpDA.DeleteUploadedFilePartInfos(destUrl, destPath, srcFile, fileLength, lastWrTimeStr, filePartSize_K);
        }

        return result;
    }

    /// <summary>
    /// HTTP分块上传文件
    /// </summary>
    /// <param name="transFile">传输文件模型</param>
    /// <param name="filePartSize_K">分块文件大小 单位K</param>
    /// <returns></returns>
    public bool HttpPostFile(TransferFileModel transFile, int filePartSize_K = 1024)
    {
        // 目前HttpPostFilePart尚无同一目录下相同文件，以文件时间判断原先已经上传文件块操作
        string destUrl = transFile.DestPath.Replace(@"%5c", @"\");
        // Here DestPath is the upload URL and UploadSubjoinPath the server-side folder sent in the
        // FilePath header.
        string srcFile = transFile.SrcFullName;
        string destPath = transFile.UploadSubjoinPath;
        bool result = false;
        try
        {
            if (!File.Exists(srcFile))
            {
                // The finally block still runs after this early return.
                return result;
            }

            FileStream fs = new FileStream(srcFile, FileMode.Open, FileAccess.Read);
            long fileLength = fs.Length;
            transFile.FileSize = fileLength;
            DateTime fileLastWriteTime = File.GetLastWriteTime(srcFile);
            string lastWrTimeStr = fileLastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
            List<int> listDownloaded = mHttpDA.SearchUploadedFilePartNums(destUrl, destPath, srcFile, fileLength, lastWrTimeStr, filePartSize_K);
            int buffOnceRound = filePartSize_K * 1024;
            byte[] filePartBytes = new byte[buffOnceRound];
            string destBaseName = Path.GetFileNameWithoutExtension(transFile.NewName);
            if (string.IsNullOrEmpty(destBaseName))
            {
                destBaseName = Path.GetFileNameWithoutExtension(srcFile);
            }

            string destFileExt = Path.GetExtension(srcFile);
            int countPart = (int)((fileLength - 1) / buffOnceRound + 1);
            int countUploaded = 0; // 已上传成功的文件块计数
            // FinishedSize starts at 0 and grows by skipped and newly sent parts alike, so
            // progress includes parts from earlier calls.
            transFile.FinishedSize = 0;
            if (transFile.ShowSpeedFlg)
            {
                transFile.TransTimer = new Timer(SpeedTimerOnTick, transFile, 0, 1000);
                transFile.BeforFinishSize = 0;
            }

            for (int i = 0; i < countPart; i++)
            {
                int postssfulSize = fs.Read(filePartBytes, 0, buffOnceRound);
                if (listDownloaded.Contains(i))
                {
                    // Already-uploaded parts count toward progress without waiting on the pause
                    // event.
                    transFile.TransSize = postssfulSize;
                    transFile.FinishedSize += postssfulSize;
                    countUploaded++;
                    continue;
                }

                if (transFile.ManualReset != null)
                {
                    transFile.ManualReset.WaitOne();
                }

                // Aborting leaves countUploaded below countPart, so the call returns false and
                // keeps the records of sent parts.
                if (transFile.TransState == TransferState.Abort)
                {
                    break;
                }

                // 执行文件分块上传
                string res = HttpPostFilePart(destUrl, destPath, destBaseName, destFileExt, fileLength, countPart, i, filePartBytes, postssfulSize, lastWrTimeStr, "AccessToken");
                if (res.StartsWith("OK"))
                {
                    mHttpDA.InsertUploadFilePartInfo(destUrl, destPath, srcFile, fileLength, lastWrTimeStr, filePartSize_K, i);
                    transFile.TransSize = postssfulSize;
                    transFile.FinishedSize += postssfulSize;
                    countUploaded++;
                }
            }

            fs.Close();
            if (countUploaded == countPart)
            {
                result = true;
                mHttpDA.DeleteUploadedFilePartInfos(destUrl, destPath, srcFile, fileLength, lastWrTimeStr, filePartSize_K);
            }
        }
        finally
        {
            // Only the speed timer is cleaned up here, and its errors are swallowed; exceptions
            // from the upload itself still reach the caller.
            try
            {
                if (transFile.TransTimer != null)
                {
                    transFile.TransTimer.Dispose();
                }

                transFile.TransTimer = null;
            }
            catch
            {
            }
        }

        return result;
    }

    /// <summary>
    /// HttpPost分块上传数据
    /// </summary>
    /// <param name="destUrl">目标网址</param>
    /// <param name="fileUploadDestPath">文件块的目标路径(不包括文件服务器Host或服务器存根目录)</param>
    /// <param name="fileName">文件名</param>
    /// <param name="fileExt">文件类型，便于生成MIME类型数据上传到文件服务器</param>
    /// <param name="fileLength">文件总长度字节数</param>
    /// <param name="filePartCount">分块数量</param>
    /// <param name="filePartNum">当前块数，说明约定：第一块为0，以此累加</param>
    /// <param name="filePartBytes">文件块字节数据</param>
    /// <param name="readPartSize">当前读取文件块字节对象实际字节数,单位：字节</param>
    /// <param name="lastWriteTime">文件最后修改时间 以此字段传输 便于服务器记录上传断点信息</param>
    /// <param name="accessToken">安全验证标识</param>
    /// <returns>返回如"OK|aliyunBucket"</returns>
    private string HttpPostFilePart(
        string destUrl,
        string fileUploadDestPath,
        string fileName,
        string fileExt,
        long fileLength,
        int filePartCount,
        int filePartNum,
        byte[] filePartBytes,
        int readPartSize,
        string lastWriteTime,
        string accessToken)
    {
        string strResult = null;
        HttpWebRequest request = null;
        // Same https handling as the other request methods.
        if (destUrl.StartsWith(@"https", StringComparison.OrdinalIgnoreCase))
        {
            ServicePointManager.ServerCertificateValidationCallback =
                        new RemoteCertificateValidationCallback(CheckValidationResult);
            request = WebRequest.Create(destUrl) as HttpWebRequest;
            request.ProtocolVersion = HttpVersion.Version10;
        }
        else
        {
            request = (HttpWebRequest)WebRequest.Create(new Uri(destUrl));
        }

        request.Method = "POST";
        // The body is the raw part bytes; the file's details travel in the custom headers below.
        request.ContentType = "application/octet-stream";
        request.UserAgent = "Media_Render";

        // 禁止自动重定向
        request.AllowAutoRedirect = false;

        // With AllowAutoRedirect off, a 3xx reply is returned and read as the result instead of
        // being followed.
        request.KeepAlive = true;
        Encoding ecoding = Encoding.GetEncoding("UTF-8");
        // 通过请求头输入文件信息
        string encodUrl = HttpUtility.UrlEncode(fileName, ecoding);
        request.Headers.Add("FileName", encodUrl);
        string encodPath = HttpUtility.UrlEncode(fileUploadDestPath, ecoding);
        request.Headers.Add("FilePath", encodPath);
        request.Headers.Add("FileExt", fileExt);
        request.Headers.Add("FileLength", fileLength.ToString());
        request.Headers.Add("FilePartCount", filePartCount.ToString());
        // FilePartNum is zero-based, matching the loop index of the callers.
        request.Headers.Add("FilePartNum", filePartNum.ToString());
        request.Headers.Add("PostPartSize", readPartSize.ToString());
        request.Headers.Add("FileLastWriteTime", lastWriteTime);
        request.Headers.Add("AccessToken", accessToken);

        // content-Length 指的是body内容（也就是文件块） 不包括请求头Headers部分
        request.ContentLength = readPartSize;
        Stream requestStream = request.GetRequestStream();

        //把文件内容部分写入请求流中
        requestStream.Write(filePartBytes, 0, readPartSize);
        requestStream.Close();
        // The reply text is returned unparsed; the callers look for an "OK" prefix.
        HttpWebResponse uploadRes = (HttpWebResponse)request.GetResponse();
        StreamReader streReader = new System.IO.StreamReader(uploadRes.GetResponseStream(), Encoding.UTF8);
        strResult = streReader.ReadToEnd();
        streReader.Close();
        uploadRes.Close();

        request.Abort();
        return strResult;
    }
    #endregion

    #region HTTP类辅助方法
    /// <summary>
    /// 读取并丢弃流中的前count个字节: a network stream may hand back fewer bytes than asked for,
    /// so reading goes on until count bytes are read or the stream ends.
    /// </summary>
    private static void SkipStreamBytes(Stream stream, byte[] buffer, long count)
    {
        while (count > 0)
        {
            // Each read is capped at the buffer size, so the cast to int cannot overflow. Skipping
            // 1,200,000 bytes with a 524,288-byte buffer takes reads of 524,288, 524,288 and
            // 151,424 when each read is filled.
            int read = stream.Read(buffer, 0, (int)Math.Min(count, buffer.Length));
            if (read <= 0)
            {
                // If the stream ends early, the rest of count is left unskipped and the method
                // returns normally.
                break;
            }
            count -= read;
        }
    }

    /// <summary>
    /// 检测文件是否存在本地
    /// </summary>
    /// <param name="fileFullName"></param>
    /// <param name="fileLength"></param>
    /// <returns></returns>
    private bool IsFileExists(string fileFullName, long fileLength)
    {
        bool result = false;
        FileInfo fileInfo = new FileInfo(fileFullName);
        // True only for an existing file of exactly that size, so an unknown server length of -1
        // never matches.
        if (fileInfo.Exists && fileInfo.Length == fileLength)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// 检测文件是否存在本地
    /// </summary>
    /// <param name="fileFullName"></param>
    /// <returns></returns>
    private bool IsFileExists(string fileFullName)
    {
        bool result = false;
        FileInfo fileInfo = new FileInfo(fileFullName);
        // Checks existence only, with no size comparison.
        if (fileInfo.Exists)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// 检测网上文件是否存在
    /// </summary>
    /// <param name="fileUrl"></param>
    /// <returns></returns>
    public static bool IsWebFileExists(string fileUrl)
    {
        HttpWebRequest request = null;
        HttpWebResponse response = null;
        try
        {
            // A plain GET with no cookies and no certificate callback; the whole body is not read.
            request = (HttpWebRequest)WebRequest.Create(fileUrl);
            response = (HttpWebResponse)request.GetResponse();
            // An unknown length of -1 also counts as present; only a reply with Content-Length 0
            // gives false here.
            if (response.ContentLength != 0)
            {
                return true;
            }
        }
        catch (Exception)
        {
            // Any failure, including the WebException for 404, means "not found".
            return false;
        }
        finally
        {
            // The finally block runs even after the returns above, so the request is aborted and
            // the response closed on every path.
            if (request != null)
            {
                request.Abort();
            }

            if (response != null)
            {
                response.Close();
            }
        }

        return false;
    }
    #endregion

    #region 其他方法

    /// <summary>
    /// 获取域名下所有cookie
    /// </summary>
    /// <returns></returns>
    public CookieContainer GetCookieContainer()
    {
        // A new container is built on each call from the values of the cookie dictionary;
        // CookieContainer.Add throws for a cookie whose Domain is empty.
        CookieContainer cookieContainer = new CookieContainer();
        Dictionary<string, Cookie> dicWebCookie = Cef.Utils.CookieHelper.GetDicWebCookies();
        foreach (Cookie item in dicWebCookie.Values)
        {
            cookieContainer.Add(item);
        }

        return cookieContainer;
    }
    #endregion

    #region [上传至阿里云]
    /// <summary>
    /// 将文件上传到阿里云
    /// </summary>
    /// <param name="aliyunFileUrl">阿里云Url</param>
    /// <param name="uploadFileFullname">上传文件全名</param>
    /// <param name="regName">注册名称</param>
    /// <returns>成功返回true,失败返回false</returns>
    public bool AliyunPutFile(string aliyunFileUrl, string uploadFileFullname, string regName)
    {
        bool boo = false;
        try
        {
            // PUT of the whole file in one request body, with cookies, the RegName header and
            // redirects allowed.
            FileStream fs = new FileStream(uploadFileFullname, FileMode.Open, FileAccess.Read);
            long fileLength = fs.Length;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(aliyunFileUrl);
            request.CookieContainer = GetCookieContainer();
            request.Method = "PUT";
            request.ContentType = "application/octet-stream";
            request.AllowAutoRedirect = true;
            request.KeepAlive = true;
            request.Headers.Add("RegName", regName);
            // The full length is declared up front, so the body written below must be exactly
            // fileLength bytes.
            request.ContentLength = fileLength;
            Stream reqOut = request.GetRequestStream(); // 分块上传的输入请求流
            byte[] filePartBytes = new byte[524288];
            int contentSize = fs.Read(filePartBytes, 0, 524288);
            while (contentSize > 0)
            {
                //把文件内容部分写入请求流中
                reqOut.Write(filePartBytes, 0, contentSize);
                contentSize = fs.Read(filePartBytes, 0, 524288);
            }

            fs.Close();
            reqOut.Close();
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            // Only status 200 counts; for example 201 gives false, and error statuses throw and
            // are swallowed by the empty catch, which also gives false.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                boo = true;
            }

            response.Close();
            request.Abort();
        }
        catch (Exception)
        {
        }

        return boo;
    }

    /// <summary>
    /// 上传文件至阿里云
    /// </summary>
    /// <param name="transFileMdl"></param>
    /// <returns></returns>
    public bool AliyunPutFile(TransferFileModel transFileMdl)
    {
        bool boo = false;
        FileStream fs = null;
        try
        {
            fs = new FileStream(transFileMdl.SrcFullName, FileMode.Open, FileAccess.Read);
            long fileLength = fs.Length;
            transFileMdl.FileSize = fileLength;
            // DestFullName is the target URL and SrcFullName the local file.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(transFileMdl.DestFullName);
            request.CookieContainer = GetCookieContainer();
            request.Method = "PUT";
            request.ContentType = "application/octet-stream";
            request.AllowAutoRedirect = true;
            request.KeepAlive = true;
            request.Headers.Add("RegName", transFileMdl.RegName);
            request.ContentLength = fileLength;
            Stream reqOut = request.GetRequestStream(); // 分块上传的输入请求流
            // The speed timer starts only after the request stream is open, so a failed connection
            // never creates one.
            if (transFileMdl.ShowSpeedFlg)
            {
                transFileMdl.TransTimer = new Timer(SpeedTimerOnTick, transFileMdl, 0, 1000);
                transFileMdl.BeforFinishSize = 0;
            }

            byte[] filePartBytes = new byte[524288];
            int contentSize = fs.Read(filePartBytes, 0, 524288);
            long hasSendSize = 0;
            // An empty file never enters the loop, so the percentage below never divides by zero.
            while (contentSize > 0)
            {
                if (transFileMdl.ManualReset != null)
                {
                    transFileMdl.ManualReset.WaitOne();
                }

                // Breaking here sends fewer bytes than the declared ContentLength, so closing the
                // request stream throws; the catch logs it and the call returns false.
                if (transFileMdl.TransState == TransferState.Abort)
                {
                    break;
                }

                transFileMdl.TransSize = contentSize;
                //把文件内容部分写入请求流中
                reqOut.Write(filePartBytes, 0, contentSize);
                hasSendSize += contentSize;

                transFileMdl.TransSize = contentSize;
                transFileMdl.FinishedSize = hasSendSize;
                // Integer percentage of bytes sent: 786,432 of 1,048,576 gives 75.
                transFileMdl.ProgressPercent = (int)(hasSendSize * 100 / fileLength);
                contentSize = fs.Read(filePartBytes, 0, 524288);
            }

            reqOut.Close();
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                boo = true;

                // Progress is set to 100% and the full length only once the server answers 200.
                transFileMdl.ProgressPercent = 100;
                transFileMdl.FinishedSize = fileLength;
            }

            response.Close();
            request.Abort();
        }
        catch (Exception ex)
        {
            // Only the message is logged and false is returned; the exception does not reach the
            // caller.
            SELMELIO.Logs.LogHelper.Instance.Error("调用iper服务端错误：AliyunPutFile:" + ex.Message);
        }
        finally
        {
            try
            {
                // The file is closed here on every path, including after an exception.
                fs?.Dispose();
                fs = null;
                if (transFileMdl.TransTimer != null)
                {
                    transFileMdl.TransTimer.Dispose();
                }

                transFileMdl.TransTimer = null;
            }
            catch
            {
            }
        }

        return boo;
    }

    #endregion

    #region 进度调用

    /// <summary>
    /// 计算传输速度事件
    /// </summary>
    /// <param name="sender"></param>
    private void SpeedTimerOnTick(object sender)
    {
        // Runs on the timer's thread-pool thread with the model passed to the Timer constructor.
        var transModel = sender as TransferFileModel;
        if (transModel == null)
        {
            return;
        }

        // Bytes finished since the previous tick; ticks are 1 s apart, so this is bytes per
        // second. It can be negative when FinishedSize was reset, and is then shown as zero speed.
        long speedSize = transModel.FinishedSize - transModel.BeforFinishSize;
        transModel.BeforFinishSize = transModel.FinishedSize;

        transModel.TransSpeed = speedSize <= 0
                                    ? TransferSpeedHelper.ConvertToUnitSpeed(0)
                                    : TransferSpeedHelper.ConvertToUnitSpeed(speedSize);

        // Remaining seconds are bytes left divided by the last second's speed: 10,485,760 bytes
        // left at 524,288 B/s gives 20 s. With no progress, 1 MiB/s is assumed, so the same bytes
        // give 10 s.
        long secondRemain = speedSize > 0
                                ? (transModel.FileSize - transModel.FinishedSize) / speedSize
                                : (transModel.FileSize - transModel.FinishedSize)
                                  / (1024 * 1024);
        // The seconds are added to DateTime's zero value and shown as minutes and seconds only, so
        // the hour part is dropped; 3,725 seconds shows as "02:05". A negative figure (file size -1
        // when the server sent no length) shows as "00:00".
        transModel.RemainingTime = new DateTime().AddSeconds(Convert.ToDouble(Math.Max(0, secondRemain))).ToString("mm:ss");
    }
    #endregion
}
}
