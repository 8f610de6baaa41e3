/*
 * Runs a queue of file uploads and downloads on a small pool of background threads. StartTrans
 * adds a model as Waiting and starts a worker if fewer than mMaxThreadCount exist. Each worker in
 * ThreadFunc takes the first Waiting model under objLock, ties it to itself through
 * DealFileThread, and tries the transfer up to twice through TransFileFuncs. It then raises the
 * finished or failed event and loops until nothing waits. SuspendTrans, ResumeTrans and AbortTrans
 * find each worker's current model by that DealFileThread link and act on its ManualReset and
 * TransTimer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.Threading;
using Newtonsoft.Json.Linq;
using System.Threading;
using SELMELIO.Logs;

namespace SELMELIO.ZalreMex.Transfer
{
    public class TransFileList
    {
        #region 成员

        // 最大线程数
        private int mMaxThreadCount = 0;
        // 工作线程
        private List<Thread> mWorkThreads = null;

        // 线程锁
        private object objLock = new object();

        // 传输函数
        private TransFileFuncs mTransFuncs = new TransFileFuncs();

        // 传输文件列表
        private TransferFileModelList mLstTransFiles = null;
        /// <summary>
        /// 传输文件列表
        /// </summary>
        public TransferFileModelList LstTransFiles
        {
            get { return mLstTransFiles; }
        }

        // 绝对终止
        private bool mIsAbort = false;
        /// <summary>
        /// 是否终止
        /// </summary>
        public bool IsAbort
        {
            // The property is write-only. AbortTrans sets the flag to true and nothing here sets
            // it back, so after an abort new workers leave ThreadFunc at once until a caller sets
            // it to false again.
            set { mIsAbort = value; }
        }

        private Common.TransportFinishSize mTransportFinishSize;
        /// <summary>
        /// The setter forwards the callback to mTransFuncs, which is the object the transfers
        /// report finished sizes through. Storing it in mTransportFinishSize alone would not reach
        /// them.
        /// </summary>
        public Common.TransportFinishSize TransportFinishSizeCallBack
        {
            get{
                return mTransportFinishSize;
            }
            set
            {
                mTransportFinishSize = value;
                mTransFuncs.TransportFinishSizeCallBack = mTransportFinishSize;
            }
        }
        #endregion

        #region 绑定事件

        /// <summary>
        /// Raised on the worker thread with a null sender, before the model's state becomes
        /// Completed or Failed.
        /// </summary>
        internal event SELMELIO.Utilities.EventHandler<SELMELIO.Models.TransferFileModel> OnTransFileFinished;
        internal event SELMELIO.Utilities.EventHandler<SELMELIO.Models.TransferFileModel> OnTransFileFailed;

        public delegate void SingleFailModel(SELMELIO.Models.TransferFileModel transModel);
        public delegate void SingleFinishModel(SELMELIO.Models.TransferFileModel transModel);
        #endregion
        #region 构造函数

        /// <summary>Files a textbook download moves at the same time when no count is given.</summary>
        public const int DefaultThreadCount = 3;

        /// <summary>
        /// 构造函数 with DefaultThreadCount threads.
        /// </summary>
        public TransFileList() : this(DefaultThreadCount)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="threadCount">线程数</param>
        public TransFileList(int threadCount)
        {
            // A count of 0 or less means StartTrans never starts a worker, so every added file
            // stays Waiting.
            this.mMaxThreadCount = threadCount;
            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            mLstTransFiles = new TransferFileModelList();
            mWorkThreads = new List<Thread>();
        }
        #endregion

        #region 开始传输
        /// <summary>
        ///  开始传输列表
        /// </summary>
        /// <param name="transFile">文件</param>
        public void StartTrans(SELMELIO.Models.TransferFileModel transFile)
        {
            // A model already in the list, for example a Failed one, is set back to Waiting here.
            // This is how it is queued again without being added twice.
            transFile.TransState = TransferState.Waiting;
            // Under the workers' lock, so a worker that found nothing waiting has either left
            // mWorkThreads already or sees this item.
            lock (objLock)
            {
                if(mLstTransFiles.Contains(transFile) == false)
                {
                    mLstTransFiles.Add(transFile);
                }
                // Example with the default of 3: with two workers busy, a third is started. With
                // three busy none is started, and the new Waiting model is picked up by whichever
                // worker finishes first.
                if (mWorkThreads.Count < mMaxThreadCount )// 有空闲线程
                {
                    Thread thread = new Thread(ThreadFunc);
                    thread.IsBackground = true;
                    if(mWorkThreads.Contains(thread) == false)
                    {
                        mWorkThreads.Add(thread);
                    }
                    thread.Start();
                }
            }

        }
        #endregion

        #region 全部暂停
        /// <summary>
        /// 全部暂停
        /// </summary>
        public void SuspendTrans()
        {
            foreach(var transThread in mWorkThreads)
            {
                // Only a model in an active state is touched. A worker between models, or one
                // whose model is already paused, is skipped.
                var transFile = mLstTransFiles.FirstOrDefault(a => a.DealFileThread == transThread && (a.TransState == TransferState.Downloading || a.TransState == TransferState.Uploading));
                if(transFile != null)
                {
                    // Resetting the ManualReset and stopping the timer pauses the model. Both
                    // calls are null-conditional, so a model lacking either is still marked Pause.
                    transFile.ManualReset?.Reset();
                    transFile.TransTimer?.Change(0, 0);
                    transFile.TransState = TransferState.Pause;
                }
            }
        }
        #endregion

        #region 全部继续
        /// <summary>
        /// 全部继续
        /// </summary>
        public void ResumeTrans()
        {
            foreach (var transThread in mWorkThreads)
            {
                var transFile = mLstTransFiles.FirstOrDefault(a => a.DealFileThread == transThread && a.TransState == TransferState.Pause);
                if (transFile != null)
                {
                    transFile.ManualReset?.Set();
                    // The speed timer is restarted with a 1000 ms period only for models that show
                    // speed.
                    if (transFile.ShowSpeedFlg)
                        transFile.TransTimer?.Change(0, 1000);

                    // The state is restored from the transfer type, because Pause keeps no record
                    // of whether the model was downloading or uploading.
                    switch (transFile.TransType)
                    {
                        case TransferType.Download:
                            transFile.TransState = TransferState.Downloading;
                            break;

                        case TransferType.Upload:
                            transFile.TransState = TransferState.Uploading;
                            break;

                        default:
                            break;
                    }
                }
            }
        }
        #endregion

        #region 全部终止
        /// <summary>
        /// 全部终止
        /// </summary>
        public void AbortTrans()
        {
            mIsAbort = true;
            // Each pass takes element 0 and removes it, so the loop ends when the list is empty.
            // Paused models are included so that a blocked worker is released by Set before its
            // thread is aborted.
            while (mWorkThreads.Count > 0)
            {
                var transThread = mWorkThreads[0];
                var transFile = mLstTransFiles.FirstOrDefault(a => a.DealFileThread == transThread && (a.TransState == TransferState.Downloading || a.TransState == TransferState.Uploading || a.TransState == TransferState.Pause));
                if (transFile != null)
                {
                    transFile.TransState = TransferState.Abort;
                }
                try
                {
                    transFile.ManualReset?.Set();
                    transFile.ManualReset?.Close();
                    transFile.ManualReset?.Dispose();
                    transFile.ManualReset = null;
                    transFile.TransTimer?.Dispose();
                    transFile.TransTimer = null;
                }
                catch { }
                mWorkThreads.Remove(transThread);
                transThread.Abort();
                // Join waits until the aborted thread has ended before the next thread is handled.
                transThread.Join();
            }
            System.GC.Collect();
        }
        #endregion

        #region 线程函数
        // 下载线程函数
        private void ThreadFunc()
        {
            // The flag is checked only between models, so a worker busy on a model does not see it
            // until that model is done.
            while (!mIsAbort)
            {
                TransferFileModel transFileMdl = null;

                lock (objLock)
                {
                    var currThread = Thread.CurrentThread;
                    // The first Waiting model in list order is taken, so models run in the order
                    // StartTrans added them. Holding objLock keeps two workers from taking the
                    // same model.
                    transFileMdl = mLstTransFiles.FirstOrDefault(a => a.TransState == TransferState.Waiting);
                    // 任务已做完
                    if (transFileMdl == null)
                    {
                        if (mWorkThreads.Contains(currThread))
                        {
                            // Leaving the pool frees a slot, so a later StartTrans starts a new
                            // worker.
                            mWorkThreads.Remove(currThread);
                        }
                        break;
                    }

                    LogHelper.Instance.Debug(string.Format("[线程{0}]传输：{1}.{2}.{3}, HashCode={4}.",
                            currThread.ManagedThreadId,
                            transFileMdl.ChapterMdl != null ? transFileMdl.ChapterMdl.TbId : string.Empty,
                            transFileMdl.ChapterMdl != null ? transFileMdl.ChapterMdl.ID : string.Empty,
                            transFileMdl.UrlPathName,
                            transFileMdl.GetHashCode()));

                    // DealFileThread is how SuspendTrans, ResumeTrans and AbortTrans find the
                    // model this worker is handling.
                    transFileMdl.DealFileThread = currThread;

                    switch (transFileMdl.TransType)
                    {
                        case TransferType.Download:
                            transFileMdl.TransState = TransferState.Downloading;
                            break;

                        case TransferType.Upload:
                            transFileMdl.TransState = TransferState.Uploading;
                            break;

                        default:
                            break;
                    }

                }

                bool bSuccess = false;
                // There are up to two attempts. A true result stops the loop, while a false result
                // or a logged exception uses up one attempt.
                for (int i = 0; i < 2; i++) // 尝试2次
                {
                    try
                    {
                        if (transFileMdl != null)
                        {
                            // The dispatch goes by the transfer type, so the second attempt runs
                            // although the failed first one left the state at Failed.
                            switch (transFileMdl.TransType)
                            {
                                case TransferType.Upload:
                                    bSuccess = mTransFuncs.UploadFileFunc(transFileMdl);
                                    break;

                                case TransferType.Download:
                                    bSuccess = mTransFuncs.DownloadFileFunc(transFileMdl);
                                    break;

                                default:
                                    break;
                            }
                        }
                        if (bSuccess)
                        {
                            break;
                        }
                    }
                    catch(Exception ex)
                    {
                        LogHelper.Instance.Error("[TransFileList.ThreadFuc] Exception：" + ex);
                    }
                }

                LogTransInfo(transFileMdl);

                if (bSuccess)
                {
                    // Handlers run before the final state is set, so they see whatever state the
                    // transfer functions left.
                    if (OnTransFileFinished != null)
                    {
                        OnTransFileFinished(null, transFileMdl);
                    }
                    transFileMdl.TransState = TransferState.Completed;
                }
                else
                {
                    if (OnTransFileFailed != null)
                    {
                        OnTransFileFailed(null, transFileMdl);
                    }
                    transFileMdl.TransState = TransferState.Failed;
                }
                // Clearing the link means pause, resume and abort no longer find this model
                // through the thread.
                transFileMdl.DealFileThread = null;
            }
        }

        private void LogTransInfo(TransferFileModel transFile)
        {
            if (transFile == null)
                return;

            StringBuilder sbInfo = new StringBuilder();
            // The logged result is FinishedSize >= FileSize, not bSuccess. For example, FileSize
            // 100 with FinishedSize 100 logs True, and FileSize 0 always logs True.
            sbInfo.AppendFormat("Thread={0}, {1}:{2}:{3}, 传输结果：{4}，文件大小：{5}，已传过文件大小：{6}.",
                System.Threading.Thread.CurrentThread.ManagedThreadId,
                transFile.ChapterMdl != null ? transFile.ChapterMdl.TbId : string.Empty,
                transFile.ChapterMdl != null ? transFile.ChapterMdl.ID : string.Empty,
                transFile.UrlPathName,
                transFile.FinishedSize >= transFile.FileSize, 
                transFile.FileSize, 
                transFile.FinishedSize);
            // Chapter totals are logged as empty text when the model has no chapter.
            sbInfo.AppendFormat("章节大小(byte)：{0}，传输过文件大小：{1}.",
                transFile.ChapterMdl != null ? transFile.ChapterMdl.TotalSize.ToString() : string.Empty,
                transFile.ChapterMdl != null ? transFile.ChapterMdl.TransferedSize.ToString() : string.Empty);
            LogHelper.Instance.Debug(sbInfo.ToString());
        }
        #endregion
    }//end_class
}
