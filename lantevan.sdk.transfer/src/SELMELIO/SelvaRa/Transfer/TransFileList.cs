/*
 * Keeps a list of transfer jobs and runs them on a bounded set of dedicated worker threads that
 * share one lock. StartTrans adds a job and, unless adding is stopped, marks it Waiting and starts
 * workers. Each worker takes one waiting job at a time under the lock, runs it as a download or
 * upload, raises the finished or failed event, and exits when none is left. SuspendTrans and
 * ResumeTrans move jobs between Waiting, Pause, Canceled and Related and toggle the pause flag
 * that downloads poll.
 */
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
namespace SELMELIO.SelvaRa.Transfer
{
    public partial class TransFileList
    {
        /// <summary>
        /// When true, StartTrans leaves new jobs in Related; SuspendTrans and AbortTrans set it and
        /// ResumeTrans clears it.
        /// </summary>
        private bool mStopAddingTasks;
        private bool isDownloadCompleted;
        private int mMaxThreadCount;
        /// <summary>
        /// Live workers. Entries are added in StartWorkers and removed by each worker itself, both
        /// under objLock, and the count is capped at mMaxThreadCount.
        /// </summary>
        internal List<Thread> mWorkThreads;
        /// <summary>
        /// Incremented with Interlocked because several workers can finish jobs at the same moment.
        /// </summary>
        internal int CompletedCount;
        private readonly object objLock = new object();
        private TransFileCommonHelper mTransHelper;
        private TransferFileModelList mLstTransFiles;
        /// <summary>
        /// When set, StartWorkers starts no thread, each worker exits at its next pick, and running
        /// downloads can read it through a delegate.
        /// </summary>
        private bool mIsAbort;
        private bool misPause;
        public bool IsDownloadCompleted
        {
            set
            {
                isDownloadCompleted = value;
                // Setting true raises both events with a null job, then polls every 200 ms until
                // each worker thread has ended, and only then empties the worker list.
                if (value)
                {
                    if (this.OnTransFileFailed != null)
                    {
                        OnTransFileFailed(this, null);
                    }
                    if (this.OnTransFileFinished != null)
                    {
                        OnTransFileFinished(this, null);
                    }

                    foreach(var item in this.mWorkThreads)
                    {
                        while (item.IsAlive)
                        {
                            Thread.Sleep(200);
                        }
                    }
                    this.mWorkThreads.Clear();
                   
                }
            }
            get { return isDownloadCompleted; }
        }

        public TransferFileModelList LstTransFiles { get { return mLstTransFiles; }     }
        public bool IsAbort
        {
            set { mIsAbort = value; }
        }

        internal event SELMELIO.Utilities.EventHandler<TransferFileModel> OnTransFileFinished;
        internal event SELMELIO.Utilities.EventHandler<TransferFileModel> OnTransFileFailed;

        public TransFileList()
        {
            Init();
        }

        public TransFileList(int threadCount)
        {
            Init();
            // Runs after Init so that it overrides the default of 2 set there.
            mMaxThreadCount = threadCount;
        }

        //-----------------------------------------------------------------------------
        private void Init()
        {
            CompletedCount = 0;
            mStopAddingTasks = false;
            isDownloadCompleted = false;
            mMaxThreadCount = 2;
            mIsAbort = false;
            mWorkThreads = new List<Thread>();
            mTransHelper = new TransFileCommonHelper();
            mLstTransFiles = new TransferFileModelList();

            // This limit is process-wide and applies to the thread pool, which runs the blocking
            // task but not the worker threads here.
            ThreadPool.SetMaxThreads(10, 10);
        }

        //-----------------------------------------------------------------------------
        public void StartTrans(TransferFileModel transFile)
        {
            // Every added job starts in the Related state; it waits for a worker unless the list
            // is stopped (ResumeTrans queues it then).
            transFile.TransState = TransferState.Related;
            mLstTransFiles.Add(transFile);
            if (!mStopAddingTasks)
            {
                transFile.TransState = TransferState.Waiting;
                StartWorkers();
            }
        }

        /// <summary>
        /// Starts workers (up to the thread count) while jobs wait; a worker runs the waiting jobs
        /// one after another and ends when none is left.
        /// </summary>
        private void StartWorkers()
        {
            lock (objLock)
            {
                // Counts a snapshot of the Waiting jobs. For example, with 3 waiting, 1 worker
                // running and a maximum of 2, one thread is started: the count goes 1→2 and the
                // loop stops.
                int waiting = mLstTransFiles.ToArray().Count(t => t.TransState == TransferState.Waiting);
                // The decrement keeps the number of started threads at or below the number of
                // waiting jobs.
                while (!mIsAbort && mWorkThreads.Count < mMaxThreadCount && waiting-- > 0)
                {
                    // Background threads do not keep the process alive.
                    Thread thread = new Thread(ThreadFunc) { IsBackground = true };
                    mWorkThreads.Add(thread);
                    thread.Start();
                }
            }
        }

        internal bool isPause {
            set
            {
                misPause = value;
                /// 暂停->阻塞。
                if (value)
                {
                    // Only a true value starts the blocking walk; resuming just clears the flag,
                    // which running downloads read live.
                    this.threadBlockingFunc();
                }
            }
            get {
                return misPause;
            }
        }

