/*
 * Downloads one textbook: it fetches and stores the book's resource list, starts jobs for the
 * thumbnail, the shared component files and the page answer data, and queues the book file and the
 * chosen chapters' resource files on one TransFileList. Work runs StartDownloadResources off the
 * caller's thread. UpdateDownloadedProcess then polls the queue and the three workers every 500
 * ms, keeping progress at 98 or below until everything has settled, while a one-second timer
 * computes speed. When the loop ends it sorts the outcome into cancel, success or failure, may ask
 * the user to retry, updates the local database and the server, and starts the next pending
 * instance in the shared TransTextBooksRecords collection. For updates, changed media files are
 * first moved into a backup folder, which CheckAndRemoveBackupData later discards or
 * CheckAndRevertBackupData restores.
 */
using SELMELIO.ZalreMex.Common;
using SELMELIO.SelvaRa.Transfer;
using SELMELIO.Data;
using SELMELIO.Enums;
using SELMELIO.HttpProxy.Files;
using SELMELIO.LocalDB;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using lantevan.sdk.reader.Common;
using lantevan.sdk.utility;
using lantevan.sdk.utility.Paramter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Windows;
using Timer = System.Threading.Timer;

namespace lantevan.sdk.reader.Transfer
{
    public class TBDownloadOperate
    {
        /// <summary>
        /// Path string reported as FromPos in the tracker events that the progress loop raises when
        /// it finishes or is cancelled.
        /// </summary>
        private static readonly string mClassPath = TrackerUtils.GetClassOrMethodFullPath("SELMELIO", "reader",
            "Transfer", "TBDownloadOperate");

        /// <summary>
        /// Static, so every instance shares it: the state check-and-set in StartDownloadResources
        /// is serialized across all books, not just this one.
        /// </summary>
        private static readonly object objLock = new object();

        /// <summary>
        /// Percentage from 0 to 100, recomputed every 500 ms by UpdateDownloadedProgress. It stays
        /// at 98 or below until GetDownloadFinish reports completion, and RetryDownload resets it
        /// to 0.
        /// </summary>
        private int mTransProgress = 0;

        /// <summary>
        /// Only None lets StartDownloadResources proceed. It becomes Downloading on start, Cancel
        /// on abort, and Success when the progress loop ends without the book being removed.
        /// GetNextDownloadBookOperate picks other instances whose state is still None.
        /// </summary>
        private TransferState mTransState = TransferState.None;

        // 教材下载文件操作类
        private SELMELIO.SelvaRa.Common.TextBookFileHelper mTBFileOper = new SELMELIO.SelvaRa.Common.TextBookFileHelper();

        /// <summary>
        /// One queue holds every file this instance downloads through StartTrans, both the book
        /// file and the chapter resources. Progress, speed, completion and failure counts are all
        /// computed from its LstTransFiles. RetryDownload replaces it with a new instance, which
        /// drops the old entries.
        /// </summary>
        private TransFileList mTransFileOper = new TransFileList();

        /// <summary>
        /// Parses the JSON responses in GetUpdateResData and GetPageAnswerRes.
        /// </summary>
        private JsonHelper mJsonOper = new JsonHelper();

        // 教材数据访问类
        private TextbooksDataAccess mTbDAOper = new TextbooksDataAccess();

        private ResourcesDataAccess mResDAOper = new ResourcesDataAccess();

        // 教材下载表数据访问类
        private TransferTextBookDataAccess mTransTbDAOper = new TransferTextBookDataAccess();

        // 教材章节下载数据访问类
        private TransferChaptersDataAccess mTransChaptersDAOper = new TransferChaptersDataAccess();

        // 用户资源数据访问类
        private UserResourceDataAccess mUserResDAOper = new UserResourceDataAccess();

        // 教材下载列表信息
        private TransTextBooksRecords mTansBookRecordsOper = TransTextBooksRecords.SingleInstance;

        // 教材下载是否取消标志
        private bool mIsCancel = false;

        // 教材Id
        private string mTextBookID = string.Empty;

        //教材下载项信息
        private TransferTextbookModel mTransTB = null;

        // 教材相关资源对象列表
        private IEnumerable<ChaptersModel> mBookChapters = null;

        // 教材资源列表
        private ResourcesModelList mLstResMdl = null;

        /// <summary>
        /// Signature of NotifyDownloadCountCallBack. The progress loop invokes it when it ends at
        /// 100% progress or after a cancel.
        /// </summary>
        public delegate void NotifyDownloadCount();

        // 更新下载计数回调
        public NotifyDownloadCount NotifyDownloadCountCallBack = null;

        // 教材下载操作类
        private TransTBInfos mTBInfoMgr = new TransTBInfos();

        // 教材缩略图下载线程
        private BackgroundWorker mDownloadThumbWorker;

        // 教材资源文件下载线程
        private BackgroundWorker mDownloadCommonFileWorker;

        // 教材缩略图下载完成标志
        private bool mDownloadThumbSuccessFlg = false;

        // 教材下载章节资源下载完成标志
        private bool mDownloadCommonFileSuccessFlg = false;

        // 进度计时器：计算实时的下载速度
        private Timer mSpeedTimer = null;

        // 下载速度计时器上次下载的字节数
        private long mBeforFinishSize = 0L;

        // 资源文件下载页面作答文件
        private BackgroundWorker mDownloadAnswerDataWorker;

        // 资源文件下载页面作答文件下载完成标志
        private bool mDownloadAnswerDataSuccessFlg = false;

        /// <summary>
        /// Stores page answer rows. SavePageAnswerResData deletes the book's rows before inserting
        /// the freshly fetched list.
        /// </summary>
        private SELMELIO.Data.TopicResourceDataAccess mTopicResourceDA = new SELMELIO.Data.TopicResourceDataAccess();

        /// <summary>
        /// Static, so only one instance at a time runs the component download. The shared common
        /// folder is checked for existing files inside this lock, so two books never fetch the same
        /// component at once.
        /// </summary>
        private static readonly object mCommonFileLock = new object();

        /// <summary>
        /// Static lock around the IsBusy check and RunWorkerAsync call of the thumbnail worker, so
        /// two callers cannot both see it idle and both start it.
        /// </summary>
        private static readonly object mThumbFileLock = new object();

        /// <summary>
        /// Cancelled by CancelDownloadTextBook. Its token goes to the component task and is thrown
        /// on inside DownLoadResCommonsFiles when a cancel is seen.
        /// </summary>
        private CancellationTokenSource cts = new CancellationTokenSource();

        /// <summary>
        /// Cancelled together with cts; its token goes to the page answer task.
        /// </summary>
        private CancellationTokenSource cts2 = new CancellationTokenSource();
        private CancellationToken ctDownloadApps;
        private CancellationToken ctDownloadAnswer;
        /// <summary>
        /// Handles of the tasks started in StartDownloadResources, which CancelDownloadTextBook
        /// waits on when they are non-null. Each task only calls RunWorkerAsync on its worker, so
        /// the task ends once the worker has started.
        /// </summary>
        private Task downloadApps;
        private Task downloadAnswer;

        /// <summary>
        /// 下载进度百分比
        /// </summary>
        public int TransProgress
        {
            // Read by callers to show progress. The model's own TransProgress follows it but is
            // only ever raised while the loop runs.
            get
            {
                return this.mTransProgress;
            }
        }

        /// <summary>
        /// 下载状态
        /// </summary>
        public TransferState TransState
        {
            get
            {
                return this.mTransState;
            }
        }

        /// <summary>
        /// 下载类型
        /// </summary>
        public int DownloadType
        {
            get;
            set;
        }

        /// <summary>
        /// 取消下载标记
        /// </summary>
        public bool IsCancel
        {
            // Read by the answer and component workers and by DownLoadResCommonsFiles to stop
            // early once CancelDownloadTextBook has run.
            get
            {
                return this.mIsCancel;
            }
        }

        /// <summary>
        /// 教材压缩包下载地址
        /// </summary>
        public string TbZipPath
        {
            // Base path that DownLoadTextBookZip joins with the book id and the PDF suffix to form
            // the source of the book file.
            get;
            set;
        }

        /// <summary>
        /// 教材缩略图下载地址
        /// </summary>
        public string TbThumbPathName
        {
            get;
            set;
        }
        // 更新下载的缩略图
        public RefreshThumb RefreshThumbCallBack
        {
            // Called on the thumbnail worker's thread with the book model and the local thumbnail
            // path, and only when a non-empty path came back.
            get;
            set;
        }

        // 删除本教材表、章节表及其相关文件数据文件
        public RemoveTBFromMyTextBook RemoveTBFromMyTextBookCallBack
        {
            // Called by DealFailTB with the book model when the user declines a retry.
            get;
            set;
        }
        /// <summary>
        /// 是否更新
        /// </summary>
        public bool IsUpdate { get; set; }
        /// <summary>
        /// 书城 马上订购 0 其它 1
        /// </summary>
        internal int Referer { get; set; }

