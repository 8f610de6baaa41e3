/*
 * Downloads and uploads files against the server list that RequestUrls.GetWebDevices returns for
 * the model's DeviceFlag, trying each server in turn until one transfer succeeds. For a download,
 * the source URL is built according to the server's service type: a plain web server, or OSS with
 * a private or public ACL. For an upload, the destination is either the web server's base URL or
 * an OSS put URL that is requested first. Both methods write the result into the TransferFileModel
 * they were given: TransState and the source or destination addresses. A progress callback set on
 * this object is forwarded into the one HttpHelper that both methods share.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;
using SELMELIO.Models;
using SELMELIO.Logs;
using SELMELIO.Utilities;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Data;


namespace SELMELIO.ZalreMex.Transfer
{
    public class TransFileFuncs
    {
        /// <summary>
        /// Created once in the constructor and reused for every download and upload on this
        /// instance, so the progress callback set on it applies to all later transfers.
        /// </summary>
        private HttpHelper mHttpOper;
        private TransportFinishSize mTransportFinishSize;
        public TransportFinishSize TransportFinishSizeCallBack
        {
            get { return mTransportFinishSize; }
            set
            {
                mTransportFinishSize = value;
                // The callback is pushed into the HttpHelper when it is assigned, so it must be
                // set before a transfer starts for progress to be reported during that transfer.
                mHttpOper.TransportFinishSizeCallBack = mTransportFinishSize;
            }
        }

        #region 构造函数
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public TransFileFuncs()
        {
            // Must exist before TransportFinishSizeCallBack is assigned, because the setter writes
            // straight into it.
            mHttpOper = new HttpHelper();
        }
        #endregion 构造函数

        #region 公有函数
        /// <summary>
        /// 下载文件方法
        /// </summary>
        /// <param name="transFileMdl"></param>
        /// <returns></returns>
        public bool DownloadFileFunc(TransferFileModel transFileMdl)
        {
            bool downloadRes = false;
            // The list order decides which server is tried first; an empty list skips the loop and
            // the method reports failure.
            List<DeviceModel> lstWebDevice = RequestUrls.GetWebDevices(transFileMdl.DeviceFlag, true);

            foreach (DeviceModel webDev in lstWebDevice)
            {
                try
                {
                    switch (webDev.ServiceType)
                    {
                        case 0: //WebServer
                            string webSrvUrl = ExplorerHelper.CreateWebSrvUrlByDev(webDev);
                            string strUrlPath = transFileMdl.UrlPathName;
                            // Strips one leading slash or backslash so that Path.Combine does not
                            // treat the path as rooted and drop the server URL, e.g.
                            // "/books/a.pdf" becomes "books/a.pdf".
                            if (strUrlPath.StartsWith("\\") || strUrlPath.StartsWith("/"))
                            {
                                strUrlPath = strUrlPath.Substring(1);
                            }
                            // If webSrvUrl does not end in a separator, Path.Combine inserts the
                            // platform's directory separator between the two parts.
                            transFileMdl.SrcFullName = Path.Combine(webSrvUrl, strUrlPath);
                            downloadRes = mHttpOper.HttpDownFile(transFileMdl);
                            break;

                        case 1: //FtpServer
                            // FTP servers are not handled; downloadRes stays false, so the loop
                            // moves on to the next server.
                            LogHelper.Instance.Error("服务类型错误：Ftp");
                            break;

                        case 2: //OssServer - Aliyun
                            string strFilePath = transFileMdl.UrlPathName;
                            if (strFilePath.StartsWith("\\") || strFilePath.StartsWith("/"))
                            {
                                strFilePath = strFilePath.Substring(1);
                            }

                            // NewName is filled only when the caller left it empty, e.g.
                            // "books/a.pdf" gives "a.pdf"; the value stays on the model for any
                            // later server.
                            if (string.IsNullOrEmpty(transFileMdl.NewName))
                            {
                                transFileMdl.NewName = Path.GetFileName(strFilePath);
                            }

                            string bucketAcl = webDev.BucketAcl;
                            // Private buckets are reached through a request URL built from the
                            // device Id with the "http" access method; other buckets are read from
                            // the bucket's web address joined with "/".
                            if (bucketAcl == OssAcl.Private)
                            {
                                string accessMethod = "http";
                                transFileMdl.SrcFullName = ExplorerHelper.CreateRequestAliyunUrl(webDev.Id, strFilePath, accessMethod);
                            }
                            else
                            {
                                string strWebPath = ExplorerHelper.CreateAliyunWebSrvUrl(webDev);
                                transFileMdl.SrcFullName = strWebPath + "/" + strFilePath;
                            }
                            // Only the OSS branch overwrites FileName, with the last segment of
                            // the path.
                            transFileMdl.FileName = Path.GetFileName(strFilePath);
                            downloadRes = mHttpOper.HttpDownFile(transFileMdl);
                            break;

                        case 3: //FtpServer - Aliyun
                            LogHelper.Instance.Error("服务类型错误：FtpServer");
                            break;

                        default:
                            break;
                    }
                }
                catch (Exception err)
                {
                    // Any exception from URL building or the transfer counts as a failure for this
                    // server only; the next server is still tried.
                    downloadRes = false;
                    LogHelper.Instance.Error("下载文件错误！" + err.ToString());
                }

                // Stops at the first success, so later servers are not contacted.
                if (downloadRes)
                {
                    transFileMdl.TransState = TransferState.Completed;
                    break;
                }
            }

            // Reached with false when the list was empty, or when every server failed or had an
            // unsupported type.
            if (!downloadRes)
            {
                transFileMdl.TransState = TransferState.Failed;
                LogHelper.Instance.Error("所有服务器下载文件失败 -> " + transFileMdl.UrlPathName);
            }

            // Runs for both success and failure; uploads write no such log line.
            LogTransInfo(transFileMdl);
            return downloadRes;
        }

        /// <summary>
        /// 上传文件方法
        /// </summary>
        /// <param name="transFileMdl"></param>
        /// <returns></returns>
        public bool UploadFileFunc(TransferFileModel transFileMdl)
        {
            bool uploadRes = false;
            // Same server selection as the download path, and the same first-success order.
            List<DeviceModel> lstWebDevice = RequestUrls.GetWebDevices(transFileMdl.DeviceFlag, true);

            foreach (DeviceModel webDev in lstWebDevice)
            {
                try
                {
                    switch (webDev.ServiceType)
                    {
                        case 0: //WebServer
                            // DestPath receives the server's base URL, which HttpHelper uses as
                            // the target of the post.
                            transFileMdl.DestPath = ExplorerHelper.CreateWebSrvUrlByDev(webDev);
                            // This inner catch turns a failed post into false without logging, so
                            // the loop goes on to the next server.
                            try
                            {
                                uploadRes = mHttpOper.HttpPostFile(transFileMdl, 1024);
                            }
                            catch (Exception)
                            {
                                uploadRes = false;
                            }
                            break;

                        case 1: //FtpServer
                            LogHelper.Instance.Error("服务类型错误：Ftp");
                            break;

                        case 2: //OssServer - Aliyun
                            // The object key is FileName under UploadSubjoinPath, with any leading
                            // separator removed so that the key is relative.
                            string strWebPath = Path.Combine(transFileMdl.UploadSubjoinPath, transFileMdl.FileName);
                            if (strWebPath.StartsWith("\\") || strWebPath.StartsWith("/"))
                            {
                                strWebPath = strWebPath.Substring(1);
                            }

                            string accessMethod = "put";
                            string strReqUrl = ExplorerHelper.CreateRequestAliyunUrl(webDev.Id, strWebPath, accessMethod);

                            // The put URL has to be obtained first; a null reply or a result code
                            // other than "0" leaves uploadRes false, and the next server is tried.
                            UploadUrlResultModel putModel = ExplorerHelper.GetAliyunUploadUrl(strReqUrl);
                            string strDestUrl = string.Empty;
                            if (putModel != null && putModel._APP_RESULT_OPT_CODE == "0")
                            {
                                strDestUrl = putModel.RESULT_URL;
                                transFileMdl.DestFullName = strDestUrl;
                                // The upload is tagged with the logged-in user's name before the
                                // put.
                                transFileMdl.RegName = CommonParamter.Instance.LoginUserName;
                                uploadRes = mHttpOper.AliyunPutFile(transFileMdl);
                            }
                            break;

                        case 3: //FtpServer - Aliyun 
                            LogHelper.Instance.Error("服务类型错误：FtpServer");
                            break;

                        default:
                            break;
                    }
                }
                catch (Exception)
                {
                    uploadRes = false;
                }

                if (uploadRes)
                {
                    transFileMdl.TransState = TransferState.Completed;
                    break;
                }
            }

            if (!uploadRes)
            {
                transFileMdl.TransState = TransferState.Failed;
                // UrlPathName is logged here even though uploads address the file through FileName
                // and DestFullName.
                LogHelper.Instance.Error("所有服务器上传文件失败 -> " + transFileMdl.UrlPathName);
            }

            return uploadRes;
        }
        #endregion 公有函数

        #region 私有函数
        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="transFile"></param>
        private void LogTransInfo(TransferFileModel transFile)
        {
            // A null model writes nothing.
            if (transFile == null)
            {
                return;
            }

            // The empty catch makes sure that a logging error never changes the transfer's result.
            try
            {
                StringBuilder strInfo = new StringBuilder(1024);

                // {4} prints True or False for whether FinishedSize has reached FileSize; {5} is
                // FileSize and {6} is FinishedSize. The chapter fields print empty when the model
                // has no chapter.
                strInfo.AppendFormat(@"(ThreadID: {0}) - Tbid: {1}   ChapterID: {2}   UrlPathName: {3}  Finished/Total(Bytes): ({4})-  {5} / {6}",
                                     Thread.CurrentThread.ManagedThreadId, (transFile.ChapterMdl != null) ? transFile.ChapterMdl.TbId : string.Empty,
                                     (transFile.ChapterMdl != null) ? transFile.ChapterMdl.ID : string.Empty,
                                     transFile.UrlPathName, (transFile.FinishedSize >= transFile.FileSize), transFile.FileSize, transFile.FinishedSize);

                // Appends the chapter's total and transferred sizes, or empty strings when the
                // model has no chapter.
                strInfo.AppendFormat(@"   |   Chapter  Total / Current Size(Bytes): {0} / {1}",
                                      (transFile.ChapterMdl != null) ? transFile.ChapterMdl.TotalSize.ToString() : string.Empty,
                                      (transFile.ChapterMdl != null) ? transFile.ChapterMdl.TransferedSize.ToString() : string.Empty);

                LogHelper.Instance.Debug(strInfo.ToString());
            }
            catch
            {

            }
            
        }

        #endregion 私有函数
    }
}
