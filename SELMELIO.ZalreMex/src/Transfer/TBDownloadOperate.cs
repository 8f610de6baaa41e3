/*
 * Downloads one textbook and the resources of its checked chapters, then reports progress and
 * passes control to the next queued book. Work hands StartDownloadResources to ThreadEx.Run. That
 * method moves the state from Waiting to Transfering under a lock shared by all instances, then
 * fetches resource metadata. It then starts two BackgroundWorkers, one for the cover thumbnail and
 * one for the shared dependency files, and queues the book file plus every page resource on a
 * TransFileList. A third worker polls that list every 500 ms while a one-second timer computes
 * speed. When the list settles, the worker decides between success, retry and removal, updates the
 * database and records, and starts the next Waiting instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.ComponentModel;

using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.Data;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.Logs;
using SELMELIO.Threading;
using SELMELIO.ZalreMex.Model;
using SELMELIO.Enums;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Windows;
using SELMELIO.Utilities;
using SELMELIO.ZaldeNix;
using SELMELIO.DataAnalytics.Cmd;

namespace SELMELIO.ZalreMex.Transfer
{
    /// <summary>
    /// One instance drives one book through Waiting, Transfering and then Pause or Completed;
    /// instances find each other through the TransTextBooksRecords singleton.
    /// </summary>
    public class TBDownloadOperate
    {
        /// <summary>
        /// Percentage from 0 to 100; while transfers are still running it is held at 98 or below,
        /// and it becomes 100 only when the polling worker sees every entry settle.
        /// </summary>
        private int mTransProgress;
        private SELMELIO.Models.TransferState mTransState;
        /// <summary>
        /// Set by Abort and cleared at the start of each run; the polling loop, the failure prompts
        /// and the exception handler all check it.
        /// </summary>
        private bool mIsCancel;

        private TextBookFileHelper mTBFileOper = new TextBookFileHelper();
        /// <summary>
        /// Holds every queued transfer entry for this run; all progress, speed, finish and success
        /// checks read its LstTransFiles, and RetryDownload replaces it with a fresh list.
        /// </summary>
        private TransFileList mTransFileOper = new TransFileList();
        private HttpHelper mHttpOper = new HttpHelper();
        private JsonHelper mJsonOper = new JsonHelper();

        private TextbooksDataAccess mTbDAOper = new TextbooksDataAccess();
        private ResourcesDataAccess mResDAOper = new ResourcesDataAccess();

        private TransferTextBookDataAccess mTransTbDAOper = new TransferTextBookDataAccess();
        private TransferChaptersDataAccess mTransChaptersDAOper = new TransferChaptersDataAccess();
        private UserResourceDataAccess mUserResDAOper = new UserResourceDataAccess();

        private String mTextBookID;
        private TransferTextbookModel mTransTB;
        private IEnumerable<ChaptersModel> mBookChapters;
        private YResourcesModelList mLstResMdl;
        /// <summary>
        /// Static, so one lock serialises the Waiting-to-Transfering check for every instance, not
        /// just this one.
        /// </summary>
        private static readonly object objLock = new object();

        /// <summary>
        /// Invoked by the polling worker once the book reaches 100 or has been canceled.
        /// </summary>
        public DownloadTbFinished DownLoadTbFinishedCallBack;

        /// <summary>
        /// Shared registry of queued books; StartNextTBDownload picks the next book from it, and a
        /// finished book removes itself from it.
        /// </summary>
        private TransTextBooksRecords mTansBookRecordsOper = TransTextBooksRecords.SingleInstance;

        private TransTBInfos mTBInfoMgr = new TransTBInfos();

        private BackgroundWorker mDownloadThumbWorker;
        private BackgroundWorker mDownloadCommonFileWorker;
        /// <summary>
        /// These two flags are reset before each run and set by the worker threads;
        /// CheckTBIsSuccess fails the book unless both are true.
        /// </summary>
        private bool mDownloadThumbSuccessFlg = false;
        private bool mDownloadCommonFileSuccessFlg = false;
        private System.Threading.Timer mSpeedTimer;
        /// <summary>
        /// Finished byte count at the previous speed tick; SpeedTimerOnTick subtracts it from the
        /// current total.
        /// </summary>
        private long mBeforFinishSize = 0;
        /// <summary>
        /// Static, so at most one instance downloads the shared dependency files at a time, which
        /// keeps two books from fetching the same file into the same folder at once.
        /// </summary>
        private static readonly object mCommonFileLock = new object();
        private int _DownloadType;
        private string _TbZipPath;
        private string _TbThumbPathName;
        private RefreshThumb _RefreshThumbCallBack;
        private RemoveTBFromMyTextBook _RemoveTBFromMyTextBookCallBack;

        public int TransProgress { get { return mTransProgress; } }
        public SELMELIO.Models.TransferState TransState { get { return mTransState; } }
        public int DownloadType { get { return _DownloadType; } set { _DownloadType = value; } }
        public bool IsCancel { get { return mIsCancel; } }
        public string TbZipPath { get { return _TbZipPath; } set { _TbZipPath = value; } }
        public string TbThumbPathName { get { return _TbThumbPathName; } set { _TbThumbPathName = value; } }
        public RefreshThumb RefreshThumbCallBack { get { return _RefreshThumbCallBack; } set { _RefreshThumbCallBack = value; } }
        public RemoveTBFromMyTextBook RemoveTBFromMyTextBookCallBack { get { return _RemoveTBFromMyTextBookCallBack; } set { _RemoveTBFromMyTextBookCallBack = value; } }

        /// <summary>
        /// Only stores its inputs and creates the workers; nothing is downloaded until Work is
        /// called.
        /// </summary>
        public TBDownloadOperate(SELMELIO.Models.TransferTextbookModel tranTb, IEnumerable<ChaptersModel> chaptersTree)
        {
            mTransTB = tranTb;
            mTextBookID = tranTb.ID;
            mBookChapters = chaptersTree;
            InitDownloadWorker();
        }

        #region download
        /// <summary>
        /// The workers are built once per instance and reused on retries; each Start method checks
        /// IsBusy first, because RunWorkerAsync throws InvalidOperationException on a worker that
        /// is still running.
        /// </summary>
        private void InitDownloadWorker()
        {
            mDownloadThumbWorker = new BackgroundWorker();
            mDownloadThumbWorker.DoWork += MDownloadThumbWorker_DoWork;
            mDownloadCommonFileWorker = new BackgroundWorker();
            mDownloadCommonFileWorker.DoWork += MDownloadCommonFileWorker_DoWork;
        }

        public void Work()
        {
            ThreadEx.Run(StartDownloadResources);
        }

        /// <summary>
        /// Order matters here: the success flags are reset before the workers start, because each
        /// worker's loop only runs while its flag is false; metadata must be saved before
        /// GetResourcesByTbid reads it back; UpdateDownloadedProcess comes last so the list already
        /// has entries when polling begins.
        /// </summary>
        private void StartDownloadResources()
        {
            try
            {
                mIsCancel = false;
                // The check outside the lock lets calls on a book that is already running return
                // without locking; the repeat inside the lock guarantees that only one caller
                // moves the state from Waiting to Transfering.
                if (mTransState != SELMELIO.Models.TransferState.Waiting)
                {
                    return;
                }
                lock (objLock)
                {
                    if (mTransState != SELMELIO.Models.TransferState.Waiting)
                    {
                        return;
                    }
                    this.mTransState = SELMELIO.Models.TransferState.Transfering;
                }
                LogHelper.Instance.Debug($"保存教材资源信息，教材ID：{mTextBookID}");
                // SaveResourcesInfo fails only when the web call returns null; DealFailTB then
                // asks the user, and a true result means a retry has already been started.
                if (!SaveResourcesInfo(mTextBookID))
                {
                    bool bFlg = false;
                    if (!DealFailTB(ref bFlg))
                    {
                        // As at the end of a download: the record goes with the book in
                        // RemoveTBFromMyTextBookCallBack, and the next queued book starts.
                        this.mTransState = SELMELIO.Models.TransferState.Completed;
                        StartNextTBDownload();
                    }
                    return;
                }
                LogHelper.Instance.Debug($"根据指定教材ID获取教材所有资源信息，教材ID：{mTextBookID}");
                // Read back from local storage; both the dependency worker and the chapter walk
                // use this list.
                mLstResMdl = mTBInfoMgr.GetResourcesByTbid(mTextBookID);
                LogHelper.Instance.Debug($"开始下载支撑资源文件和缩略图，教材ID：{mTextBookID}");
                mDownloadThumbSuccessFlg = false;
                mDownloadCommonFileSuccessFlg = false;
                // Both workers only read mTextBookID and mLstResMdl, so they may run alongside the
                // queuing steps below.
                StartDownLoadTextBookThumb(mTextBookID);
                StartDownloadResCommonsFiles();
                DownLoadTextBookZip(mTextBookID);
                // Passed through the whole chapter walk, so each page and each resource path is
                // queued at most once for the book, even when chapters share pages.
                IDictionary<int, int> dicPageInDownloadProc = new Dictionary<int, int>();
                Dictionary<String, object> dicPathDownload = new Dictionary<string, object>();
                DownLoadCheckedChaptersFiles(mBookChapters, ref dicPageInDownloadProc, ref dicPathDownload);
                UpdateDownloadedProcess();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("下载资源文件出错：" + ex.ToString());
                // A canceled run can throw as its transfers are aborted; no failure prompt is
                // shown in that case.
                if (!mIsCancel)
                {
                    bool bFlg = false;
                    DealFailTB(ref bFlg);
                }
            }
        }

        /// <summary>
        /// Sets the cancel flag before aborting, so the polling worker takes the Pause branch and
        /// does not treat the aborted entries as failures.
        /// </summary>
        public void Abort()
        {
            CancelDownloadTextBook();
        }

        private void CancelDownloadTextBook()
        {
            this.mIsCancel = true;
            CancelDownloadTextBookByTBId(this.mTextBookID);
        }

        /// <summary>
        /// Queues the book's main file with SpecialFlg 1; CheckTBIsSuccess requires this entry to
        /// be Completed, so when no textbook record exists nothing is queued and the book cannot
        /// succeed.
        /// </summary>
        public void DownLoadTextBookZip(String tbId)
        {
            TextbookModel textBook = mTbDAOper.GetTexbooksInfoByID(tbId);
            if (null == textBook)
            {
                return;
            }
            Int64 TotalSize = textBook.Size1;
            // The file name is the book id followed by ApplicationConsts.PDF_SUFFIX; it is looked
            // for under TbZipPath and stored in the book's XAesEnc folder.
            String strZipPath = String.Format("{0}{1}", tbId, SELMELIO.ZaldeNix.ApplicationConsts.PDF_SUFFIX);
            String strPath = Path.Combine(this.TbZipPath, strZipPath);
            String strDesPath = UtilityHelper.GetAesEncPath("XAesEnc", tbId);
            if (!Directory.Exists(strDesPath))
            {
                Directory.CreateDirectory(strDesPath);
            }
            TransferFileModel transFile = new TransferFileModel();
            // The 1 marks this as the book's main file: CountTransFailedFiles leaves it out of the
            // failed-file count, and CheckTBIsSuccess looks only at it.
            transFile.SpecialFlg = 1;
            transFile.FileSize = TotalSize;
            transFile.NewName = strZipPath;
            transFile.UrlPathName = strPath;
            transFile.DestPath = strDesPath;
            transFile.IsUnZip = false;
            transFile.IsOverride = false;
            transFile.DeviceFlag = SELMELIO.Models.DeviceFlags.InternalStorage;
            transFile.TransType = SELMELIO.Models.TransferType.Download;
            transFile.ShowSpeedFlg = false;
            this.mTransFileOper.StartTrans(transFile);
        }

        /// <summary>
        /// 开启--启动下载支撑资源文件线程
        /// </summary>
        private void StartDownloadResCommonsFiles()
        {
            // A run that is still busy is left alone; it sets the same shared flag.
            if (mDownloadCommonFileWorker.IsBusy)
            {
                return;
            }
            mDownloadCommonFileWorker.RunWorkerAsync();
        }

        /// <summary>
        /// 下载资源依赖的资源
        /// </summary>
        private void MDownloadCommonFileWorker_DoWork(Object sender, DoWorkEventArgs e)
        {
            // The loop makes exactly one attempt, because nCount reaches 1 after the first pass;
            // the flag it sets is read by CheckTBIsSuccess.
            List<String> lstRelys = GetResRelyComponents();
            int nCount = 0;
            while (!this.mDownloadCommonFileSuccessFlg && nCount < 1)
            {
                nCount++;
                this.mDownloadCommonFileSuccessFlg = DownLoadResCommonsFiles(lstRelys);
                if (this.mDownloadCommonFileSuccessFlg)
                {
                    LogHelper.Instance.Debug($"下载支撑文件成功，教材ID：{mTextBookID}");
                    break;
                }
            }
            if (!this.mDownloadCommonFileSuccessFlg)
            {
                LogHelper.Instance.Error($"下载支撑文件失败");
            }
        }

        /// <summary>
        /// 获取资源依赖的资源
        /// </summary>
        /// <returns></returns>
        private List<String> GetResRelyComponents()
        {
            // Collects the distinct dependency names from the comma-separated Relys field of each
            // resource, skipping "-1"; for example Relys values "a.zip,b.js", "-1" and "b.js" give
            // the list a.zip, b.js.
            List<String> lstRelys = new List<String>();
            if (null == mLstResMdl || mLstResMdl.Count == 0)
            {
                return lstRelys;
            }
            foreach (YResourcesModel item in this.mLstResMdl)
            {
                if (String.IsNullOrEmpty(item.Relys) || item.Relys == "-1")
                {
                    continue;
                }
                String[] arrRelys = item.Relys.Split(',');
                if (null == arrRelys || arrRelys.Length == 0)
                {
                    continue;
                }
                foreach (String rely in arrRelys)
                {
                    // Contains is a linear search, so the first occurrence wins and the order of
                    // first appearance is kept.
                    if (lstRelys.Contains(rely) || rely == "-1")
                    {
                        continue;
                    }
                    lstRelys.Add(rely);
                }
            }
            return lstRelys;
        }

        /// <summary>
        /// 下载支撑资源文件
        /// </summary>
        /// <param name="lstRelys"></param>
        /// <returns></returns>
        private bool DownLoadResCommonsFiles(List<String> lstRelys)
        {
            try
            {
                // Held for the whole loop, so a second book waits and then sees the files this one
                // already saved.
                lock (mCommonFileLock)
                {
                    // No dependencies count as success, so a book without them does not fail
                    // CheckTBIsSuccess on this account.
                    if (null == lstRelys || lstRelys.Count < 1)
                    {
                        return true;
                    }

                    String strDataPath = UtilityHelper.GetDataFolderPath(Path.Combine("XAesEnc", ApplicationConsts.DIR_CommonRes));
                    // Each dependency name is joined to this base address to form its download
                    // address.
                    String strWebPath = "http://img01.publisher.example/recite/maincontent/maincontent_common/";

                    lstRelys = lstRelys.Distinct().ToList();
                    TransFileFuncs transMgr = new TransFileFuncs();
                    foreach (String rely in lstRelys)
                    {
                        TransferFileModel transFile = new TransferFileModel();
                        transFile.NewName = rely;
                        transFile.DestPath = strDataPath;
                        transFile.IsOverride = false;
                        transFile.TransType = SELMELIO.Models.TransferType.Download;
                        String strUrlPathName = Path.Combine(strWebPath, rely);
                        transFile.UrlPathName = strUrlPathName;
                        transFile.FileName = rely;
                        transFile.DeviceFlag = SELMELIO.Models.DeviceFlags.InternalStorage;
                        transFile.ShowSpeedFlg = false;
                        // Rejects a name that resolves outside the common folder, such as one
                        // containing "..", and moves on to the next name without failing the
                        // batch.
                        if (!IsPathInFolder(strDataPath, Path.Combine(strDataPath, rely)))
                        {
                            LogHelper.Instance.Error("支撑资源文件名无效：" + rely);
                            continue;
                        }
                        // An existing file is not downloaded again, and the extraction step below
                        // is skipped as well, so an archive is only unpacked right after a fresh
                        // download.
                        if (File.Exists(Path.Combine(strDataPath, rely)))
                        {
                            continue;
                        }
                        // The first failed download ends the batch with false; later names are
                        // left for the next run, which skips the files already saved.
                        if (!transMgr.DownloadFileFunc(transFile))
                        {
                            return false;
                        }
                        if (rely.EndsWith(ApplicationConsts.ZIP_SUFFIX, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // An archive is unpacked into the common folder unless a folder named
                            // after it without its extension already exists; for a.zip that folder
                            // is a.
                            String strFolder = Path.Combine(strDataPath, Path.GetFileNameWithoutExtension(rely));
                            if (Directory.Exists(strFolder))
                            {
                                continue;
                            }
                            DotZipHelper.Decompression(Path.Combine(strDataPath, rely), strDataPath, false);
                        }
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("下载支撑资源文件出错：" + ex);
                return false;
            }
        }

        /// <summary>
        /// Appends one separator to the normalised folder, so a folder "D:\root" does not accept
        /// "D:\root2\x"; "D:\root\..\x.zip" resolves to "D:\x.zip" and fails the prefix test.
        /// </summary>
        private static bool IsPathInFolder(String folder, String path)
        {
            String fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            String fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 下载勾选章节文件
        /// </summary>
        /// <param name="treeChapters"></param>
        private void DownLoadCheckedChaptersFiles(IEnumerable<ChaptersModel> treeChapters, ref IDictionary<int, int> dicPageInDownloadProc, ref Dictionary<String, object> dicPathDownload)
        {
            // Depth-first: subchapters are queued before their parent, and a parent's own
            // IsChecked decides whether its own page range is queued, whatever its children's
            // state.
            foreach (ChaptersModel chapterModel in treeChapters)
            {
                if (null != chapterModel.SubChaptersList && chapterModel.SubChaptersList.Count > 0)
                {
                    DownLoadCheckedChaptersFiles(chapterModel.SubChaptersList, ref dicPageInDownloadProc, ref dicPathDownload);
                }
                // Because of the shared page dictionary, a checked parent over pages 1–5 whose
                // checked subchapter covers pages 3–4 only queues pages 1, 2 and 5, and those
                // entries carry the parent as ChapterMdl.
                if (true == chapterModel.IsChecked)
                {
                    DownLoadChapterFiles(chapterModel, this.mLstResMdl, ref dicPageInDownloadProc, ref dicPathDownload);
                }
            }
        }

        /// <summary>
        /// 下载章节里的内容
        /// </summary>
        /// <param name="chapterModel"></param>
        public void DownLoadChapterFiles(SELMELIO.Models.ChaptersModel chapterModel, IEnumerable<SELMELIO.ZalreMex.Model.YResourcesModel> lstResources, ref IDictionary<int, int> dicPageInDownloadProc, ref Dictionary<String, object> dicPathDownload)
        {
            // The range is inclusive at both ends; when the start is greater than the end, no
            // pages are queued.
            Int32 nStartPage = Convert.ToInt32(chapterModel.StartIndex);
            Int32 nEndPage = Convert.ToInt32(chapterModel.EndIndex);
            for (Int32 pageIdx = nStartPage; pageIdx <= nEndPage; pageIdx++)
            {
                // A page already handled by an earlier chapter is skipped entirely, so its
                // resources stay tagged with that earlier chapter.
                if (dicPageInDownloadProc.ContainsKey(pageIdx))
                {
                    continue;
                }
                dicPageInDownloadProc[pageIdx] = 1;
                IEnumerable<YResourcesModel> lstPageResources = this.mTBFileOper.GetPageResources(pageIdx, lstResources);
                foreach (var resource in lstPageResources)
                {
                    String urlPathName = this.mTBFileOper.GetResourceName(resource);
                    // Several pages can point at the same resource; only the first page queues it.
                    if (dicPathDownload.ContainsKey(urlPathName))
                    {
                        continue;
                    }
                    dicPathDownload.Add(urlPathName, null);
                    String strDesPath = UtilityHelper.GetAesEncPath("XAesEnc", mTextBookID);
                    TransferFileModel transFile = new TransferFileModel();
                    transFile.FileSize = resource.FileSize;
                    transFile.UrlPathName = urlPathName;
                    transFile.NewName = Path.GetFileName(urlPathName);
                    transFile.DestPath = strDesPath;
                    transFile.IsOverride = false;
                    transFile.DeviceFlag = SELMELIO.Models.DeviceFlags.ExternalStorage;
                    transFile.ChapterMdl = chapterModel;
                    transFile.TransType = SELMELIO.Models.TransferType.Download;
                    transFile.ShowSpeedFlg = false;
                    // Resources whose extension appears in FileFormat.ExtensionMap are saved under
                    // the mapped extension; the download address keeps the original name.
                    String ext = Path.GetExtension(transFile.NewName) ?? string.Empty;
                    if (FileFormat.ExtensionMap.ContainsKey(ext))
                    {
                        transFile.NewName = Path.ChangeExtension(transFile.NewName, FileFormat.ExtensionMap[ext]);
                    }
                    this.mTransFileOper.StartTrans(transFile);
                }
            }
        }

        /// <summary>
        /// 检查章节是否下载成功
        /// </summary>
        /// <param name="chapterModel"></param>
        /// <returns></returns>
        public bool CheckChapterIsDownloadSuccess(SELMELIO.Models.ChaptersModel chapterModel)
        {
            // A chapter succeeds only when every subchapter succeeds and no entry tagged with it
            // is in any state other than Completed; a chapter with no tagged entries counts as
            // successful.
            if (null == chapterModel)
            {
                return false;
            }
            if (null != chapterModel.SubChaptersList)
            {
                foreach (ChaptersModel item in chapterModel.SubChaptersList)
                {
                    if (!CheckChapterIsDownloadSuccess(item))
                    {
                        return false;
                    }
                }
            }
            // Entries are matched against ChapterMdl with ==, so only the entries this chapter
            // queued itself count, not those queued earlier by another chapter for shared pages.
            if (mTransFileOper.LstTransFiles.Where(o => o.TransState != SELMELIO.Models.TransferState.Completed
                && o.ChapterMdl == chapterModel).Count() > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 启动线程下载教材缩略图
        /// </summary>
        /// <param name="textBookId"></param>
        /// <returns></returns>
        private void StartDownLoadTextBookThumb(String textBookId)
        {
            // The busy check avoids an exception from a worker that is still running; the running
            // pass sets the same flag.
            if (mDownloadThumbWorker.IsBusy)
            {
                return;
            }
            mDownloadThumbWorker.RunWorkerAsync();
        }

        private void MDownloadThumbWorker_DoWork(Object sender, DoWorkEventArgs e)
        {
            int nCount = 0;
            // One attempt only, as with the dependency worker; on success the host is given the
            // book id and the local preview path so it can show the cover.
            while (!this.mDownloadThumbSuccessFlg && nCount < 1)
            {
                nCount++;
                this.mDownloadThumbSuccessFlg = DownLoadTextBookThumb(this.mTextBookID);
                if (mDownloadThumbSuccessFlg)
                {
                    String strThumbPath = Path.Combine(UtilityHelper.GetDataFolderPath("Thumb", mTextBookID), "preview.png");
                    this.RefreshThumbCallBack?.Invoke(this.mTextBookID, strThumbPath);
                    LogHelper.Instance.Debug($"下载缩略图成功，教材ID：{mTextBookID},大图路径：{strThumbPath}");
                    break;
                }
            }
            if (!mDownloadThumbSuccessFlg)
            {
                LogHelper.Instance.Error($"下载缩略图失败");
            }
        }

        /// <summary>
        /// 下载教材缩略图
        /// </summary>
        /// <param name="textBookId"></param>
        /// <returns></returns>
        public bool DownLoadTextBookThumb(String textBookId)
        {
            // Kept as Thumb\<id>\preview.png, where the shelf reads a book's cover when it reloads
            // its list (MyTextBookViewModel).
            String strPath = UtilityHelper.GetDataFolderPath("Thumb", textBookId);
            // An existing preview counts as success without any network call, so retries do not
            // download it again.
            if (File.Exists(Path.Combine(strPath, "preview.png")))
            {
                return true;
            }
            // With no thumbnail address set the download cannot start and the book will fail
            // CheckTBIsSuccess.
            String strUrlPathName = TbThumbPathName;
            if (String.IsNullOrEmpty(strUrlPathName))
            {
                return false;
            }
            // One leading separator is removed, so "/img/a.png" becomes "img/a.png"; only the
            // first character is removed.
            if (strUrlPathName.StartsWith("\\") || strUrlPathName.StartsWith("/"))
            {
                strUrlPathName = strUrlPathName.Substring(1);
            }
            TransferFileModel transFile = new TransferFileModel();
            transFile.NewName = "preview.png";
            transFile.DestPath = strPath;
            transFile.IsOverride = false;
            transFile.TransType = SELMELIO.Models.TransferType.Download;
            transFile.UrlPathName = strUrlPathName;
            transFile.ShowSpeedFlg = false;
            transFile.DeviceFlag = DeviceFlags.Lp | DeviceFlags.Thumb;
            TransFileFuncs transMgr = new TransFileFuncs();
            return transMgr.DownloadFileFunc(transFile);
        }

        internal void UpdateDownloadedProcess()
        {
            // The polling worker is separate from the thumbnail and dependency workers, whose
            // IsBusy state it reads.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += UpdateDownloadedProgress;
            worker.RunWorkerAsync();
            // Ticks right away and then every 1000 ms, so each tick's difference in finished bytes
            // is a per-second speed.
            mSpeedTimer = new Timer(SpeedTimerOnTick, null, 0, 1000);
            mBeforFinishSize = 0;
        }

        private void UpdateDownloadedProgress(object sender, DoWorkEventArgs e)
        {
            // Loops until canceled or until GetDownloadFinish is true; outside cancellation it
            // only leaves through the finished branch, so mTransProgress is 100 afterwards.
            if (null == this.mTransTB)
            {
                return;
            }
            String strUserId = CommonParamter.Instance.LoginUserId;

            while (!mIsCancel)
            {
                Int64 TotalSize = GetChaptersResourcesTotalSize();
                Int64 FinishedSize = GetChaptersResourcesFinishedSize();
                // Example: 450 of 500 bytes gives 90; 499 of 500 gives 99.8, truncated to 99 and
                // then held at 98 on the next line until every entry settles.
                int percentage = (int)(FinishedSize * 1.0 / TotalSize * 100);
                mTransProgress = percentage > 98 ? 98 : percentage;    // 进度达100%之前，最高只能为98%
                // The shared model's progress only rises, so a smaller sum read while new entries
                // are still being added does not move the displayed bar back.
                if (mTransProgress > this.mTransTB.TransProgress)
                {
                    this.mTransTB.TransProgress = mTransProgress;
                }
                // Only this branch sets 100 and records the finish event; entries that failed
                // still count as settled.
                if (GetDownloadFinish())
                {
                    mTransProgress = 100;
                    this.mTransTB.TransProgress = mTransProgress;
                    TrackerManager.Tracker.OnEvent(new EventActivity()
                    {
                        ActionId = ActionIds.DownloadTextBookFinish,
                        Passive = mTransTB.ID,
                        FromPos = PageNames.MyTextBookPage
                    });
                    break;
                }
                // Sets how often progress is polled; the speed is computed by the separate timer.
                Thread.Sleep(500);
            }
            // A period of zero means no further periodic ticks; the reference is dropped so the
            // next run creates its own timer.
            mSpeedTimer.Change(0, 0);
            mSpeedTimer = null;
            bool bSucc = false;
            bool bRemoveFlg = false;
            // A canceled run skips the success check and the failure prompts; it still reaches the
            // shared clean-up below.
            if (mIsCancel)
            {
                this.mTransState = SELMELIO.Models.TransferState.Pause;
                LogHelper.Instance.Debug($"取消下载，退出下载");
            }
            else
            {
                // Success here covers the thumbnail, the dependency files and the main book file;
                // failed chapter files are handled separately by DealDownloadFailedFiles below.
                bSucc = CheckTBIsSuccess();
                if (bSucc)
                {
                    SaveDownloadedChaptersStateToLocal(this.mBookChapters);
                    CheckAndRemoveBackupData();
                }
                else
                {
                    // If the user chose retry, a new run has already started through Work and this
                    // worker must stop before its clean-up resets the state and record.
                    if (DealFailTB(ref bRemoveFlg))
                    {
                        return;
                    }
                }
            }
            if (bSucc)
            {
                // A success with failed chapter files can still be retried; the book is then
                // restarted from scratch with a fresh transfer list.
                if (DealDownloadFailedFiles())
                {
                    RetryDownload();
                    return;
                }
                // The server is only told of completion once the user declines to retry the failed
                // files or there were none.
                DownloadCompleted(this.mTextBookID, CommonParamter.Instance.LoginUserId);
            }
            // When DealFailTB removed the book, the database update and the record removal are
            // skipped.
            if (!bRemoveFlg)
            {
                // The database gets type 1 for a finished book and 0 otherwise; canceled runs do
                // not write at all.
                int nTransType = (mTransProgress == 100 ? 1 : 0);
                if (!this.mIsCancel)
                {
                    mTransTbDAOper.UpdateTransStateTypeByID(strUserId, mTextBookID, nTransType, this.mTransTB.TransType, this.mTransProgress, 1);
                }
                this.mTransState = SELMELIO.Models.TransferState.Completed;
                // Removing the finished book from the singleton keeps GetNextDownloadBookOperate
                // from ever picking it up again.
                mTansBookRecordsOper.RemoveDownloadTB(this.mTextBookID);
            }
            if (100 == mTransProgress || mIsCancel)
            {
                this.DownLoadTbFinishedCallBack?.Invoke();   //刷新下载中页面
            }
            // Runs on every path that reaches here, whether the book finished, failed or was
            // canceled, so the queue keeps moving.
            StartNextTBDownload();
        }

        /// <summary>
        /// Shows a modal retry prompt; true means a retry has begun, false means the user declined
        /// and the book was passed to RemoveTBFromMyTextBookCallBack with bRemoveFlg set.
        /// </summary>
        private bool DealFailTB(ref bool bRemoveFlg)
        {
            if (CustomMessageBox.Question(Model.LocalLanguageSource.TextBookDownloadFailedRetry, Model.LocalLanguageSource.Tip, Model.LocalLanguageSource.Retry, null))
            {
                RetryDownload();
                return true;
            }
            this.RemoveTBFromMyTextBookCallBack?.Invoke(this.mTextBookID);
            bRemoveFlg = true;

            return false;
        }

        /// <summary>
        /// The order keeps the start guard working: a fresh TransFileList drops the old entries
        /// from every sum, and the Waiting state lets StartDownloadResources pass its check.
        /// </summary>
        private void RetryDownload()
        {
            this.mTransFileOper = new TransFileList();
            this.mTransState = SELMELIO.Models.TransferState.Waiting;
            if (null != this.mTransTB)
            {
                // Reset here because the polling loop never lowers the shared model's progress by
                // itself.
                this.mTransTB.TransProgress = 0;
            }
            this.mTransProgress = 0;
            Work();
        }

        /// <summary>
        /// Asks only when the run was not canceled and chapter resource entries failed; the prompt
        /// shows the count between two localized text parts.
        /// </summary>
        private bool DealDownloadFailedFiles()
        {
            bool bRetry = false;
            Int32 nFailedCount = CountTransFailedFiles();
            if (!this.mIsCancel && nFailedCount > 0)
            {
                bRetry = CustomMessageBox.Question(Model.LocalLanguageSource.TextBook + nFailedCount + Model.LocalLanguageSource.TextBookDownloadFailedRetry2, Model.LocalLanguageSource.Tip, Model.LocalLanguageSource.Retry, null);
            }
            return bRetry;
        }

        /// <summary>
        /// Finished means both workers are idle and no entry is still Waiting, Transfering or
        /// Pause; Completed and Failed entries both count as settled, and an empty list counts as
        /// finished.
        /// </summary>
        private bool GetDownloadFinish()
        {
            if (mDownloadThumbWorker.IsBusy || mDownloadCommonFileWorker.IsBusy)
            {
                return false;
            }
            var records = this.mTransFileOper.LstTransFiles.Where(o => o.TransState == SELMELIO.Models.TransferState.Waiting
                 || o.TransState == SELMELIO.Models.TransferState.Transfering || o.TransState == SELMELIO.Models.TransferState.Pause);
            if (records != null && records.Count() > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sums the queued sizes of every entry, including the main book file; an empty list gives
        /// 0.
        /// </summary>
        private Int64 GetChaptersResourcesTotalSize()
        {
            return (from transFile in this.mTransFileOper.LstTransFiles
                    select transFile.FileSize).Sum();
        }

        private Int64 GetChaptersResourcesFinishedSize()
        {
            return (from transFile in this.mTransFileOper.LstTransFiles
                    select transFile.FinishedSize).Sum();
        }

        /// <summary>
        /// Counts every failed entry, including the main book file.
        /// </summary>
        private bool IsExistsFailed()
        {
            bool bFlag = false;
            var records = this.mTransFileOper.LstTransFiles.Where(o => o.TransState == SELMELIO.Models.TransferState.Failed);
            if (records != null && records.Count() > 0)
            {
                bFlag = true;
            }
            return bFlag;
        }

        private Int32 CountTransFailedFiles()
        {
            Int32 nCount = 0;
            // SpecialFlg 0 leaves out the main book file, whose failure is handled by
            // CheckTBIsSuccess.
            var records = this.mTransFileOper.LstTransFiles.Where(o => o.TransState == SELMELIO.Models.TransferState.Failed && o.SpecialFlg == 0);
            if (records != null)
            {
                nCount = records.Count();
            }
            return nCount;
        }

        /// <summary>
        /// Needs both worker flags and at least one Completed entry with SpecialFlg 1, which only
        /// DownLoadTextBookZip adds.
        /// </summary>
        private bool CheckTBIsSuccess()
        {
            if (!mDownloadThumbSuccessFlg || !mDownloadCommonFileSuccessFlg)  //缩略图或支撑资源文件下载失败，则教材下载失败
            {
                return false;
            }
            var records = this.mTransFileOper.LstTransFiles.Where(o => o.TransState == SELMELIO.Models.TransferState.Completed && o.SpecialFlg == 1);
            if (records != null && records.Count() > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 通知平台下载完成
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="userId"></param>
        private void DownloadCompleted(String bookId, String userId)
        {
            // Any error is logged and swallowed, and the response is not read, so a failed notice
            // does not affect the local result.
            try
            {
                String strWebServerUrl = ConfigHelper.WebServerUrl;
                // Path.Combine is used to join the server base with the relative path and query.
                String strUri = Path.Combine(strWebServerUrl, "recite/mobile/textBookOver.do?BookId=" + bookId + "&UserId=" + userId);
                this.mHttpOper.HttpGet(strUri);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("下载完成返回值处理出错：" + ex.ToString());
            }
        }

        /// <summary>
        /// 保存章节下载状态到本地数据库
        /// </summary>
        /// <param name="treeChapters"></param>
        private void SaveDownloadedChaptersStateToLocal(IEnumerable<ChaptersModel> treeChapters)
        {
            // Walks the tree depth-first like the download pass and records only checked chapters.
            foreach (ChaptersModel chapterMdl in treeChapters)
            {
                if (null != chapterMdl.SubChaptersList)
                {
                    SaveDownloadedChaptersStateToLocal(chapterMdl.SubChaptersList);
                }
                if (true != chapterMdl.IsChecked)
                {
                    continue;
                }
                bool bSucc = CheckChapterIsDownloadSuccess(chapterMdl);
                LogHelper.Instance.Debug($"TextBookID:{chapterMdl.TbId},ChapterId:{chapterMdl.ID}," +
                    $"Finish:{bSucc},Percentage:{chapterMdl.TransferedPercent},TotalSize:{chapterMdl.TotalSize},TransferedSize:{chapterMdl.TransferedSize}");
                // A chapter is also saved when its transferred size reaches its total size, even
                // if one of its entries did not end Completed.
                if (bSucc || chapterMdl.TransferedSize >= chapterMdl.TotalSize)
                {
                    SaveChapterState(chapterMdl);
                }
            }
        }

        /// <summary>
        /// 保存章节下载状态到本地数据库
        /// </summary>
        /// <param name="chapterMdl"></param>
        private void SaveChapterState(SELMELIO.Models.ChaptersModel chapterMdl)
        {
            String userId = CommonParamter.Instance.LoginUserId;
            TransferChapterModel transferChapter = new TransferChapterModel();
            transferChapter.UserID = userId;
            transferChapter.TextBookId = chapterMdl.TbId;
            transferChapter.ChapterId = chapterMdl.ID;
            transferChapter.TransState = 1;
            // Here -1 means no row yet, so a row is inserted; 0 is updated to 1; any other value
            // is left as it is, so saving twice writes nothing new.
            int nTransState = this.mTransChaptersDAOper.GetTransState(userId, chapterMdl.TbId, chapterMdl.ID);
            if (-1 == nTransState)
            {
                this.mTransChaptersDAOper.InsertTransChapterInfo(transferChapter);
            }
            else if (0 == nTransState)
            {
                this.mTransChaptersDAOper.UpdateTransState(userId, chapterMdl.TbId, chapterMdl.ID, 1);
            }
            LogHelper.Instance.Debug($"下载完成，保存章节状态,教材ID：{chapterMdl.TbId}，章节ID：{chapterMdl.ID}");
        }

        /// <summary>
        /// Keeps the in-memory model and the stored progress in step.
        /// </summary>
        public void UpdateTransStateTypeByID(string userId, int nTransProgress)
        {
            this.mTransTB.TransProgress = nTransProgress;
            this.mTransTbDAOper.UpdateTransProcessByID(userId, this.mTextBookID, nTransProgress);
        }

        /// <summary>
        /// Acts on this instance's transfer list; IsAbort is set before AbortTrans, and the method
        /// always returns true.
        /// </summary>
        public bool CancelDownloadTextBookByTBId(String tbId)
        {
            mTransFileOper.IsAbort = true;
            var records = mTransFileOper.LstTransFiles;
            mTransFileOper.AbortTrans();
            // Pause is also a state that GetDownloadFinish treats as unsettled.
            this.mTransState = SELMELIO.Models.TransferState.Pause;
            return true;
        }

        /// <summary>
        /// Returns the first Waiting instance in the collection's value order, or null when there
        /// is none; a book that is running, paused or finished is never chosen.
        /// </summary>
        private TBDownloadOperate GetNextDownloadBookOperate()
        {
            TBDownloadOperate nextOper = null;
            if (this.mTansBookRecordsOper.DownloadTBsCollection.Count() > 0)
            {
                nextOper = this.mTansBookRecordsOper.DownloadTBsCollection.Values.FirstOrDefault(o => o.TransState == SELMELIO.Models.TransferState.Waiting);
            }
            return nextOper;
        }

        /// <summary>
        /// 当前正在下载的教材暂停或者删除时调用
        /// </summary>
        private void StartNextTBDownload()
        {
            // Work repeats the Waiting check under the shared lock, so a book chosen here by two
            // callers starts only once.
            TBDownloadOperate nextOper = GetNextDownloadBookOperate();
            if (null != nextOper)
            {
                nextOper.Work();
            }
        }

        /// <summary>
        /// With the list empty, both size sums become 0 and GetDownloadFinish only waits for the
        /// two workers.
        /// </summary>
        public void DeleteTBDownloadResFiles()
        {
            this.mTransFileOper.LstTransFiles.Clear();
        }

        /// <summary>
        /// 更新完成，删除备份数据
        /// </summary>
        private void CheckAndRemoveBackupData()
        {
            ThreadEx.Run(CheckAndRemoveBackupDataSub);
        }

        /// <summary>
        /// 更新失败，还原被删除的本地旧资源和数据库
        /// </summary>
        public void CheckAndRevertBackupData()
        {
            // A backup copy exists under the id plus SELMELIO_BACKUP_SUFFIX, both in the database
            // and in the three folders; without it, nothing is restored.
            string targetTbId = string.Format("{0}{1}", mTextBookID, SELMELIO.ZaldeNix.ApplicationConsts.SELMELIO_BACKUP_SUFFIX);
            if (!CheckIsUpdate())
            {
                return;
            }
            TextbooksDataAccess mLocalTb = new TextbooksDataAccess();
            // The current id's rows are deleted before the backup rows are renamed to that id, so
            // the id holds only the restored data.
            mLocalTb.DeleteLocalTextbooks(mTextBookID);
            mLocalTb.ResetTextBookID(targetTbId, mTextBookID);

            ResourcesDataAccess mLocalRes = new ResourcesDataAccess();
            mLocalRes.DelResourcesByTbid(mTextBookID);
            mLocalRes.ResetTextBookID(targetTbId, mTextBookID);

            string aesFilePath = UtilityHelper.GetAesEncPath("XAesEnc", mTextBookID);
            string aesFilePathBackup = aesFilePath + ApplicationConsts.SELMELIO_BACKUP_SUFFIX;
            // The same pattern is repeated for the XAesEnc, Cache and Temp folders: the new folder
            // is deleted and the backup folder, if present, is moved into its place.
            ExplorerHelper.DeleteDir(aesFilePath);
            if (Directory.Exists(aesFilePathBackup))
            {
                Directory.Move(aesFilePathBackup, aesFilePath);
            }

            string bkFilePath = UtilityHelper.GetAesEncPath("Cache", mTextBookID);
            string bkFilePathBackup = bkFilePath + ApplicationConsts.SELMELIO_BACKUP_SUFFIX;
            ExplorerHelper.DeleteDir(bkFilePath);
            if (Directory.Exists(bkFilePathBackup))
            {
                Directory.Move(bkFilePathBackup, bkFilePath);
            }

            string cacheFilePath = UtilityHelper.GetAesEncPath("Temp", mTextBookID);
            string cacheFilePathBackup = cacheFilePath + ApplicationConsts.SELMELIO_BACKUP_SUFFIX;
            ExplorerHelper.DeleteDir(cacheFilePath);
            if (Directory.Exists(cacheFilePathBackup))
            {
                Directory.Move(cacheFilePathBackup, cacheFilePath);
            }

            // The restored old version counts as fully downloaded, and IsShowUpdate is set to true
            // on the model.
            mTransTB.TransProgress = 100;
            UpdateTransStateTypeByID(CommonParamter.Instance.LoginUserId, 100);  //更新数据表
            mTransTB.IsShowUpdate = true;
        }

        /// <summary>
        /// An update is in progress exactly when a textbook row with the backup id exists.
        /// </summary>
        public bool CheckIsUpdate()
        {
            string targetTbId = string.Format("{0}{1}", mTextBookID, SELMELIO.ZaldeNix.ApplicationConsts.SELMELIO_BACKUP_SUFFIX);
            return (new TextbooksDataAccess()).CheckBookExistByID(targetTbId);
        }

        /// <summary>
        /// Only a null list from the web counts as failure; an empty list is still saved and counts
        /// as success.
        /// </summary>
        private bool SaveResourcesInfo(string tbId)
        {
            bool bRst = false;
            List<YResourcesModel> lstResources = this.mTBInfoMgr.GetResourcesInfoFromWeb(tbId);
            if (null != lstResources)
            {
                this.mTBInfoMgr.SaveResources(tbId, lstResources);
                bRst = true;
            }
            return bRst;
        }

        /// <summary>
        /// Suspends this book's transfers, then starts the next Waiting book; errors are logged and
        /// the result is always true.
        /// </summary>
        public bool SuspendDownloadTb()
        {
            bool bRst = true;
            try
            {
                this.mTransFileOper.SuspendTrans();
                StartNextTBDownload();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("暂停失败：" + ex);
            }
            return bRst;
        }

        /// <summary>
        /// Only resumes transfers on the current list; it neither checks nor changes mTransState,
        /// and it always returns true.
        /// </summary>
        public bool ResumeDownloadTb()
        {
            bool bRst = true;
            try
            {
                mTransFileOper.ResumeTrans();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("继续下载失败：" + ex);
            }
            return bRst;
        }

        #endregion

        #region private&public methods
        /// <summary>
        /// Reports the bytes finished since the last tick; a drop, for example after a retry
        /// replaces the list, gives a negative difference, which is shown as 0. Example: 3,000,000
        /// then 3,500,000 gives 500,000 per second.
        /// </summary>
        private void SpeedTimerOnTick(object sender)
        {
            if (null == this.mTransTB)
            {
                return;
            }
            long FinishedSize = GetChaptersResourcesFinishedSize();
            long speed = FinishedSize - mBeforFinishSize;
            mBeforFinishSize = FinishedSize;
            if (speed <= 0)
            {
                mTransTB.Speed = TransferSpeedHelper.ConvertToUnitSpeed(0);
            }
            else
            {
                mTransTB.Speed = TransferSpeedHelper.ConvertToUnitSpeed(speed);
            }
        }

        /// <summary>
        /// Runs after a successful update: the backup id's database rows and its XAesEnc, Cache and
        /// Temp folders are deleted, leaving only the new download.
        /// </summary>
        private void CheckAndRemoveBackupDataSub()
        {
            string targetTbId = string.Format("{0}{1}", mTextBookID, SELMELIO.ZaldeNix.ApplicationConsts.SELMELIO_BACKUP_SUFFIX);
            if (!CheckIsUpdate())
            {
                return;
            }
            TextbooksDataAccess mLocalTb = new TextbooksDataAccess();
            // Only rows under the backup id are deleted; the newly downloaded book keeps its own
            // id.
            mLocalTb.DeleteLocalTextbooks(targetTbId);
            ResourcesDataAccess mLocalRes = new ResourcesDataAccess();
            mLocalRes.DelResourcesByTbid(targetTbId);

            string aesFilePath = UtilityHelper.GetAesEncPath("XAesEnc", targetTbId);
            if (Directory.Exists(aesFilePath))
            {
                Directory.Delete(aesFilePath, true);
            }

            string bkFilePath = UtilityHelper.GetAesEncPath("Cache", targetTbId);
            if (Directory.Exists(bkFilePath))
            {
                Directory.Delete(bkFilePath, true);
            }

            string cacheFilePath = UtilityHelper.GetAesEncPath("Temp", targetTbId);
            if (Directory.Exists(cacheFilePath))
            {
                Directory.Delete(cacheFilePath, true);
            }
        }
        #endregion
    }
}