        /// <summary>
        /// Stores the book model, its id and the chapter tree that decides which pages are
        /// downloaded, then wires the three workers. Nothing starts until Work is called.
        /// </summary>
        internal TBDownloadOperate(TransferTextbookModel tranTb, IEnumerable<ChaptersModel> chaptersTree)
        {
            this.mTransTB = tranTb;
            this.mTextBookID = tranTb.ID;
            this.mBookChapters = chaptersTree;

            this.InitDownloadWorker();
        }

        /// <summary>
        /// 初始化下载线程
        /// </summary>
        private void InitDownloadWorker()
        {
            // Each worker lives as long as the instance. The IsBusy checks before RunWorkerAsync
            // avoid the exception BackgroundWorker throws when it is started while busy.
            this.mDownloadThumbWorker = new BackgroundWorker();
            this.mDownloadThumbWorker.DoWork += MDownloadThumbWorker_DoWork;

            this.mDownloadCommonFileWorker = new BackgroundWorker();
            this.mDownloadCommonFileWorker.DoWork += MDownloadCommonFileWorker_DoWork;

            this.mDownloadAnswerDataWorker = new BackgroundWorker();
            this.mDownloadAnswerDataWorker.DoWork += MDownloadAnswerDataWorker_DoWork;
        }

        /// <summary>
        /// 开始下载资源
        /// </summary>
        internal void Work()
        {
            // Runs the start sequence off the caller's thread. RetryDownload and
            // StartNextTBDownload restart instances through this same entry.
            ThreadEx.Run(this.StartDownloadResources);
        }

