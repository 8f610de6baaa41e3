/*
 * Queues TransferFileModel items and moves them on background worker threads, never more than
 * mMaxThreadCount at a time. Each worker takes the first Waiting file under objLock and marks it
 * Uploading or Downloading. It then runs UploadFileFunc or DownloadFileFunc and fires the success
 * or failure callback, setting the file to Completed (and removing it) or to Failed. StartTrans
 * adds a file and starts a worker only while a slot is free; otherwise a running worker picks the
 * file up when its current one ends. Pause and resume work through the file's ManualReset event
 * and timer, and AbortTrans also kills the file's worker. A BackgroundWorker polls the list and
 * calls AllIsFinishedCallBack once nothing is waiting, moving or paused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.Enums;

namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 列表传输辅助类，管理列表中所有文件的传输线程。
    /// </summary>
    public class TransferListHelper
    {
        #region === 参数定义 ==
        /// <summary>
        /// Shared by StartTrans, AbortTrans, the workers and the finish poller; Completed and
        /// aborted files are removed from it, Failed files stay in it.
        /// </summary>
        private TransferFileModelList mTransFilesList;      // 需要传输的文件列表
        /// <summary>
        /// With the default of 3, a fourth StartTrans while three workers are alive only queues the
        /// file.
        /// </summary>
        private int mMaxThreadCount;                        // 最大文件传输数（多线程）
        /// <summary>
        /// Workers remove themselves when they find no Waiting file, so Count is the number of live
        /// workers that StartTrans compares with the limit.
        /// </summary>
        private List<Thread> mWorkThreads;                  // 所有工作线程列表
        /// <summary>
        /// Guards claiming a Waiting file and changes to mWorkThreads, so two workers never take
        /// the same file.
        /// </summary>
        private Object objLock;

        #region ===定义委托和事件===
        /// <summary>
        /// Invoked on the worker thread after a successful transfer, while the file still shows
        /// Uploading or Downloading and before it is marked Completed.
        /// </summary>
        public delegate void SingleIsFinished(TransferFileModel transFile);
        /// <summary>
        /// 单一传输完毕的回掉函数
        /// </summary>
        public SingleIsFinished SingleIsFinishedCallBack;

        /// <summary>
        /// Invoked on the poller's thread; the poller keeps looping until a handler is assigned, so
        /// it must be set for the poller to stop.
        /// </summary>
        public delegate void AllIsFinished();
        /// <summary>
        /// 所有传输完毕的回掉函数
        /// </summary>
        public AllIsFinished AllIsFinishedCallBack;

        /// <summary>
        /// Invoked on the worker thread before the file is set to Failed; the file stays in the
        /// list but is not retried, because workers only claim Waiting files.
        /// </summary>
        public delegate void SingleFailed(TransferFileModel transFile);
        /// <summary>
        /// 单一失败的回掉函数
        /// </summary>
        public SingleFailed SingleFailedCallback; 
        #endregion=========


        #endregion ============

        #region === 属性定义 ===

        /// <summary>
        /// 需传输的文件列表
        /// </summary>
        public TransferFileModelList WaitTransList
        {
            // Returns the live list itself, so callers see state changes made by the worker
            // threads.
            get { return mTransFilesList; }
        }


        /// <summary>
        /// One instance used by every worker thread for both uploads and downloads.
        /// </summary>
        private HttpHelper mHttpOper;
        #endregion ==========


        #region === 构造函数 ===

        /// <summary>Files moved at the same time when no count is given.</summary>
        public const int DefaultThreadCount = 3;

        /// <summary>
        /// 初始化构造函数 with DefaultThreadCount threads.
        /// </summary>
        public TransferListHelper() : this(DefaultThreadCount)
        {
        }

        /// <summary>
        /// 带参初始化构造函数
        /// </summary>
        /// <param name="threadCount">并发传输的最大文件数</param>
        public TransferListHelper(int threadCount)
        {
            objLock = new Object();
            mHttpOper = new HttpHelper();
            mMaxThreadCount = threadCount;
            // threadCount is not checked; with 0 or less no worker is ever started, so queued
            // files stay Waiting.
            Init();
        }

        #endregion ==================


        #region === 初始化 ===

        private void Init()
        {
            mTransFilesList = new TransferFileModelList();
            mWorkThreads = new List<Thread>();
            mIsAllFinishworker = new BackgroundWorker();
            // Only wired here; the poller first runs on the first StartTrans call.
            mIsAllFinishworker.DoWork += MIsAllFinishworker_DoWork;
        }

        #endregion =========


        #region === 开始、暂停、终止下载 ===

        /// <summary>
        /// 开始传输
        /// </summary>
        /// <param name="transFile">传输文件信息</param>
        public void StartTrans(TransferFileModel transFile)
        {
            // Setting Waiting before the add lets a worker claim the file; calling StartTrans
            // again on a Failed file still in the list re-queues it, since the Contains check
            // skips a second add.
            transFile.TransState = TransferState.Waiting;
            lock (objLock)
            {
                if (mTransFilesList.Contains(transFile) == false)
                {
                    mTransFilesList.Add(transFile);
                }

                // 如果当前线程池里传输的文件小于设置值，启动一个线程去绑定它
                if (mWorkThreads.Count < mMaxThreadCount)
                {
                    // The new worker is not bound to transFile; it claims the first Waiting file
                    // in list order, which may be an earlier one.
                    Thread workthread = new Thread(TransFileFunc);
                    workthread.IsBackground = true;
                    if (!mWorkThreads.Contains(workthread))
                    {
                        mWorkThreads.Add(workthread);
                    }
                    workthread.Start();
                }
            }

            // Runs outside the lock; a poller already running will see the new file, and one that
            // has ended after a finish callback is started again here.
            if (mIsAllFinishworker.IsBusy == false)
            {
                mIsAllFinishworker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// 暂停传输
        /// </summary>
        /// <param name="transFile"></param>
        public void SuspendTrans(TransferFileModel transFile)
        {
            // Only a file that is actually moving can pause; a Waiting file is left as it is.
            if (transFile != null && (transFile.TransState == TransferState.Downloading || transFile.TransState == TransferState.Uploading))
            {
                // Change(0, 0) makes the timer fire its callback once right away and then stop
                // repeating.
                transFile.ManualReset?.Reset();
                transFile?.TransTimer?.Change(0, 0);
                transFile.TransState = TransferState.Pause;
            }
        }

        /// <summary>
        /// 恢复传输
        /// </summary>
        /// <param name="transFile"></param>
        public void ResumeTrans(TransferFileModel transFile)
        {
            // Only a paused file resumes; a TransType that is neither Upload nor Download leaves
            // the state at Pause.
            if (transFile.TransState == TransferState.Pause)
            {
                transFile.ManualReset?.Set();
                if (transFile.ShowSpeedFlg)
                {
                    // Change(0, 1000) fires the callback now and then every second.
                    transFile?.TransTimer?.Change(0, 1000);
                }
                switch (transFile.TransType)
                {
                    case TransferType.Upload:
                        transFile.TransState = TransferState.Uploading;
                        break;
                    case TransferType.Download:
                        transFile.TransState = TransferState.Downloading;
                        break;
                }
            }
        }

        /// <summary>
        /// 终止传输
        /// </summary>
        /// <param name="transFile"></param>
        public void AbortTrans(TransferFileModel transFile)
        {
            // Completed files are left alone; Waiting, Failed or paused files are all marked Abort
            // and removed.
            if (transFile == null || transFile.TransState == TransferState.Completed)
                return;

            // Abort is not Waiting, so no worker will claim the file, and the poller counts it as
            // done.
            transFile.TransState = TransferState.Abort;
            if (mTransFilesList.Contains(transFile))
            {
                mTransFilesList.Remove(transFile);
            }
            try
            {
                if (transFile.ManualReset != null)
                {
                    // Set before closing releases anything blocked on a paused event before its
                    // handle is disposed; errors during this cleanup are ignored.
                    transFile.ManualReset.Set();
                    transFile.ManualReset.Close();
                    transFile.ManualReset.Dispose();
                    transFile.ManualReset = null;
                }
                transFile.TransTimer?.Dispose();
                transFile.TransTimer = null;
            }
            catch
            {
            }
            // DealFileThread is set only while a worker is handling this file, so aborting a
            // Waiting file just removes it from the list.
            Thread thread = transFile.DealFileThread;
            if (thread != null)
            {
                // Aborting kills the worker that owns this file, so it will not take the next
                // waiting file. A new worker is started here for any file still waiting while
                // the count is under the limit.
                thread.Abort();
                // The same lock StartTrans uses keeps the worker count and the slot check
                // consistent.
                lock (objLock)
                {
                    mWorkThreads.Remove(thread);
                    if (mWorkThreads.Count < mMaxThreadCount && mTransFilesList.Any(p => p.TransState == TransferState.Waiting))
                    {
                        Thread workthread = new Thread(TransFileFunc);
                        workthread.IsBackground = true;
                        mWorkThreads.Add(workthread);
                        workthread.Start();
                    }
                }
            }
        }

        #endregion ============


        #region === 线程函数 ===

        private void TransFileFunc()
        {
            // isOk is not reset for each file; a TransType that matches neither case keeps the
            // previous file's result.
            bool isOk = false;
            Thread thread = Thread.CurrentThread;
            while (true)
            {
                TransferFileModel transFile = null;

                lock (objLock)
                {
                    // List order decides which file goes next, so files run roughly in the order
                    // they were added.
                    transFile = mTransFilesList.FirstOrDefault(p => p.TransState == TransferState.Waiting);
                    // 如果暂时没有文件了，线程就停止了
                    if (transFile == null)
                    {
                        // Removal happens under the lock, so a StartTrans that follows sees the
                        // free slot and starts a new worker.
                        if (mWorkThreads.Contains(thread))
                        {
                            mWorkThreads.Remove(thread);
                        }
                        break;
                    }
                    else
                    {
                        switch (transFile.TransType)
                        {
                            case TransferType.Upload:
                                transFile.TransState = TransferState.Uploading;
                                break;
                            case TransferType.Download:
                                transFile.TransState = TransferState.Downloading;
                                break;
                        }
                    }
                }

                // Lets AbortTrans find and abort the thread that is handling this file.
                transFile.DealFileThread = thread;
                try
                {
                    // Runs outside the lock so that several workers can transfer at once.
                    switch (transFile.TransType)
                    {
                        case TransferType.Upload:
                            isOk = UploadFileFunc(transFile);
                            break;

                        case TransferType.Download:
                            isOk = DownloadFileFunc(transFile);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    isOk = false;
                    LogHelper.Instance.Error("传输文件失败\r\n" + ex.Message);
                }
                if (isOk)
                {
                    if (SingleIsFinishedCallBack != null)
                    {
                        SingleIsFinishedCallBack(transFile);
                    }
                    transFile.TransState = TransferState.Completed;
                    if (mTransFilesList.Contains(transFile))
                    {
                        mTransFilesList.Remove(transFile);
                    }
                }
                else
                {
                    if (SingleFailedCallback != null)
                    {
                        SingleFailedCallback(transFile);
                    }

                    transFile.TransState = TransferState.Failed;
                }
                // Cleared so a later AbortTrans on this file cannot abort this worker while it
                // handles another file.
                transFile.DealFileThread = null;
            }// while(true)
        }
        #endregion ==============


        #region === 完成全部任务 ===

        private BackgroundWorker mIsAllFinishworker;

        private void MIsAllFinishworker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                while (true)
                {
                    Thread.Sleep(500);
                    var waitfile = this.mTransFilesList.Where<TransferFileModel>(x => x.TransState == TransferState.Waiting).FirstOrDefault<TransferFileModel>();
                    // The first query is covered by the second; the loop ends only when no file is
                    // Waiting, Downloading, Uploading or Pause, so Failed, Completed and Abort all
                    // count as finished.
                    var transingfile = this.mTransFilesList.Where<TransferFileModel>(t => t.TransState == TransferState.Waiting || t.TransState == TransferState.Downloading || t.TransState == TransferState.Uploading || t.TransState == TransferState.Pause).FirstOrDefault<TransferFileModel>();

                    if (waitfile == null && transingfile == null)
                    {

                        // After this extra second the check is not repeated; if no handler is set,
                        // polling goes on every 500 ms.
                        Thread.Sleep(1000);

                        if (AllIsFinishedCallBack != null)
                        {
                            break;
                        }

                    }
                }
                // Runs on the BackgroundWorker thread; an exception from the handler is caught
                // below and only logged.
                AllIsFinishedCallBack();
            }

            catch (System.Exception theexception)
            {

                SELMELIO.Logs.LogHelper.Instance.Error(theexception.ToString());

            }
        }

        #endregion ==============


        #region === Exec方式上传 ===

        /// <summary>
        /// 调用传输函数
        /// </summary>
        /// <param name="transFileMdl"></param>
        /// <returns></returns>
        public bool UploadFileFunc(TransferFileModel transFileMdl)
        {
            // Stays false when no device is returned, so an empty device list means failure.
            bool ok = false;
            // Devices are tried in order until one succeeds; each attempt overwrites DestPath or
            // DestFullName on the model.
            IEnumerable<DeviceModel> devices = RequestUrls.GetWebDevices(transFileMdl.DeviceFlag, true);
            foreach (DeviceModel dev in devices)
            {
                switch (dev.ServiceType)
                {
                    case (int)EnumServiceType.WebServer:
                        transFileMdl.DestPath = ExplorerHelper.CreateWebSrvUrlByDev(dev);
                        try
                        {
                            ok = mHttpOper.HttpPostFile(transFileMdl, 1024);
                        }
                        catch (Exception ex)
                        {
                            ok = false;
                            LogHelper.Instance.Error("传输文件失败\r\n" + ex.Message);
                        }
                        break;

                    case (int)EnumServiceType.Aliyun:
                        LogHelper.Instance.Error("资源文件格式不正确");
                        break;

                    case (int)EnumServiceType.Other_FTP:
                        try
                        {
                            // Example: UploadSubjoinPath "\res\2" and FileName "a.mp4" give
                            // "\res\2\a.mp4", and the strip below makes it "res\2\a.mp4"; only one
                            // leading separator is removed.
                            string sourcePath = Path.Combine(transFileMdl.UploadSubjoinPath, transFileMdl.FileName);
                            if (sourcePath.StartsWith(@"\") || sourcePath.StartsWith("/"))
                            {
                                sourcePath = sourcePath.Substring(1);
                            }
                            EnumAppType appType = EnumAppType.PEPSCHOOL;//应用类型
                            var result = ExplorerHelper.GetAliyunUploadUrl
                                (ExplorerHelper.CreateRequestAliyunUrl(dev.Id, sourcePath, appType.ToString()));
                            string strUploadUrl = string.Empty;
                            // Any other result leaves ok false without logging, and the next
                            // device is tried.
                            if (result != null && result._APP_RESULT_OPT_CODE == "10000")
                            {
                                strUploadUrl = result.RESULT_URL;
                                transFileMdl.DestFullName = strUploadUrl;
                                // The upload is registered under the current login user name.
                                transFileMdl.RegName = CommonParamter.Instance.LoginUserName;
                                ok = mHttpOper.AliyunPutFile(transFileMdl);
                            }

                        }
                        catch (Exception ex)
                        {
                            ok = false;
                            LogHelper.Instance.Error("传输文件失败\r\n" + ex.Message);
                        }
                        break;

                    case (int)EnumServiceType.FileServer:
                        LogHelper.Instance.Error("红丫丫资源不支持上传");
                        break;
                }
                // The first success stops the loop; failing devices before it leave only log
                // entries.
                if (ok)
                {
                    break;
                }
            }
            return ok;
        }
        #endregion =======


        #region === 下载函数 ===

        /// <summary>
        /// 调用传输函数
        /// </summary>
        /// <param name="transFileMdl"></param>
        /// <returns></returns>
        public bool DownloadFileFunc(TransferFileModel transFileMdl)
        {
            // Same device loop as UploadFileFunc, but it fills SrcFullName for HttpDownFile
            // instead.
            bool ok = false;
            IEnumerable<DeviceModel> devices = RequestUrls.GetWebDevices(transFileMdl.DeviceFlag, true);
            foreach (DeviceModel dev in devices)
            {
                int serviceType = dev.ServiceType;
                switch (serviceType)
                {
                    case (int)EnumServiceType.WebServer:
                        string destPath = ExplorerHelper.CreateWebSrvUrlByDev(dev);
                        // A null UrlPathName throws here, outside any try; TransFileFunc catches
                        // it and marks the file Failed.
                        string localtivepath = transFileMdl.UrlPathName;
                        if (localtivepath.StartsWith(@"\") || localtivepath.StartsWith("/"))
                        {
                            // Path.Combine returns the second path alone when it is rooted, so
                            // without this strip destPath would be dropped.
                            localtivepath = localtivepath.Substring(1);
                        }
                        transFileMdl.SrcFullName = Path.Combine(destPath, localtivepath);
                        
                        try
                        {
                            ok = mHttpOper.HttpDownFile(transFileMdl);
                        }
                        catch (Exception ex)
                        {
                            ok = false;
                            LogHelper.Instance.Error("传输文件失败\r\n" + ex.Message);
                        }
                        break;

                    case (int)EnumServiceType.Aliyun:
                        LogHelper.Instance.Error("不支持的服务器类型");
                        break;

                    case (int)EnumServiceType.Other_FTP:
                        string destFilepath = transFileMdl.UrlPathName;
                        if (destFilepath.StartsWith(@"\") || destFilepath.StartsWith("/"))
                        {
                            destFilepath = destFilepath.Substring(1);
                        }
                        // NewName is filled from the last path segment only when the caller left
                        // it empty.
                        if (string.IsNullOrEmpty(transFileMdl.NewName))
                        {
                            transFileMdl.NewName = Path.GetFileName(destFilepath);
                        }

                        string webServerAcl = dev.BucketAcl;
                        // A device with this fixed BucketAcl value gets a URL from
                        // CreateRequestAliyunUrl; any other device gets the web server URL plus
                        // "/" and the path.
                        if (webServerAcl == "70D602A9-8688-4458-B61A-98ED2EF58C09")
                        {
                            string strAppType = EnumAppType.PEPSCHOOL.ToString();
                            transFileMdl.SrcFullName = ExplorerHelper.CreateRequestAliyunUrl(dev.Id, destFilepath, strAppType);
                        }
                        else
                        {
                            string strWebServerUrl = ExplorerHelper.CreateAliyunWebSrvUrl(dev);
                            transFileMdl.SrcFullName = strWebServerUrl + "/" + destFilepath;
                        }

                        try
                        {
                            // FileName is overwritten with the last segment of UrlPathName before
                            // the download.
                            transFileMdl.FileName = Path.GetFileName(destFilepath);
                            ok = mHttpOper.HttpDownFile(transFileMdl);
                        }
                        catch (Exception ex)
                        {
                            ok = false;
                            LogHelper.Instance.Error("传输文件失败\r\n" + ex.Message);
                        }
                        break;

                    case (int)EnumServiceType.FileServer:
                        LogHelper.Instance.Error("不支持的服务器类型");
                        break;
                }
                if (ok)
                {
                    break;
                }
            }
            return ok;
        } 
        #endregion  =========
    }
}
