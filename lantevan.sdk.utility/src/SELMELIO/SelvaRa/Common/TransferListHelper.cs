using SELMELIO.Logs;
using SELMELIO.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// Holds every queued transfer and runs them on a fixed set of background threads. Once no
    /// entry is waiting or in the Transing state, it reports back on the UI thread.
    /// </summary>
    public class TransferListHelper
    {
        private TransferFileModelList mTransFilesList = new TransferFileModelList();
        //等待队列,文件单个传输完成后，如果有等待队列，启动文件从等待队列中获得
        public TransferFileModelList WaitTransList
        {
            get
            {
                // The list is a snapshot built under the lock, so callers can enumerate it while
                // workers keep changing the shared list. It holds the same model objects, not
                // copies.
                var waitList = new TransferFileModelList();
                lock (objLock)
                {
                    foreach (var t in mTransFilesList.Where(t => t.TransDetailInfo.TransState == TransferState.Wait))
                    {
                        waitList.Add(t);
                    }
                }
                return waitList;
            }
        }

        /// <summary>
        /// Every file on the list, whatever its state (a snapshot of the same model objects); the
        /// manager window shows them.
        /// </summary>
        public TransferFileModelList TransList
        {
            get
            {
                var list = new TransferFileModelList();
                lock (objLock)
                {
                    foreach (var t in mTransFilesList)
                    {
                        list.Add(t);
                    }
                }
                return list;
            }
        }

        //线程队列，最多100个线程，管理从开始到完成的传输过程
        private int mMaxThreadCount = 100;

        private List<Thread> mWorkThreads = new List<Thread>();

        private object objLock = new object();


        public delegate void AllIsFinished();
        public AllIsFinished AllIsFinishedCallBack = null;

        /// <summary>
        /// Called on the worker when one file is done (SingleIsFinishedCallBack) or failed
        /// (SingleFailedCallback).
        /// </summary>
        public delegate void SingleIsFinished(TransferFileModel transFile);
        public SingleIsFinished SingleIsFinishedCallBack = null;
        public SingleIsFinished SingleFailedCallback = null;


        public TransferListHelper()
        {
            Init();
        }

        public TransferListHelper(int threadCount)
        {
            mMaxThreadCount = threadCount;
            Init();
        }

        private void Init()
        {
            // One thread per slot starts at once and loops for the life of the process. They are
            // background threads, so they do not keep the app alive on exit.
            for (int i = 0; i < mMaxThreadCount; i++)
            {
                var workThread = new Thread(new ThreadStart(TransFileFunc))
                {
                    IsBackground = true
                };
                mWorkThreads.Add(workThread);
                workThread.Start();
            }

            mIsAllFinishworker = new BackgroundWorker();

            mIsAllFinishworker.DoWork += MIsAllFinishworker_DoWork;
            mIsAllFinishworker.WorkerReportsProgress = false;
            mIsAllFinishworker.WorkerSupportsCancellation = false;
        }

        public void StartTrans(TransferFileModel transFile)
        {
            // Waiting before it is listed, so the watcher started below counts it.
            transFile.TransDetailInfo.TransState = TransferState.Wait;
            lock (objLock)
            {
                // A file already listed (one started again) is not listed twice; only AbortTrans
                // removes entries.
                if (!mTransFilesList.Contains(transFile))
                    mTransFilesList.Add(transFile);
            }
            // The watcher is started only when it is not already running. It stops once it sees no
            // waiting or Transing entry.
            if (!mIsAllFinishworker.IsBusy)
            {
                mIsAllFinishworker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Holds a waiting file back (Pause) until ResumeTrans; one already transferring goes on.
        /// </summary>
        public void SuspendTrans(TransferFileModel transFile)
        {
            lock (objLock)
            {
                if (transFile.TransDetailInfo.TransState == TransferState.Wait)
                    transFile.TransDetailInfo.TransState = TransferState.Pause;
            }
        }

        /// <summary>
        /// Puts a held-back file in the queue again, in its place.
        /// </summary>
        public void ResumeTrans(TransferFileModel transFile)
        {
            lock (objLock)
            {
                if (transFile.TransDetailInfo.TransState == TransferState.Pause)
                    transFile.TransDetailInfo.TransState = TransferState.Wait;
            }
        }

        /// <summary>
        /// Takes a waiting or held-back file off the list (Canceled).
        /// </summary>
        public void AbortTrans(TransferFileModel transFile)
        {
            lock (objLock)
            {
                if (transFile.TransDetailInfo.TransState == TransferState.Wait || transFile.TransDetailInfo.TransState == TransferState.Pause)
                {
                    transFile.TransDetailInfo.TransState = TransferState.Canceled;
                    mTransFilesList.Remove(transFile);
                }
            }
        }



        //传输单个文件
        private void TransFileFunc()
        {
            while (true)
            {
                TransferFileModel transFile = null;
                lock (objLock)
                {
                    // The state is only read under the lock, not changed. Moving the entry on from
                    // Wait is left to TransFuncAsync.
                    transFile =  mTransFilesList
                        .FirstOrDefault(t =>
                        t.TransDetailInfo.TransState == TransferState.Wait ||
                        t.TransDetailInfo.TransState == TransferState.Transing);
                }
                if (transFile != null)
                {
                    if (transFile.TransFuncAsync())
                    {
                        if (transFile.TransDetailInfo.TransState == TransferState.Failed)
                            SingleFailedCallback?.Invoke(transFile);
                        else
                            SingleIsFinishedCallBack?.Invoke(transFile);
                    }
                }
                else
                {
                    // When nothing is waiting, the thread polls once a second.
                    Thread.Sleep(1000);
                }
            }
        }

        private TransFileCommonHelper mTransHelper = new TransFileCommonHelper();

        private BackgroundWorker mIsAllFinishworker = null;
        private void MIsAllFinishworker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                List<TransferFileModel> curWorkingList;
                lock (objLock)
                {
                    // The list is copied under the lock and counted outside it, so the lock is not
                    // held while the result is checked.
                    curWorkingList = mTransFilesList.Where(t =>
                        t.TransDetailInfo.TransState == TransferState.Transing
                        || t.TransDetailInfo.TransState == TransferState.Wait
                        ).ToList();
                }
                if (curWorkingList.Count == 0)
                {
                    if (AllIsFinishedCallBack != null)
                    {
                        // Invoke runs the callback on the UI thread and blocks this worker until
                        // it returns. It needs Application.Current to be set.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            AllIsFinishedCallBack();
                        }));
                        break;
                    }
                    break;
                }
                Thread.Sleep(200);
            }
        }
    }
}