        /// <summary>
        /// 开始下载资源
        /// </summary>
        private void StartDownloadResources()
        {
            try
            {
                // Reset first, so that the workers and the progress loop of a retried run do not
                // see an earlier cancel.
                this.mIsCancel = false;

                // A cheap check without the lock. The second check inside the lock decides, so two
                // concurrent Work calls lead to a single Downloading run.
                if (this.mTransState != TransferState.None)
                {
                    return;
                }

                lock (TBDownloadOperate.objLock)
                {
                    if (this.mTransState != TransferState.None)
                    {
                        return;
                    }

                    // Once Downloading, GetNextDownloadBookOperate no longer picks this instance.
                    this.mTransState = TransferState.Downloading;
                }

                // The resource list must be fetched and saved before anything is queued. If the
                // web call returns null, the user is asked whether to retry, and this run stops
                // either way.
                if (!this.SaveResourcesInfo(this.mTextBookID))
                {
                    var remove = false;
                    this.DealFailTB(ref remove);
                    return;
                }

                // Holds the changed resources of an update so they can be queued after the book
                // file. It stays null on a normal download.
                List<ResourcesModel> lstUpdateRes = null;
                // Resource files are handled only when both the global ResourceDownload setting
                // and the book's IsDownloadResource are 1. The same pair of checks recurs in the
                // resource methods below.
                if (CommonParamter.Instance.ResourceDownload == 1 &&
                    this.mTransTB.IsDownloadResource == 1)
                {
                    // An update lists only the resources changed since the stored versions, after
                    // moving their old files into a backup. A new download takes the full list for
                    // the book.
                    if (IsUpdate)
                    {
                        this.mLstResMdl = new ResourcesModelList();
                        lstUpdateRes = this.BackupUpdateResData();
                        if (lstUpdateRes != null)
                        {
                            foreach (ResourcesModel model in lstUpdateRes)
                            {
                                this.mLstResMdl.Add(model);
                            }
                        }
                    }
                    else
                    {
                        // Reads back the list that SaveResourcesInfo stored a moment earlier.
                        this.mLstResMdl = this.mTBInfoMgr.GetResourcesByTbid(this.mTextBookID);
                    }
                }

                SELMELIO.Logs.LogHelper.Instance.Debug(
                    string.Format("教材[{0}]开始进行下载。", this.mTextBookID));

                // With resources off, the component flag starts as true: CheckTBIsSuccess requires
                // it, and no component worker will run to set it.
                this.mDownloadThumbSuccessFlg = false;
                if (CommonParamter.Instance.ResourceDownload == 1 &&
                    this.mTransTB.IsDownloadResource == 1)
                {
                    this.mDownloadCommonFileSuccessFlg = false;
                }
                else
                {
                    this.mDownloadCommonFileSuccessFlg = true;
                }

                // 先下载缩略图，保证容容界面顺序
                this.StartDownLoadTextBookThumb();

                // The thumbnail worker starts first, then the component and answer tasks, and only
                // after that are the book file and the resource files queued. All of them run at
                // the same time as the queue.
                this.ctDownloadApps = cts.Token;

                if (CommonParamter.Instance.ResourceDownload == 1 &&
                    this.mTransTB.IsDownloadResource == 1)
                {
                    // The component task is created only when resources are on, so downloadApps
                    // may stay null; CancelDownloadTextBook filters it out.
                    downloadApps = Task.Factory.StartNew(() =>
                    {
                        StartDownloadResCommonsFiles();
                    }, ctDownloadApps);
                }

                ctDownloadAnswer = cts2.Token;
                // Page answer data is downloaded for every book, whether or not resources are on.
                downloadAnswer= Task.Factory.StartNew(() =>
                {
                    StartDownloadAnswerData();
                }, ctDownloadAnswer);

                // 开始下载教材压缩包
                this.DownLoadTextBookZip(this.mTextBookID);

                // In update mode each changed resource is queued once per resource name and with
                // no chapter, so CheckChapterIsDownloadSuccess never links those files to a
                // chapter. Example: two models mapping to the same name queue only the first.
                if (CommonParamter.Instance.ResourceDownload == 1 &&
                    this.mTransTB.IsDownloadResource == 1)
                {
                    if (IsUpdate)
                    {
                        if (lstUpdateRes != null && lstUpdateRes.Count > 0)
                        {
                            List<string> lstFile = new List<string>();
                            foreach (ResourcesModel model in lstUpdateRes)
                            {
                                if (model == null)
                                    continue;

                                string name = this.mTBFileOper.GetResourceName(model);
                                if (!lstFile.Contains(name))
                                {
                                    lstFile.Add(name);
                                    this.DownloadNQResFile(model, null);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Both dictionaries live for one traversal and are shared by every
                        // recursive call. A page or resource name that appears under several
                        // checked chapters is therefore queued once.
                        IDictionary<int, int> dicPageInDownloadProc = new Dictionary<int, int>();
                        Dictionary<string, object> dicPathDownload = new Dictionary<string, object>();//记录参与下载的文件
                        this.DownLoadCheckedChaptersFiles(this.mBookChapters, ref dicPageInDownloadProc, ref dicPathDownload);
                    }
                }

                // The monitoring loop starts only after all queuing is done, so its totals include
                // every queued file. Workers may still be running; GetDownloadFinish waits for
                // them.
                this.UpdateDownloadedProcess();
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("下载教材失败！{StartDownloadResources}。" + ex.ToString());

                // An exception while a cancel is under way is logged, but the user is not asked to
                // retry.
                if (!this.mIsCancel)
                {
                    bool remove = false;
                    this.DealFailTB(ref remove);
                }
            }
        }

        /// <summary>
        /// 终止下载
        /// </summary>
        public void Abort()
        {
            // Sets the cancel flag, cancels both tokens, waits for the start tasks, then aborts
            // the transfer queue. The progress loop sees mIsCancel on its next pass and takes its
            // cancel branch.
            this.CancelDownloadTextBook();
        }

        /// <summary>
        /// 取消下载教材
        /// </summary>
        private void CancelDownloadTextBook()
        {
            // The flag is set before the tokens are cancelled, so a worker that checks IsCancel
            // stops even if it never reads a token.
            this.mIsCancel = true;
            this.cts.Cancel(false);
            this.cts2.Cancel(false);
            // Where drops tasks that were never created, because Task.WaitAll throws on a null
            // element.
            Task.WaitAll(new Task[] { downloadApps, downloadAnswer }.Where(t => t != null).ToArray());
            this.CancelDownloadTextBookByTBId(this.mTextBookID);
        }

        /// <summary>
        /// 下载教材压缩包
        /// </summary>
        /// <param name="tbId">教材Id</param>
        internal void DownLoadTextBookZip(string tbId)
        {
            // Without a local textbook record nothing is queued. No SpecialFlg 1 item can then
            // complete, so CheckTBIsSuccess reports the book as failed.
            var tbMdl = this.mTbDAOper.GetTexbooksInfoByID(tbId);
            if (tbMdl == null)
            {
                return;
            }

            // Size1 becomes the item's FileSize and so adds to the queue total that the progress
            // percentage divides by.
            var tbSize = tbMdl.Size1;

            var fileName = tbId + SdkConstants.PDF_SUFFIX;

            var fPathFileName = Path.Combine(this.TbZipPath, fileName);
            // The destination folder is created here because the queue item writes into it
            // directly.
            var destPath = LantevanPathHelper.GetAesEncPath(CommonParamter.Instance.BookDir53, tbId);
            if (!Directory.Exists(destPath))
            {
                Directory.CreateDirectory(destPath);
            }

            TransferFileModel tfm = new TransferFileModel();
            // SpecialFlg 1 marks this item as the book file. CheckTBIsSuccess requires it to be
            // Completed, and CountTransFailedFiles leaves it out of the count offered for retry.
            tfm.SpecialFlg = 1;
            tfm.FileSize = tbSize;
            tfm.NewName = fileName;
            tfm.UrlPathName = fPathFileName;
            tfm.DestPath = destPath;
            tfm.IsUnZip = false;
            tfm.IsOverride = false;
            tfm.DeviceFlag = DeviceFlags.Server;
            tfm.TransType = TransferType.Download;
            tfm.ShowSpeedFlg = false;

            // Hands the item to the shared queue, whose states the progress loop reads.
            this.mTransFileOper.StartTrans(tfm);
        }

        #region 页面作答数据
        private void StartDownloadAnswerData()
        {
            // A second RunWorkerAsync on a busy worker would throw, so a busy worker is left
            // alone.
            if (this.mDownloadAnswerDataWorker.IsBusy)
            {
                return;
            }

            this.mDownloadAnswerDataWorker.RunWorkerAsync();
        }

        private void MDownloadAnswerDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // maxCount < 1 allows a single attempt: at 0 the loop is entered, the counter becomes
            // 1, and the loop exits whatever the result. A cancel before the attempt skips it and
            // leaves the flag false.
            int maxCount = 0;

            while (this.mDownloadAnswerDataSuccessFlg == false && maxCount < 1)
            {
                if (this.IsCancel)
                {
                    break;
                }

                maxCount++;

                this.mDownloadAnswerDataSuccessFlg = this.DownloadAnswerData(mTextBookID);

                if (this.mDownloadAnswerDataSuccessFlg == true)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 开始下载页面作答数据
        /// </summary>
        /// <param name="tbId">教材Id</param>
        /// <returns>下载状态</returns>
        private bool DownloadAnswerData(string tbId)
        {
            // path stays empty until the download succeeds, so the finally block only deletes a
            // temp file that was actually created.
            string path = string.Empty;
            try
            {
                // null means the list request failed. An empty list means the book has no answer
                // data.
                var lstTopicRes = GetPageAnswerRes(tbId);

                if (lstTopicRes == null)
                    return false;

                // The rows are stored before any file work, so the local table is replaced even if
                // the zip download fails later.
                SavePageAnswerResData(tbId, lstTopicRes);

                TransFileCommonHelper commonTransFile = new TransFileCommonHelper();
                var destPageAnserPath = LantevanPathHelper.GetDataPageAnswerFolder(tbId);

                if (!Directory.Exists(destPageAnserPath))
                {
                    Directory.CreateDirectory(destPageAnserPath);
                }

                // An empty list still counts as success once the book's answer folder exists.
                if (lstTopicRes.Count == 0)
                {
                    //没有答题数据直接返回成功
                    return true;
                }

                var tbZipPath = $@"/pub_cloud/41/{tbId}/{tbId}.zip"; //总数据路径

                // The zip lands in the answer folder under a random .tmp name, so concurrent books
                // do not collide. Decompression writes into that same folder.
                var transFilePath = LantevanPathHelper.GetDataPageAnswerFolder(string.Empty);//保存路径

                var fileName = $@"{Guid.NewGuid():N}.tmp";

                TransferFileModel fileMdl = new TransferFileModel();
                fileMdl.UrlPathName = tbZipPath;
                fileMdl.DestPath = transFilePath;
                fileMdl.NewName = fileName;
                fileMdl.IsUnZip = false;
                fileMdl.IsOverride = false;
                fileMdl.DeviceFlag = DeviceFlags.Server;
                fileMdl.TransType = TransferType.Download;
                fileMdl.ShowSpeedFlg = false;
                if (!commonTransFile.DownloadFile(fileMdl, null))
                {
                    return false;
                }

                path = Path.Combine(transFilePath, fileName);

                // Decompression reads the decrypted stream from FileDecryptedStream, not the raw
                // file bytes.
                using (FileStream sourceStream = File.OpenRead(path))
                using (var destStream = new FileDecryptedStream(sourceStream))
                {
                    SELMELIO.Utilities.DotZipHelper.Decompression(destStream, transFilePath,
                        "pub_cloud/40/", string.Empty);
                }
                return true;
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error(string.Format("下载页面作答数据失败，失败原因:[{0}]",
                    ex));
                return false;
            }
            finally
            {
                // The temp zip is deleted after success, failure or exception alike. File.Exists
                // on the empty starting path returns false, so nothing is deleted before a
                // download has happened.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }
        #endregion

        #region 下载公共文件

        /// <summary>
        /// 开始下载资源公共文件
        /// </summary>
        private void StartDownloadResCommonsFiles()
        {
            if (this.mDownloadCommonFileWorker.IsBusy)
            {
                // Same busy guard as the answer worker, so a second start never throws.
                return;
            }

            this.mDownloadCommonFileWorker.RunWorkerAsync();
        }

        private void MDownloadCommonFileWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Dependencies are gathered once before the single attempt; as with answer data,
            // maxCount < 1 allows one pass. Failure is only logged here. CheckTBIsSuccess reads
            // the flag later and treats the book as failed.
            var relyComponents = this.GetResRelyComponents();

            int maxCount = 0;

            while (this.mDownloadCommonFileSuccessFlg == false && maxCount < 1)
            {
                if (this.IsCancel)
                {
                    break;
                }

                maxCount++;

                this.mDownloadCommonFileSuccessFlg = this.DownLoadResCommonsFiles(relyComponents);

                if (this.mDownloadCommonFileSuccessFlg == true)
                {
                    break;
                }
            }

            if (this.mDownloadCommonFileSuccessFlg == false)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("公共组件下载失败！");
            }
        }

        /// <summary>
        /// 获取资源的依赖组件
        /// </summary>
        /// <returns>依赖组件</returns>
        private List<string> GetResRelyComponents()
        {
            // Collects distinct dependency names from each resource's comma-separated Relys,
            // skipping empty values and the entry "0". Example: Relys "a.zip,0,b.zip" and "b.zip"
            // give [a.zip, b.zip]. mLstResMdl is set in StartDownloadResources before the task
            // starts.
            List<string> lstRelys = new List<string>();
            if (this.mLstResMdl == null || this.mLstResMdl.Count == 0)
            {
                return lstRelys;
            }

            foreach (var resMdl in this.mLstResMdl)
            {
                if (string.IsNullOrEmpty(resMdl.Relys) || resMdl.Relys == "0")
                {
                    continue;
                }

                string[] strRelys = resMdl.Relys.Split(',');
                if (strRelys == null || strRelys.Length == 0)
                {
                    continue;
                }
                else
                {
                    foreach (var strRely in strRelys)
                    {
                        if (!lstRelys.Contains(strRely)
                            && strRely != "0")
                        {
                            lstRelys.Add(strRely);
                        }
                    }
                }
            }

            return lstRelys;
        }

        /// <summary>
        /// 开始下载公共文件
        /// </summary>
        /// <param name="lstRelys">公共文件名</param>
        /// <returns>下载状态</returns>
        private bool DownLoadResCommonsFiles(List<string> lstRelys)
        {
            try
            {
                lock (mCommonFileLock)
                {
                    // No dependencies counts as success, so a book without shared components does
                    // not block CheckTBIsSuccess.
                    if (lstRelys == null || lstRelys.Count < 1)
                    {
                        return true;
                    }

                    // Components go into one common folder shared by all books and are fetched by
                    // file name from the matching server path.
                    string commonFilePath = LantevanPathHelper.GetDataCommonDir("20");
                    string transfilePath = @"pub_cloud/20";
                    // Distinct guards against duplicates from any caller; GetResRelyComponents
                    // already removes them.
                    lstRelys = lstRelys.Distinct().ToList();

                    TransFileCommonHelper commonTransFile = new TransFileCommonHelper();
                    foreach (var fileName in lstRelys)
                    {
                        // If the token is cancelled, ThrowIfCancellationRequested throws and the
                        // catch below turns that into false. If only the flag is set, false is
                        // returned directly.
                        if (IsCancel)
                        {
                            this.ctDownloadApps.ThrowIfCancellationRequested();
                            return false;
                        }

                        // Three names are special-cased: one is skipped, and two are passed to
                        // AppUpdateHelper.UpdateSingleApp instead of being downloaded here. Their
                        // outcome does not affect the return value.
                        if (fileName == "VoiceToolApp.zip")
                        {
                            continue;
                        }
                        else if (fileName == "CharacterCartTool.zip")
                        {
                            AppUpdateHelper.Instance.UpdateSingleApp(AppType.CharacterCart);
                        }
                        else if (fileName == "GGB.tool")
                        {
                            AppUpdateHelper.Instance.UpdateSingleApp(AppType.GeometersSketchpad);
                        }
                        else
                        {
                            TransferFileModel filMdl = new TransferFileModel();
                            filMdl.NewName = fileName;
                            filMdl.DestPath = commonFilePath;
                            filMdl.IsOverride = false;
                            filMdl.TransType = TransferType.Download;
                            filMdl.UrlPathName = Path.Combine(transfilePath, fileName);
                            filMdl.FileName = fileName;
                            filMdl.DeviceFlag = DeviceFlags.Server;
                            filMdl.ShowSpeedFlg = false;

                            // A file already in the common folder is neither downloaded nor
                            // unpacked again, so the first book to fetch a component serves later
                            // ones.
                            if (!File.Exists(Path.Combine(commonFilePath, fileName)))
                            {
                                // One failed download ends the loop with false; components later
                                // in the list are not attempted.
                                if (!commonTransFile.DownloadFile(filMdl, null))
                                {
                                    return false;
                                }

                                // A zip component is unpacked into the common folder unless a
                                // folder named after the file without its extension exists.
                                // Example: x.zip is not extracted when a folder x is present.
                                if (fileName.EndsWith(".zip", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    string relyName =
                                        Path.Combine(commonFilePath, Path.GetFileNameWithoutExtension(fileName));
                                    if (!Directory.Exists(relyName))
                                    {
                                        DotZipHelper.Decompression(Path.Combine(commonFilePath, fileName),
                                            commonFilePath, true);
                                    }
                                }
                            }
                        }
                    }

                    return true;
                }
            }
            catch (System.Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("下载公共组件出错[DownLoadResCommonsFiles]！" + ex.ToString());

                return false;
            }
        }

        #endregion

        /// <summary>
        /// 下载选中章节的文件
        /// </summary>
        /// <param name="treeChapters">章节列表</param>
        /// <param name="dicPageInDownloadProc">参与下载的页面</param>
        /// <param name="dicPathDownload">参与下载的资源路径</param>
        private void DownLoadCheckedChaptersFiles(IEnumerable<ChaptersModel> treeChapters, ref IDictionary<int, int> dicPageInDownloadProc, ref Dictionary<string, object> dicPathDownload)
        {
            // Depth-first, with sub-chapters handled before their parent. Pages covered by a
            // checked sub-chapter are claimed by it, and a checked parent spanning the same pages
            // skips them. An unchecked parent still recurses into its children.
            if (CommonParamter.Instance.ResourceDownload == 1 &&
                this.mTransTB.IsDownloadResource == 1)
            {
                foreach (ChaptersModel chapter in treeChapters)
                {
                    if (chapter.SubChaptersList != null
                        && chapter.SubChaptersList.Count > 0)
                    {
                        this.DownLoadCheckedChaptersFiles(chapter.SubChaptersList, ref dicPageInDownloadProc, ref dicPathDownload);
                    }

                    if (chapter.IsChecked == true)
                    {
                        this.DownLoadChapterFiles(chapter, mLstResMdl, ref dicPageInDownloadProc, ref dicPathDownload);
                    }
                }
            }
        }

        /// <summary>
        /// Queues the resources of each page in the chapter's inclusive page range. Each page is
        /// handled once and each resource name once across the whole traversal, because both
        /// dictionaries are shared by reference.
        /// </summary>
        internal void DownLoadChapterFiles(ChaptersModel chapterModel, IEnumerable<ResourcesModel> lstResources,
            ref IDictionary<int, int> dicPageInDownloadProc, ref Dictionary<string, object> dicPathDownload)
        {
            if (CommonParamter.Instance.ResourceDownload == 1 &&
                this.mTransTB.IsDownloadResource == 1)
            {
                // An empty resource list ends the method here, so a book without resources queues
                // no chapter files.
                if (lstResources == null
                    || lstResources.Count() == 0)
                {
                    return;
                }

                // StartIndex and EndIndex go through Convert.ToInt32 and the range includes both
                // ends. Example: with chapters on pages 3–5 and 5–7, page 5 is taken by whichever
                // chapter is visited first, and the other skips it.
                var startPage = System.Convert.ToInt32(chapterModel.StartIndex);
                var endPage = System.Convert.ToInt32(chapterModel.EndIndex);
                for (int page = startPage; page <= endPage; page++)
                {
                    //章节的起始和终止页码可能重叠
                    if (!dicPageInDownloadProc.ContainsKey(page))
                    {
                        dicPageInDownloadProc[page] = 1;
                        var pageResources = this.mTBFileOper.GetPageResources(page, lstResources);
                        foreach (var resMdl in pageResources)
                        {
                            string resName = this.mTBFileOper.GetResourceName(resMdl);
                            // GetResourceName's result is the dedupe key, so a resource linked to
                            // several pages is queued once, under the first chapter that reached
                            // it.
                            if (!dicPathDownload.ContainsKey(resName))
                            {
                                dicPathDownload.Add(resName, null);
                                this.DownloadNQResFile(resMdl, chapterModel);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues one resource file into the book's data folder, tagged with its chapter. Files
        /// with the .voice format and resources whose Gallery is 6 or 7 are never queued.
        /// </summary>
        private void DownloadNQResFile(ResourcesModel resMdl, ChaptersModel chapterModel)
        {
            if (CommonParamter.Instance.ResourceDownload == 1 &&
                this.mTransTB.IsDownloadResource == 1)
            {
                if (resMdl == null)
                {
                    return;
                }

                if (string.Compare(resMdl.FileFormat, ".voice", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return;
                }

                TransferFileModel fileMdl = new TransferFileModel();

                string dataFodler = LantevanPathHelper.GetAesEncPath("21", this.mTextBookID);

                if (resMdl.Gallery == 7)
                {
                    return;
                }
                if (resMdl.Gallery == 6)
                {
                    return;
                }

                var fullName = mTBFileOper.GetResourceName(resMdl);

                fileMdl.FileSize = resMdl.FileSize;
                // The name from GetResourceName is used as the source path, and its last segment
                // as the local file name.
                fileMdl.UrlPathName = fullName;
                fileMdl.NewName = Path.GetFileName(fullName);
                fileMdl.DestPath = dataFodler;
                fileMdl.IsOverride = false;
                // Chapter resources use DeviceFlags.File. The book file and the components use
                // Server, and the thumbnail uses Res.
                fileMdl.DeviceFlag = DeviceFlags.File;
                fileMdl.ChapterMdl = chapterModel;
                fileMdl.TransType = TransferType.Download;
                fileMdl.ShowSpeedFlg = false;
                //把MP3地址替换为带加密文件的mp4
                var ext = Path.GetExtension(fileMdl.NewName) ?? string.Empty;
                // Only the local NewName takes the mapped extension; UrlPathName keeps the
                // original one.
                if (SELMELIO.Utilities.FileFormat.ExtensionMap.ContainsKey(ext))
                    fileMdl.NewName = Path.ChangeExtension(fileMdl.NewName,
                        SELMELIO.Utilities.FileFormat.ExtensionMap[ext]);
                this.mTransFileOper.StartTrans(fileMdl);

            }
        }

        /// <summary>
        /// A chapter counts as complete only when every sub-chapter is complete and no queued file
        /// that belongs to it by reference is in any state other than Completed.
        /// </summary>
        internal bool CheckChapterIsDownloadSuccess(ChaptersModel chapterModel)
        {
            if (chapterModel == null)
            {
                // A null chapter counts as not complete, which also makes a parent containing a
                // null entry incomplete.
                return false;
            }

            if (chapterModel.SubChaptersList != null)
            {
                foreach (var subChapterModel in chapterModel.SubChaptersList)
                {
                    if (!CheckChapterIsDownloadSuccess(subChapterModel))
                    {
                        return false;
                    }
                }
            }

            // Matching is by reference, so only items queued with this exact ChaptersModel
            // instance count. A chapter with complete sub-chapters and no queued items reports
            // true. Items queued in update mode carry no chapter and are ignored.
            var lstFilter = from o in this.mTransFileOper.LstTransFiles
                            where o.TransState != TransferState.Completed
                                  && o.ChapterMdl == chapterModel
                            select o;
            if (lstFilter.Count() > 0)
            {
                return false;
            }

            return true;
        }

        public void StartDownLoadTextBookThumb()
        {
            // Public entry that can also be called from outside; the static lock and IsBusy check
            // make a repeated call a no-op while the worker runs.
            lock (mThumbFileLock)
            {
                if (mDownloadThumbWorker.IsBusy)
                {
                    return;
                }

                mDownloadThumbWorker.RunWorkerAsync();
            }
        }

        private void MDownloadThumbWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // A do-while with maxCount <= 1 gives at most two attempts: try at 0, try at 1, stop
            // at 2. The callback fires only with a non-empty path, so after two failures nothing
            // is reported.
            var maxCount = 0;

            do
            {
                var result = DownLoadTextBookThumb(this.mTextBookID);
                if (!string.IsNullOrEmpty(result))
                {
                    RefreshThumbCallBack?.Invoke(this.mTransTB, result);
                    return;
                }
                maxCount++;
            } while (maxCount <= 1);
        }
        /// <summary>
        /// 下载缩略图
        /// </summary>
        /// <param name="textBookId"></param>
        /// <returns>本地文件名</returns>
        public static string DownLoadTextBookThumb(string textBookId)
        {
            // Static, so it works without an instance. An existing local thumbnail is returned
            // with no network call.
            var destPath = LantevanPathHelper.GetDataFolderPath("10", textBookId);

            var fileName = Path.Combine(destPath, "1001.JPG");

            if (File.Exists(fileName))
            {
                return fileName;
            }

            // A random suffix gives each call its own temp name, so parallel calls for the same
            // book never write into each other's file or into a half-written final file.
            var tempFileName = fileName + ".dld" + Guid.NewGuid().ToString("N");
            try
            {
                var url = $@"pub_cloud/11/{textBookId}/1001.JPG";

                var tfm = new TransferFileModel();
                tfm.NewName = Path.GetFileName(tempFileName);
                tfm.DestPath = destPath;
                tfm.IsOverride = true;
                tfm.TransType = TransferType.Download;
                tfm.UrlPathName = url;
                tfm.ShowSpeedFlg = false;
                tfm.DeviceFlag = DeviceFlags.Res;
                var commonTransFile = new TransFileCommonHelper();
                if (commonTransFile.DownloadFile(tfm, null))
                {
                    // The temp file is kept only if ImageHelper reads non-empty bitmap info, so a
                    // file that does not read as an image never becomes the thumbnail.
                    if (!SELMELIO.Utilities.ImageHelper.GetBitmapInfo(tempFileName).IsEmpty())
                    {
                        // If another call moved its copy in first, that file is returned and this
                        // temp file is removed by the finally block.
                        if (File.Exists(fileName))
                        {
                            return fileName;
                        }
                        File.Move(tempFileName, fileName);
                        return fileName;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
            finally
            {
                // After a successful Move the temp name no longer exists, so this only removes
                // rejected or failed downloads.
                if (File.Exists(tempFileName))
                {
                    File.Delete(tempFileName);
                }
            }
            // An empty string tells the worker loop that this attempt failed.
            return string.Empty;
        }
        #region 更新下载进度
        /// <summary>
        /// 开始进入更新进度线程
        /// </summary>
        internal void UpdateDownloadedProcess()
        {
            // 开启线程，更新当前下载教材的下载进度
            BackgroundWorker mBcWorker = new BackgroundWorker();
            // The progress loop runs on its own BackgroundWorker. RunWorkerCompleted only logs an
            // exception that escaped it.
            mBcWorker.DoWork += this.UpdateDownloadedProgress;
            mBcWorker.RunWorkerCompleted += BcWorker_RunWorkerCompleted;
            mBcWorker.RunWorkerAsync();

            // 更新下载速度
            mSpeedTimer = new Timer(this.SpeedTimerOnTick, null, 0, 1000);
            this.mBeforFinishSize = 0L;
        }
        /// <summary>
        /// 更新下载进度线程执行完成
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">执行出错：更新下载进度线程中出现错误</param>
        private void BcWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception that ends the loop skips the final state update and the start of the
            // next book; it is only logged.
            if (e.Error != null)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("更新教材下载进度处理线程失败。" + e.Error.ToString());
            }
        }

        /// <summary>
        /// 更新下载线程
        /// </summary>
        /// <param name="sender">发送对象</param>
        /// <param name="e">执行参数对象</param>
        private void UpdateDownloadedProgress(object sender, DoWorkEventArgs e)
        {
            // Without a book model the method returns at once, leaving the state unchanged and not
            // starting the next book.
            if (this.mTransTB == null)
            {
                return;
            }

            // The user id is read once, so the final database update uses the user who was logged
            // in when the loop began.
            var curUserId = CommonParamter.Instance.LoginUserId;

            while (this.mIsCancel == false)
            {
                // 计算资源总数及完成数
                long totalSize = this.GetChaptersResourcesTotalSize();
                long finishedSize = this.GetChaptersResourcesFinishedSize();

                // Progress is the finished bytes over the total bytes of every queued item.
                // Example: 450 of 1000 gives 45, and 995 of 1000 gives 99, shown as 98 until
                // completion is confirmed. The model's value is only raised here, so a ratio that
                // drops as new items join the total does not move it back.
                this.mTransProgress = (int)((double)finishedSize * 1.0f / totalSize * 100);
                this.mTransProgress = this.mTransProgress > 98 ? 98 : this.mTransProgress;
                if (this.mTransProgress > this.mTransTB.TransProgress)
                {
                    this.mTransTB.TransProgress = this.mTransProgress;
                }

                // Completion needs the three workers idle and no queued item in Related, Waiting,
                // Transfering or Pause. Failed and Completed items both count as settled.
                if (this.GetDownloadFinish())
                {
                    this.mTransProgress = 100;
                    this.mTransTB.TransProgress = this.mTransProgress;

                    TrackerManager.Tracker.OnEvent(new EventActivity
                    {
                        ActionId = "jx200219",
                        Passive = this.mTransTB.ID,
                        FromPos = $"{mClassPath}.UpdateDownloadedProgress",
                    });

                    break;
                }
                // Polls every 500 ms. A paused queue keeps the loop running, because paused items
                // count as unfinished.
                Thread.Sleep(500);
            }

            // 停止下载速度计时器
            this.mSpeedTimer.Change(0, 0);
            this.mSpeedTimer = null;

            // remove becomes true only when the user declines a retry in DealFailTB; success and
            // cancel leave it false.
            var isDownloadSuccess = false;
            var remove = false;

            // On cancel the same tracker action as on completion is sent, the state becomes
            // Cancel, and the success checks are skipped.
            if (this.mIsCancel)
            {
                // 取消下载
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "jx200219",
                    Passive = this.mTransTB.ID,
                    FromPos = $"{mClassPath}.UpdateDownloadedProgress",
                });
                this.mTransState = TransferState.Cancel;
                SELMELIO.Logs.LogHelper.Instance.Debug("教材下载被取消！");
            }
            else
            {
                // Success needs the component flag and a completed book file. Failed chapter
                // resources alone do not fail the book; they are offered for retry below.
                isDownloadSuccess = this.CheckTBIsSuccess();
                if (isDownloadSuccess)
                {
                    // 保存教材是否完整
                    if (!this.CheckIsUpdate() || !this.IsUpdate)
                    {
                        // Chapter states are saved unless this is an update with a stored backup
                        // record. CheckAndRemoveBackupData then deletes any backup on another
                        // thread.
                        this.SaveDownloadedChaptersStateToLocal(this.mBookChapters);
                    }
                    this.CheckAndRemoveBackupData();
                }
                else
                {
                    // 处理失败教材
                    if (this.DealFailTB(ref remove))
                    {
                        // 重新下载
                        return;
                    }
                }
            }

            // A successful book still asks about failed resource files (not counting the book
            // file) or failed answer data. Choosing retry restarts the whole book through
            // RetryDownload and skips the completion steps and the next book.
            if (isDownloadSuccess)
            {
                if (this.DealDownloadFailedFiles())
                {
                    this.RetryDownload();
                    return;
                }
                // The server notice and the completion message are sent only when no retry was
                // chosen. DownloadCompleted catches and logs its own errors.
                this.DownloadCompleted(this.mTextBookID, CommonParamter.Instance.LoginUserId);
                //通知登录教材下载完成
                MessageBus.Default.Send(new SdkMessage
                {
                    Command = SdkCommand.LoginDownloadBookFinish,
                    Args = new object[] { this.mTextBookID, IsUpdate },
                },SdkConstants.MESSAGEBUS_TOKEN_BOOK_DOWNLOAD_FINISH);
            }

            // Reached on success and on cancel, since a declined failure sets remove. transState
            // is 1 only at 100% progress. The database row is written only when not cancelled; in
            // both cases mTransState becomes Success and the book leaves the shared download list
            // by DownloadUid.
            if (remove == false)
            {
                var transState = (this.mTransProgress == 100) ? 1 : 0;
                if (!mIsCancel)
                {
                    this.mTransTbDAOper.UpdateTransStateTypeByID(curUserId, this.mTextBookID,
                        transState, this.mTransTB.TransType, this.mTransProgress,this.mTransTB.IsDownloadResource);
                }

                this.mTransState = TransferState.Success;
                this.mTansBookRecordsOper.RemoveDownloadTB(this.mTransTB.DownloadUid);
            }

            // The count callback fires at 100% or after a cancel, which includes a failed book
            // that reached 100 before being removed.
            if (mTransProgress == 100 || mIsCancel)
            {
                //更新下载计数
                this.NotifyDownloadCountCallBack?.Invoke();
            }

            // Starts the next pending book. The retry paths return earlier, because this same
            // instance restarts instead.
            this.StartNextTBDownload();
        }

        /// <summary>
        /// 处理失败教材
        /// </summary>
        /// <param name="bRemoveFlg">教材下载最终状态：true=下载教材失败并且不重试下载</param>
        /// <returns>处理失败教材是否重试，true=下载抛出失败文件后确定重试</returns>
        private bool DealFailTB(ref bool bRemoveFlg)
        {
            // 是否重试
            bool bBookIsRetry = false;

            // The question runs on the UI dispatcher, and Invoke blocks the calling worker thread
            // until the user answers.
            Application.Current.Dispatcher.Invoke(
                        new Action(() =>
                        {
                            bBookIsRetry = CustomMessageBox.Question("当前教材下载失败，是否重试？", "确定", "取消",
                                Application.Current.MainWindow);
                        }));

            // A retry restarts the book at once through Work, so a caller that gets true must take
            // no further steps for this run.
            if (bBookIsRetry)
            {
                // 重试下载
                this.RetryDownload();
                return true;
            }
            else
            {
                // 教材下载失败从我的教材界面删除
                this.RemoveTBFromMyTextBookCallBack?.Invoke(this.mTransTB);
                // Tells UpdateDownloadedProgress to skip the final state update and leave the
                // record in the download list.
                bRemoveFlg = true;
                return false;
            }
        }

        /// <summary>
        /// 重试教材
        /// </summary>
        private void RetryDownload()
        {
            // A new queue drops every earlier item, including completed ones, so totals and
            // failure counts start from zero for the new run.
            this.mTransFileOper = new TransFileList();
            // Back to None, so the guard in StartDownloadResources lets the new run through.
            this.mTransState = TransferState.None;
            if (this.mTransTB != null)
            {
                this.mTransTB.TransProgress = 0;
            }
            this.mTransProgress = 0;

            // 重新开始下载教材
            this.Work();
        }

        /// <summary>
        /// 处理下载失败的文件
        /// </summary>
        /// <returns>是否重试</returns>
        private bool DealDownloadFailedFiles()
        {
            // After a cancel no question is asked and false is returned. Resource failures come
            // first: the answer-data question appears only when no resource file failed.
            bool isRetry = false;
            int dealFileCount = this.CountTransFailedFiles();
            if (!this.mIsCancel)
            {
                //是否有资源文件
                if (dealFileCount > 0)
                {
                    // 获取完成的失败项
                    isRetry = CustomMessageBox.Question("您有" + dealFileCount.ToString() + "个资源文件下载失败，是否重试？");
                }
                else if (!this.mDownloadAnswerDataSuccessFlg)//没有资源文件且页面数据失败
                {
                    isRetry = CustomMessageBox.Question("页面作答数据下载失败，是否重试？");
                }
            }

            return isRetry;
        }

        /// <summary>
        /// 教材下载是否已完成
        /// </summary>
        /// <returns>true = 已完成</returns>
        private bool GetDownloadFinish()
        {
            // A busy worker means its files may not be queued or written yet, so the book is not
            // finished.
            if (this.mDownloadThumbWorker.IsBusy)
            {
                return false;
            }

            if (this.mDownloadCommonFileWorker.IsBusy)
            {
                return false;
            }

            if (this.mDownloadAnswerDataWorker.IsBusy)
            {
                return false;
            }

            // Failed and Completed items are left out, so a finished book can still contain
            // failures, which CheckTBIsSuccess and CountTransFailedFiles examine.
            var transWaittingItems = from o in mTransFileOper.LstTransFiles
                                     where o.TransState == TransferState.Related
                                           || o.TransState == TransferState.Waiting
                                           || o.TransState == TransferState.Transfering
                                           || o.TransState == TransferState.Pause
                                     select o;

            if (transWaittingItems != null
                && transWaittingItems.Count() > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取指定章节列表的资源文件总大小
        /// </summary>
        /// <returns>资源文件总大小</returns>
        private long GetChaptersResourcesTotalSize()
        {
            // The sum of FileSize over every queued item in any state, so failed items stay in the
            // total.
            var totalSize = this.mTransFileOper.LstTransFiles.Sum(transFile => transFile.FileSize);
            return totalSize;
        }

        /// <summary>
        /// 获取指定章节列表资源文件已完成的文件大小
        /// </summary>
        /// <returns>已完成资源文件大小</returns>
        private long GetChaptersResourcesFinishedSize()
        {
            // The sum of FinishedSize, read both by the progress loop and, on its own thread, by
            // the speed timer.
            var lst = mTransFileOper.LstTransFiles;
            return lst.Sum(transFile => transFile.FinishedSize);
        }

        /// <summary>
        /// 存在下载失败的文件
        /// </summary>
        /// <returns>true = 是</returns>
        private bool IsExistsFailed()
        {
            bool result = false;
            // True when at least one queued item, the book file included, is Failed.
            var failedFiles = from o in this.mTransFileOper.LstTransFiles
                              where o.TransState == TransferState.Failed
                              select o;

            if (failedFiles != null
                && failedFiles.Count() > 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 获取当前下载失败的文件个数
        /// </summary>
        /// <returns>下载失败文件个数</returns>
        private int CountTransFailedFiles()
        {
            var transFailedFiles = 0;

            // SpecialFlg 0 leaves out the book file, which is flagged 1, so the number shown to
            // the user counts only items not flagged like it.
            var filterFailedFiles = from o in this.mTransFileOper.LstTransFiles
                                    where o.TransState == TransferState.Failed
                                          && o.SpecialFlg == 0
                                    select o;

            if (filterFailedFiles != null)
            {
                transFailedFiles = filterFailedFiles.Count();
            }

            return transFailedFiles;
        }

        /// <summary>
        /// 检查教材是否下载成功
        /// </summary>
        /// <returns>下载状态：true=下载成功</returns>
        private bool CheckTBIsSuccess()
        {
            // A failed component download fails the whole book, even if the book file completed.
            if (!this.mDownloadCommonFileSuccessFlg)
            {
                return false;
            }

            // True only if some item with SpecialFlg 1, the book file queued by
            // DownLoadTextBookZip, reached Completed.
            var items = from o in this.mTransFileOper.LstTransFiles
                        where o.TransState == TransferState.Completed
                              && o.SpecialFlg == 1
                        select o;

            if (items != null && items.Count() > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否已下载日志统计
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="userId"></param>
        private void DownloadCompleted(string bookId, string userId)
        {
            // 保存用户下载教材
            try
            {
                // Posts the book id, the user id and a 17-digit timestamp v (year down to
                // milliseconds) to SAVE_TEXTBOOK_URL with a 5000 timeout; the remaining
                // HttpPostRequest arguments are passed as shown. The response is only logged.
                var dicParams = new Dictionary<string, string>();
                dicParams.Add("textbookId", bookId);
                dicParams.Add("userId", userId);
                var v = DateTime.Now.ToString(@"yyyyMMddHHmmssfff");
                dicParams.Add("v", v);
                if (Referer == 1)
                {
                    dicParams.Add("u", v);
                }

                var result = WebRequestHelper.HttpPostRequest(WebApiConstants.SAVE_TEXTBOOK_URL, dicParams, 5000, 0, false, true);
                LogHelper.Instance.Debug(result);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("教材下载完成（有可能有失败的资源）提交平台数据{saveMyTextbookToServer}失败！" + ex);
            }
        }

        /// <summary>
        /// 保存教材章节资源下载
        /// </summary>
        /// <param name="treeChapters">章节列表</param>
        private void SaveDownloadedChaptersStateToLocal(IEnumerable<ChaptersModel> treeChapters)
        {
            try
            {
                // Recursive, with sub-chapters saved before their parent. Only checked chapters
                // are considered.
                if (treeChapters == null)
                {
                    return;
                }

                foreach (var m in treeChapters)
                {
                    if (m.SubChaptersList != null)
                    {
                        this.SaveDownloadedChaptersStateToLocal(m.SubChaptersList);
                    }

                    if (m.IsChecked == true)
                    {
                        var result = this.CheckChapterIsDownloadSuccess(m);
                        LogHelper.Instance.Debug(
                            $"教材[{m.TbId}]的章节[{m.ID}]的资源下载结果[{result}][{m.TransferedPercent}]。总字节[{m.TotalSize}]传输字节[{m.TransferedSize}]");
                        //由于【下载教材】展开后，未经下载章节对应资源也未存在本地，只是章节对应字符串未经处理，
                        //所以不能简单只以CheckChapterIsDownloadSuccess为基础，但需要确保【总字节】和【传输字节】的值相同
                        if (result || m.TransferedSize >= m.TotalSize)
                        {
                            // Example: a chapter with TotalSize 2000 and TransferedSize 2000 is
                            // saved even when CheckChapterIsDownloadSuccess returned false.
                            this.SaveChapterState(m);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the remaining chapters and is only logged, so the book's
                // overall result is unaffected.
                LogHelper.Instance.Error("教材下载完成保存章节下载状态失败。" + ex);
            }
        }

        /// <summary>
        /// 保存章节下载完成状态到本地
        /// </summary>
        /// <param name="chapterMdl">章节</param>
        private void SaveChapterState(ChaptersModel chapterMdl)
        {
            var userId = CommonParamter.Instance.LoginUserId;
            // 添加教材章节下载信息
            TransferChapterModel trChapter = new TransferChapterModel();
            trChapter.UserID = userId;
            trChapter.TextBookId = chapterMdl.TbId;
            trChapter.ChapterId = chapterMdl.ID;
            trChapter.TransState = 1;
            // -1 inserts a new row with state 1, 0 updates the row to 1, and any other value
            // leaves the row unchanged. The success log is written in every case.
            var transState = this.mTransChaptersDAOper.GetTransState(userId, chapterMdl.TbId, chapterMdl.ID);
            if (transState == -1)
            {
                this.mTransChaptersDAOper.InsertTransChapterInfo(trChapter);
            }
            else if (transState == 0)
            {
                this.mTransChaptersDAOper.UpdateTransState(userId, chapterMdl.TbId, chapterMdl.ID, 1);
            }

            LogHelper.Instance.Debug(
                $"教材[{chapterMdl.TbId}]的章节[{chapterMdl.ID}]的资源下载状态更新成功。");
        }

        /// <summary>
        /// 更新数据库中下载进度
        /// </summary>
        /// <param name="userId">当前用户Id</param>
        /// <param name="nTransProgress">下载进度</param>
        public void UpdateTransStateTypeByID(string userId, int nTransProgress)
        {
            // Sets the in-memory progress and stores it. CheckAndRevertBackupData uses it to mark
            // a restored book as 100%.
            this.mTransTB.TransProgress = nTransProgress;
            this.mTransTbDAOper.UpdateTransProcessByID(userId, this.mTextBookID, nTransProgress);
        }

        /// <summary>
        /// 取消下载指定教材
        /// </summary>
        /// <param name="tbId">教材Id</param>
        /// <returns>true</returns>
        internal bool CancelDownloadTextBookByTBId(string tbId)
        {
            // IsAbort is set before AbortTrans runs on the queue. The state becomes Cancel, and
            // the method always returns true.
            this.mTransFileOper.IsAbort = true;
            var lstAbort = this.mTransFileOper.LstTransFiles;
            this.mTransFileOper.AbortTrans();

            this.mTransState = TransferState.Cancel;

            return true;
        }

        /// <summary>
        /// 获取教材下载列表中下一本可以开始下载的教材
        /// </summary>
        /// <returns></returns>
        private TBDownloadOperate GetNextDownloadBookOperate()
        {
            TBDownloadOperate downloadOperate = null;
            //查找一个挂起的任务
            if (this.mTansBookRecordsOper.DownloadTBsCollection.Count() > 0)
            {
                // Takes the first instance in the shared records collection whose state is still
                // None. Which book runs next depends on the order of the collection's Values.
                downloadOperate = (from bookInfo in this.mTansBookRecordsOper.DownloadTBsCollection.Values
                                   where bookInfo.TransState == TransferState.None
                                   select bookInfo).FirstOrDefault();
            }

            return downloadOperate;
        }

        /// <summary>
        /// 开始下载下一本教材
        /// </summary>
        private void StartNextTBDownload()
        {
            //查找一个可以开始下载的任务
            var transingTbOper = this.GetNextDownloadBookOperate();
            // Starts at most one pending book per call.
            if (transingTbOper != null)
            {
                transingTbOper.Work();
            }
        }

        /// <summary>
        /// 删除下载任务的所有资源文件
        /// </summary>
        internal void DeleteTBDownloadResFiles()
        {
            // Only empties the queue's list; files on disk are not touched here.
            this.mTransFileOper.LstTransFiles.Clear();
        }

        /// <summary>
        /// 成功下载后清除备份数据
        /// </summary>
        private void CheckAndRemoveBackupData()
        {
            // Runs on another thread, so the caller goes on while backup rows and folders are
            // deleted. The backup id is the book id plus the backup suffix constant, and without a
            // backup textbook record nothing is removed.
            ThreadEx.Run(() =>
            {
                string bakBookId = string.Format(@"{0}{1}", mTextBookID, SELMELIO.LantevanUtility.SdkConstants.SELMELIO_BACKUP_SUFFIX);
                if (!CheckIsUpdate())
                {
                    return;
                }
                TextbooksDataAccess bookDal = new TextbooksDataAccess();
                bookDal.DeleteLocalTextbooks(bakBookId);
                ResourcesDataAccess resDal = new ResourcesDataAccess();
                resDal.DelResourcesByTbid(bakBookId);
                // Deletes the backup copy of each PdfFolders folder, then the data folder, the
                // thumbnail folder and the page answer folder stored under the backup id.
                foreach (var suffix in SELMELIO.LantevanUtility.SdkConstants.PdfFolders.Keys)
                {
                    var dir = SELMELIO.LantevanUtility.LantevanPathHelper.GetAesEncPath(suffix, bakBookId);
                    if (Directory.Exists(dir))
                    {
                        Directory.Delete(dir, true);
                    }
                }
                var dataDir = SELMELIO.LantevanUtility.LantevanPathHelper.GetAesEncPath("21", bakBookId);
                if (Directory.Exists(dataDir))
                {
                    Directory.Delete(dataDir, true);
                }
                var dataSmallDir = SELMELIO.LantevanUtility.LantevanPathHelper.GetDataFolderPath("10", bakBookId);
                if (Directory.Exists(dataSmallDir))
                {
                    Directory.Delete(dataSmallDir, true);
                }
                var pageAnswerDir = SELMELIO.LantevanUtility.LantevanPathHelper.GetDataPageAnswerFolder(bakBookId);

                if (Directory.Exists(pageAnswerDir))
                {
                    Directory.Delete(pageAnswerDir, true);
                }
            });
        }

        #region 失败处理，回滚数据
        internal void CheckAndRevertBackupData()
        {
            // Restores an update's backup after a failure. A textbook record must exist under the
            // backup id; otherwise nothing changes.
            string bakBookId = string.Format(@"{0}{1}", this.mTextBookID, SELMELIO.LantevanUtility.SdkConstants.SELMELIO_BACKUP_SUFFIX);
            if (!CheckIsUpdate())
            {
                return;
            }

            // The current rows are deleted before ResetTextBookID moves the backup rows to the
            // real id, so two sets never share one id.
            TextbooksDataAccess bookDal = new TextbooksDataAccess();
            bookDal.DeleteLocalTextbooks(this.mTextBookID);
            bookDal.ResetTextBookID(bakBookId, this.mTextBookID);

            ResourcesDataAccess resDal = new ResourcesDataAccess();
            resDal.DelResourcesByTbid(this.mTextBookID);
            resDal.ResetTextBookID(bakBookId, this.mTextBookID);
            // Each such folder is replaced as a whole: the current folder is deleted, and the
            // backup folder named with the suffix is moved into its place if present.
            foreach (var suffix in SELMELIO.LantevanUtility.SdkConstants.PdfFolders.Keys)
            {
                var dir = SELMELIO.LantevanUtility.LantevanPathHelper.GetAesEncPath(suffix, this.mTextBookID);
                var backupDir = dir + SELMELIO.LantevanUtility.SdkConstants.SELMELIO_BACKUP_SUFFIX;
                SELMELIO.SelvaRa.Common.ExplorerHelper.DeleteDir(dir);
                if (Directory.Exists(backupDir))
                {
                    Directory.Move(backupDir, dir);
                }
            }
            var dataDir = SELMELIO.LantevanUtility.LantevanPathHelper.GetAesEncPath("21", this.mTextBookID);
            var backupDataDir = dataDir + SdkConstants.SELMELIO_BACKUP_SUFFIX;
            // The data folder is merged, not replaced: each backup file overwrites the file of the
            // same name, and files without a backup stay. The backup folder is deleted afterwards.
            if (Directory.Exists(backupDataDir))
            {
                var dataFiles = Directory.GetFiles(backupDataDir);
                foreach (var dataFile in dataFiles)
                {
                    var name = Path.GetFileName(dataFile);
                    var path = Path.Combine(dataDir, name);
                    SELMELIO.SelvaRa.Common.ExplorerHelper.DeleteFile(path);
                    File.Copy(dataFile, path, true);
                }
            }
            SELMELIO.SelvaRa.Common.ExplorerHelper.DeleteDir(backupDataDir);
            var dataSmallDir = SELMELIO.LantevanUtility.LantevanPathHelper.GetDataFolderPath("10", this.mTextBookID);
            var backupDataSmallDir = dataSmallDir + SELMELIO.LantevanUtility.SdkConstants.SELMELIO_BACKUP_SUFFIX;
            SELMELIO.SelvaRa.Common.ExplorerHelper.DeleteDir(dataSmallDir);
            if (Directory.Exists(backupDataSmallDir))
            {
                Directory.Move(backupDataSmallDir, dataSmallDir);
            }
            //页面作答数据
            var pageAnswerDir = SELMELIO.LantevanUtility.LantevanPathHelper.GetDataPageAnswerFolder(this.mTextBookID);
            var pageAnswerDirBackup = pageAnswerDir + SELMELIO.LantevanUtility.SdkConstants.SELMELIO_BACKUP_SUFFIX;
            SELMELIO.SelvaRa.Common.ExplorerHelper.DeleteDir(pageAnswerDir);
            if (Directory.Exists(pageAnswerDirBackup))
            {
                Directory.Move(pageAnswerDirBackup, pageAnswerDir);
            }
            // The restored book is marked 100% in memory and in the database, and IsShowUpdate is
            // set true on the model.
            this.mTransTB.TransProgress = 100;
            this.UpdateTransStateTypeByID(CommonParamter.Instance.LoginUserId, 100);
            this.mTransTB.IsShowUpdate = true;
        }

        internal bool CheckIsUpdate()
        {
            // An update is recognized by a textbook record under the backup id, not by the
            // IsUpdate property.
            string bakBookId = string.Format(@"{0}{1}", this.mTextBookID, SELMELIO.LantevanUtility.SdkConstants.SELMELIO_BACKUP_SUFFIX);
            TextbooksDataAccess bookDal = new TextbooksDataAccess();
            return bookDal.CheckBookExistByID(bakBookId);
        }
        #endregion
        #endregion

        /// <summary>
        /// 获取教材相关资源信息并保存相关信息到本地
        /// </summary>
        /// <param name="tbId">教材Id</param>
        private bool SaveResourcesInfo(string tbId)
        {
            bool isSuccess = false;
            // Only a null response counts as failure; an empty list is saved and counts as
            // success.
            var lstResources = this.mTBInfoMgr.GetResourcesInfoFromWeb(tbId);
            if (lstResources != null)
            {
                this.mTBInfoMgr.SaveResources(tbId, lstResources);
                isSuccess = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// 暂停下载
        /// </summary>
        /// <returns></returns>
        internal bool SuspendDownloadTb()
        {
            bool result = true;
            try
            {
                // Pausing this queue is followed by starting the next pending book, so another
                // download can run meanwhile. Exceptions are logged, and true is returned
                // regardless.
                mTransFileOper.SuspendTrans();
                StartNextTBDownload();
            }
            catch (Exception error)
            {
                LogHelper.Instance.Error("暂停下载（SuspendDownloadTb）出错：" + error);
            }

            return result;
        }

        /// <summary>
        /// 恢复下载
        /// </summary>
        /// <returns></returns>
        internal bool ResumeDownloadTb()
        {
            bool result = true;
            try
            {
                // Exceptions are logged, and true is returned regardless.
                mTransFileOper.ResumeTrans();
            }
            catch (Exception error)
            {
                LogHelper.Instance.Error("恢复下载（ResumeDownloadTb）出错：" + error);
            }

            return result;
        }

        /// <summary>
        /// 计算实时的下载速度
        /// </summary>
        /// <param name="sender">计算对象</param>
        private void SpeedTimerOnTick(object sender)
        {
            if (mTransTB == null)
            {
                return;
            }

            // The difference from the previous tick, one second earlier, is shown as bytes per
            // second. Example: 524288 then 1048576 finished bytes gives 524288. A zero or negative
            // difference, as after RetryDownload empties the queue, shows zero.
            long currentSize = GetChaptersResourcesFinishedSize();
            long numBetween = currentSize - mBeforFinishSize;
            mBeforFinishSize = currentSize;
            if (numBetween <= 0)
            {
                mTransTB.Speed = TransferSpeedHelper.ConvertToUnitSpeed(0);
            }
            else
            {
                mTransTB.Speed = TransferSpeedHelper.ConvertToUnitSpeed(numBetween);
            }
        }

        private async Task<List<ResourcesModel>> GetUpdateResData(string tbid, string chapterIds, long tbVersion, long resVersion)
        {
            // Returns null unless resources are on, the response is non-empty and its Result
            // equals "110". In that case it returns ReslstData.
            if (CommonParamter.Instance.ResourceDownload == 1 &&
                this.mTransTB.IsDownloadResource == 1)
            {
                var dicParams = new Dictionary<string, string>();
                dicParams["tb_id"] = tbid;
                dicParams["chapter_ids"] = chapterIds;
                dicParams["tb_version"] = tbVersion.ToString();
                dicParams["res_version"] = resVersion.ToString();
                var strUrl = ConfigHelper.WebServerUrl + "textbook/tbrenew.json";
                // Posts with a 30000 timeout and the security key; BackupUpdateResData waits on
                // the task through .Result.
                var str = await HttpHelper.HttpPostAsync(strUrl, dicParams, 30000, SecurityConst.SecurityKey);
                if (!string.IsNullOrEmpty(str))
                {
                    var data = mJsonOper.JsonsDeserialize<TBUpdateDataModel>(str);
                    if (data.Result != "110")
                    {
                        return null;
                    }
                    return data.ReslstData;
                }
            }
            return null;
        }

        /// <summary>
        /// 差异化数据备份工作
        /// </summary>
        private List<ResourcesModel> BackupUpdateResData()
        {
            // Returns null when either setting turns resources off.
            if (CommonParamter.Instance.ResourceDownload == 0
                || (CommonParamter.Instance.ResourceDownload == 1 &&
                    this.mTransTB.IsDownloadResource == 0))
            {
                return null;
            }

            var dic = TBUpdateHelper.GetDownloadChapterId(new List<string> { mTextBookID });
            string chapterIds = string.Empty;

            // If the dictionary is null, chapterIds stays empty; if it lacks the book, TryGetValue
            // sets chapterIds to null.
            dic?.TryGetValue(mTextBookID, out chapterIds);
            // .Result blocks this thread until the request finishes.
            var lstUpdataData = GetUpdateResData(mTextBookID, chapterIds, this.mTransTB.TbVersion, this.mTransTB.ResVersion)?.Result;

            // Resources in DELETED state are dropped, so they are neither backed up nor queued.
            lstUpdataData = lstUpdataData?.Where(a => a.State != SdkConstants.DELETED).ToList();
            if (lstUpdataData != null
                && lstUpdataData.Count > 0)
            {
                string resFolderPath = SELMELIO.LantevanUtility.LantevanPathHelper.GetAesEncPath(SELMELIO.LantevanUtility.SdkConstants.MEDIA, this.mTextBookID);
                string resBackupFolderPath = resFolderPath + SELMELIO.LantevanUtility.SdkConstants.SELMELIO_BACKUP_SUFFIX;
                // Any older backup folder is cleared first, so it holds only files from this
                // update.
                SELMELIO.SelvaRa.Common.ExplorerHelper.DeleteDir(resBackupFolderPath);
                if (!Directory.Exists(resBackupFolderPath))
                {
                    Directory.CreateDirectory(resBackupFolderPath);
                }
                foreach (var resName in lstUpdataData)
                {
                    string fileName = Path.GetFileName(PathHelper.GetConvertPath(resName.FilePath));
                    string backupRes = Path.Combine(resBackupFolderPath, fileName);
                    string srcRes = Path.Combine(resFolderPath, fileName);
                    // Each existing local file of a changed resource is copied to the backup and
                    // then deleted. The update then downloads a fresh copy, and the backup keeps
                    // the previous version.
                    if (File.Exists(srcRes))
                    {
                        File.Copy(srcRes, backupRes, true);
                        SELMELIO.SelvaRa.Common.ExplorerHelper.DeleteFile(srcRes);
                    }
                }
            }

            return lstUpdataData;
        }
        /// <summary>
        /// 获取远端下载数据
        /// </summary>
        /// <param name="tbid"></param>
        /// <returns></returns>
        private List<TopicResourceModel> GetPageAnswerRes(string tbid)
        {
            var dicParams = new Dictionary<string, string>();
            dicParams["tb_id"] = tbid;
            var strUrl = ConfigHelper.WebServerUrl + "tb3/resource/getExaminationList.json";

            // A synchronous POST with a 10000 timeout. A null parse or a Code other than "500110"
            // is logged with its message and returns null, which DownloadAnswerData treats as
            // failure.
            var str = HttpHelper.HttpPost(strUrl, dicParams, 10000, SecurityConst.SecurityKey, true);
            var pageData = mJsonOper.JsonsDeserialize<TopicResourceResultModel>(str);
            if (pageData == null
                || pageData.Code != "500110")
            {
                LogHelper.Instance.Error(
                    $"获取答题数据接口失败，失败消息:[{pageData?.Msg}]。");
                return null;
            }

            return pageData.LstTopicRes;
        }
        /// <summary>
        /// 保存页面下载数据
        /// </summary>
        /// <param name="tbid"></param>
        /// <param name="lstTopicRes"></param>
        private void SavePageAnswerResData(string tbid, List<TopicResourceModel> lstTopicRes)
        {
            if (lstTopicRes == null)
                return;

            // Deletes the book's rows before inserting, so the table holds only the latest list. A
            // null list changes nothing.
            this.mTopicResourceDA.DelTopicRes(tbid);
            this.mTopicResourceDA.InserAllData(lstTopicRes);
        }
    }
}
