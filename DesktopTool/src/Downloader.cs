/*
 * Downloads one HTTP file to a local path and can resume it. Data goes into the target path plus a
 * ".downloading" suffix and is renamed to the real name only after the whole body has arrived.
 * Start calls DownloadFile, which asks GetHttpLength for the remote size, then reuses or recreates
 * the partial file and requests the rest from its current length. The read loop reports progress
 * through the percent callback and checks OpFlag before each chunk, so the caller can stop or
 * pause it. DownloadFileOk does the final rename, and both HTTP calls share the req and rsp
 * fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Xilium.CefGlue;

namespace DesktopTool
{
    /// <summary>
    /// 复合文件下载类
    /// </summary>
    public class FileDownload
    {
        private NLog.Logger logger = NLog.LogManager.GetLogger("FileDownload");
        /// <summary>
        /// Checked before each chunk is written; setting it to Stoped or Paused ends the download
        /// loop with result 5 or 6.
        /// </summary>
        public OperationFlag OpFlag;       //操作标志
        /// <summary>
        /// Called once with Downloading just before the read loop starts.
        /// </summary>
        public StatusReport SReport;      //状态报告

        private string m_DLPath = string.Empty;       //下载路径
        private string m_DLUrl = string.Empty;        //当前处理的URL

        /// <summary>
        /// Buffer size for each Read; a Read returns at most this many bytes, and progress is
        /// reported after every such chunk.
        /// </summary>
        private int ByteSize = 1024;          //每次下载的粒度  

        /// <summary>
        /// Appended to the target path for the partial file, so in this class the real path is
        /// written only by the final rename.
        /// </summary>
        private const string Suffix = ".downloading";

        /// <summary>
        /// Shared by GetHttpLength and DownloadFile; each sets them to null before use and closes
        /// them in its own finally block.
        /// </summary>
        private HttpWebRequest req;
        private HttpWebResponse rsp;

        /// <summary>
        /// Receives a percentage from 0 to 100; set once in the constructor.
        /// </summary>
        private event Action<int> m_showDownloadPercent;

        /// <summary>
        /// 构造函数，完成文件的下载工作
        /// </summary>
        /// <param name="dlUrl"></param>
        /// <param name="dlPath"></param>
        /// <param name="showDownloadPercent"></param>
        public FileDownload(string dlUrl, string dlPath, Action<int> showDownloadPercent)
        {
            m_DLUrl = dlUrl;
            m_DLPath = dlPath;
            m_showDownloadPercent = showDownloadPercent;
        } 

        /// <summary>
        /// 启动下载
        /// </summary>
        public bool Start()
        {
            //开始下载数据
            if (DownloadFile(m_DLUrl, m_DLPath) == 0)
            {
                // True only when DownloadFile returned 0, which includes the case of a file
                // already present at the target path; any other code gives false.
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 下载一个HTTP文件，如果文件已下载一部分，则继续下载，支持断点续传
        /// </summary>
        /// <param name="url">下载地址</param>
        /// <param name="localfile">本地路径</param>
        /// <returns>
        /// 0成功  1下载地址或本地存储路径为空  2远程文件长度为0 
        /// 3获取远程文件失败 4存取文件发生异常 5 终止 6 暂停
        /// </returns>
        public int DownloadFile(string url, string localfile)
        {
            // Stays 0 unless the loop is stopped or paused or an exception is caught; the finally
            // block below uses it to choose between renaming and deleting.
            int result = 0;
            string localfileReal = localfile;                       
            string localfileWithSuffix = localfileReal + Suffix;   

            try
            {
                long StartPos = 0; //文件开始位置
                FileStream fs = null;


                //检查下载地址
                if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(localfileReal))
                {
                    logger.Log(NLog.LogLevel.Error, "下载地址或本地路径为空");
                    return 1;
                }

                // Uses a separate request; a failed request and a non-200 status both come back as
                // 0, so both are handled like an empty remote file.
                long dlFileLength = GetHttpLength(url);
                if (dlFileLength == 0) //获取远程文件大小失败
                {
                    logger.Log(NLog.LogLevel.Error, "远程文件长度为0,URL:" + url);
                    return 2;
                }

                //判断要下载的本地文件是否存在，如果存在则继续准备下载
                //如果已下载完毕则退出
                if (File.Exists(localfileReal))
                {
                    // The existing file's size is not compared with the remote length; its
                    // presence alone counts as success.
                    logger.Log(NLog.LogLevel.Debug, "本地文件已存在，或已下载完毕:" + localfileReal);
                    m_showDownloadPercent(100);
                    return 0;
                }

                //判断下载的文件是否已经存在，如果存在则处理
                if (File.Exists(localfileWithSuffix))
                {
                    // OpenWrite keeps the existing bytes, so the file length is the count already
                    // fetched and becomes the resume offset.
                    fs = File.OpenWrite(localfileWithSuffix);
                    StartPos = fs.Length;
                    // A partial file longer than the remote one cannot be a prefix of it, so it is
                    // deleted and the download starts over. Example: 1500 bytes on disk against a
                    // 1200-byte remote file.
                    if (StartPos > dlFileLength)
                    {
                        fs.Close();
                        File.Delete(localfileWithSuffix);
                        //重新下载
                        fs = new FileStream(localfileWithSuffix, FileMode.Create);
                    }
                    else if (StartPos == dlFileLength)
                    {
                        //下载完成            
                        m_showDownloadPercent(100);
                        fs.Close();
                        DownloadFileOk(localfileReal, localfileWithSuffix);
                        return 0;
                    }
                    else
                    {
                        // Appends after the saved bytes; e.g. with 400000 of 1000000 bytes saved,
                        // the range request below asks for data from byte 400000.
                        fs.Seek(StartPos, SeekOrigin.Begin);
                    }
                }
                else
                {
                    // No partial file exists, so a fresh one is created; StartPos stays 0 and no
                    // range is requested.
                    fs = new FileStream(localfileWithSuffix, FileMode.Create);
                }

                req = null;
                rsp = null;

                try
                {
                    //已下载的字节数,开始处理
                    req = (HttpWebRequest)WebRequest.Create(url);
                    // The Range header asks only for the bytes from StartPos to the end.
                    if (StartPos > 0)
                        req.AddRange((int)StartPos);

                    //下载
                    rsp = (HttpWebResponse)req.GetResponse();
                    // A 200 instead of 206 means the server ignored the range and is sending the
                    // whole file. The partial data is therefore discarded and writing restarts at
                    // offset 0.
                    if (StartPos > 0 && rsp.StatusCode == HttpStatusCode.OK)
                    {
                        fs.SetLength(0);
                        fs.Seek(0, SeekOrigin.Begin);
                        StartPos = 0;
                    }
                    using (Stream stream = rsp.GetResponseStream())
                    {
                        //实际写入文件的方法                        
                        byte[] bytes = new byte[ByteSize];
                        // Running count of bytes on disk; it starts at the resume offset so that
                        // progress covers the whole file.
                        long dlEndPos = StartPos;
                        int hasReadBytes = 0;

                        OpFlag = OperationFlag.Downloading;
                        SReport(OpFlag);
                        // The flag is checked after a chunk is read but before it is written. The
                        // chunk read on the stopping pass is dropped, so a paused file ends
                        // exactly at the bytes already written.
                        while ((hasReadBytes = stream.Read(bytes, 0, bytes.Length)) > 0)
                        {
                            //可中断和暂定
                            if(OpFlag == OperationFlag.Stoped)
                            {
                                result = 5;//终止
                                break;
                            }
                            else if(OpFlag == OperationFlag.Paused)
                            {
                                result = 6;//暂定
                                break;
                            }


                            fs.Write(bytes, 0, hasReadBytes);
                            dlEndPos += hasReadBytes;

                            //显示进度的事件
                            if (m_showDownloadPercent != null)
                            {
                                // Percent of the full remote length, truncated; e.g. 512000 of
                                // 1024000 bytes gives 50. Multiplying before dividing keeps the
                                // integer result from dropping to 0.
                                m_showDownloadPercent((int)(dlEndPos * 100 / dlFileLength));
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    logger.Log(NLog.LogLevel.Error, "获取远程文件失败！exception：\n" + exp.ToString());
                    // Covers request, response and write failures; the partial file is kept, so a
                    // later call can resume from it.
                    result = 3;
                }
                finally
                {
                    // The streams are closed before any rename or delete below, because the file
                    // must not be open when it is moved or removed.
                    if (fs != null)
                        fs.Close();            
                    if (rsp != null)
                        rsp.Close();
                    if (req != null)
                        req.Abort();

                    // Only a completed loop renames the partial file; a pause leaves it in place
                    // for resuming, and a stop deletes it.
                    if (result == 0)//下载成功
                    {
                        m_showDownloadPercent(100);
                        DownloadFileOk(localfileReal, localfileWithSuffix);
                    }
                    else if(result == 5)//终止
                    {
                        File.Delete(localfileWithSuffix);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Log(NLog.LogLevel.Error, "获取远程文件失败！exception：\n" + ex.ToString());
                // Reached for failures outside the HTTP block, such as opening, seeking or
                // deleting the local file.
                result = 4;
            }
            return result;
        }

        /// <summary>
        /// 待下载文件重命名
        /// </summary>
        /// <param name="localfileReal"></param>
        /// <param name="localfileWithSuffix"></param>
        private void DownloadFileOk(string localfileReal, string localfileWithSuffix)
        {
            try
            {
                // MoveTo renames the partial file to the real name; if that fails, the error is
                // logged and the file keeps its suffix.
                FileInfo file = new FileInfo(localfileWithSuffix);
                file.MoveTo(localfileReal);
            }
            catch(Exception exp)
            {
                logger.Log(NLog.LogLevel.Error, "下载完成，文件重命名失败：" + exp.ToString());
            }
            finally
            {
                //下载完成事件
                if (m_showDownloadPercent != null)
                {
                    // Reports 100 whether or not the rename worked.
                    m_showDownloadPercent(100);
                }
            }
        }

        /// <summary>
        /// 从URL中获取ContentLength
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private long GetHttpLength(string url)
        {
            // Stays 0 when the request fails or the status is not OK.
            long length = 0;
            req = null;
            rsp = null;
            try
            {
                req = (HttpWebRequest)WebRequest.Create(url);
                // Sends a full GET, but only the Content-Length header is read before the response
                // is closed.
                rsp = (HttpWebResponse)req.GetResponse();
                if (rsp.StatusCode == HttpStatusCode.OK)
                {
                    length = rsp.ContentLength;
                }
            }
            catch(Exception exp)
            {
                logger.Log(NLog.LogLevel.Error, "获取远程文件大小失败！exception：\n" + exp.ToString());
            }
            finally
            {
                if (rsp != null)
                    rsp.Close();
                if (req != null)
                    req.Abort();
            }
            return length;
        }
    }
}