        //-----------------------------------------------------------------------------
        public void SuspendTrans(bool isCancel=false)
        {
            /// 1、不允许再添加任务新任务。
            mStopAddingTasks = true;

            /// 2、不允许执行任务列表中等待的任务。
            foreach (var it in mLstTransFiles.GetAllTransFile())
            {
                /// 只针对等待状态的处理。
                if (it.Value.TransState == TransferState.Waiting)
                {
                    // Only Waiting jobs change here; jobs already held by a worker are left to the
                    // pause walk.
                    if (isCancel)
                    {
                        it.Value.TransState = TransferState.Canceled;
                    }
                    else
                    {
                        it.Value.TransState = TransferState.Pause;
                    }
                }
            }

            /// 3、手动暂停执行中的任务操作。
            /// > （不执行在线程池队列中等待的任务）
            this.isPause = true;
        }
        
        //-----------------------------------------------------------------------------
        public void ResumeTrans(bool isCancel=false )
        {
            /// 1、允许再添加任务新任务。
            mStopAddingTasks = false;

            /// 2、允许执行任务列表中等待的任务。
            if (isCancel)
            {
                foreach (var it in mLstTransFiles.GetAllTransFile())
                {
                    // Canceled jobs return to Waiting only when isCancel is set.
                    if (it.Value.TransState == TransferState.Canceled)
                    {
                        it.Value.TransState = TransferState.Waiting;
                    }
                }
                
            }

            /// 3、手动恢复执行中的任务操作。
            /// > （需启动在线程池队列中排队的任务）
            this.isPause = false;

            // Jobs added while stopped and those held back before a worker took them wait again.
            foreach (var it in mLstTransFiles.GetAllTransFile())
            {
                // A Pause job with no DealFileThread was paused before any worker took it, so it
                // can safely wait again. A paused job still held by a worker keeps its state.
                if (it.Value.TransState == TransferState.Related || (it.Value.TransState == TransferState.Pause && it.Value.DealFileThread == null))
                {
                    it.Value.TransState = TransferState.Waiting;
                }
            }
            StartWorkers();
        }
          
        //-----------------------------------------------------------------------------
        public void AbortTrans()
        {
            // Stops only the queuing of new jobs; running workers and waiting jobs carry on, and
            // the abort flag is set through IsAbort.
            mStopAddingTasks = true;
        }

        //-----------------------------------------------------------------------------
        private void ThreadFunc()
        {
            while(true)
            {
                /// 进入线程池的条件：
                /// 1、等待状态且线程池未超额  2、暂停状态且线程池已超额

                TransferFileModel transFile;
                // A worker that finds nothing to do leaves the list under the lock StartWorkers
                // takes, so a job added meanwhile always finds a worker; a job is taken and marked
                // transferring under it, so no two workers take one job.
                lock (objLock)
                {
                    // An abort makes the pick null, so the worker takes the same exit path as when
                    // the list holds no more jobs.
                    transFile = mIsAbort ? null : mLstTransFiles.PickWaitTransFile();
                    if (transFile == null)
                    {
                        mWorkThreads.Remove(Thread.CurrentThread);
                        return;
                    }
                    // A canceled job is skipped without any state change, and the worker picks
                    // again.
                    if (transFile.TransState == TransferState.Canceled)
                    {
                        Console.Write("不要删去这条Log，否则牛X app会卡死在暂停状态");
                        continue;
                    }
                    else if (transFile.TransState != TransferState.Waiting)
                    {
                        LogTransInfo(transFile);
                        // Any other state is an unexpected pick, so its details are logged before
                        // the worker throws.
                        throw new Exception(transFile.TransState + " -> " + transFile.SrcFullName + " -> " + transFile.UrlPathName);
                    }
                    transFile.TransState = TransferState.Transfering;
                }

                FileTransferWorker mConnectHelp = new FileTransferWorker();
                // Recorded while the job runs. ResumeTrans reads a null value to tell an untaken
                // paused job from one a worker holds.
                transFile.DealFileThread = Thread.CurrentThread;
                switch (transFile.TransType)
                {
                    case TransferType.Download:
                        // Downloads receive delegates, so they see pause and abort changes made
                        // while they run; uploads receive neither.
                        mConnectHelp.Download(transFile, () => misPause, () => mIsAbort);
                        break;
                    case TransferType.Upload:
                        mConnectHelp.Upload(transFile);
                        break;
                }
                transFile.DealFileThread = null;
                // The outcome is read from the state the transfer left. Any other state, such as
                // Pause, raises no event, and the worker moves on to its next pick.
                if (transFile.TransState == TransferState.Completed)
                {
                    Interlocked.Increment(ref CompletedCount);
                    OnTransFileFinished?.Invoke(this, transFile);
                }
                else if (transFile.TransState == TransferState.Failed)
                {
                    OnTransFileFailed?.Invoke(this, transFile);
                }
            }
        }

        //-----------------------------------------------------------------------------
        private void LogTransInfo(TransferFileModel transFile)
        {
            // Writes the job's type, both file names and its state as separate lines.
            Utility.Helper.LogErrorText.TryWriteFileLog("MethodType - " + transFile.TransType  + "\n" + 
                "LocalFileName - " + transFile.SrcFullName + "\n" +
                "RemoteFileName - " + transFile.UrlPathName + "\n" +
                "State - " + transFile.TransState);
        }
    }
}
