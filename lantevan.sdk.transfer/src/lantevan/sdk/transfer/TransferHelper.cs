/*
 * Coordinates textbook downloads for a client UI. Public methods look up textbook models, adjust
 * their state flags and post requests onto two dataflow ActionBlocks. One block handles
 * start/pause toggles; the other starts downloads through the shared TBsDownloadManager. Lookups
 * by id search either the TextbookListAll snapshot loaded from TransferTextBookDataAccess or the
 * download manager's task models, and these can be different objects. The callbacks invoked here
 * are checked for null before use, and Dispose persists the list and the download tasks before the
 * database utility is released.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks.Dataflow;
using System.Web;
using SELMELIO.Data;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Models.Transfer;
using SELMELIO.SelvaRa.Transfer;
using SELMELIO.Utilities;
using SELMELIO.Utilities.WPF.Log;
using lantevan.sdk.app;
using lantevan.sdk.app.resource;
using lantevan.sdk.models;
using lantevan.sdk.utility;
using SELMELIO.Threading;

namespace lantevan.sdk.transfer
{
    /// <summary>
    /// 下载共通类，匹配客户端需求
    /// </summary>
    public partial class TransferHelper
    {
        #region 字段定义

        /// <summary>
        /// Tag passed as the first argument of this class's debug log calls.
        /// </summary>
        private static readonly string mClassPath;
        /// <summary>
        /// Singleton built by the static constructor and exposed through Instance.
        /// </summary>
        private static TransferHelper transferHelper;
        //开始、暂停任务队列
        private ActionBlock<TransferTextbookModel> mStartPauseQueue;
        //开始下载，安装数据队列
        private ActionBlock<DownloadBookPara> mDownloadQueue;
        /// <summary>
        /// Persistence for the textbook list. It also owns the ShardingFile object used by the
        /// deletion and cancel paths.
        /// </summary>
        private TransferTextBookDataAccess mTextBookDA;
        /// <summary>
        /// Static, so every TransferHelper whose Init runs replaces it, and all instances then
        /// share the latest manager.
        /// </summary>
        private static TBsDownloadManager mDownloadManager;

        #endregion 字段定义

        #region 属性
        /// <summary>
        /// Returns only the object built by the static constructor. A TransferHelper created
        /// through the public constructor is not returned here, but it still replaces the shared
        /// download manager.
        /// </summary>
        public static TransferHelper Instance
        {
            get
            {
                return transferHelper;
            }
        }

        /// <summary>
        /// The download manager (the one the last TransferHelper made).
        /// </summary>
        internal static TBsDownloadManager DownloadManager
        {
            get { return mDownloadManager; }
        }

        /// <summary>
        /// This is a snapshot from mTextBookDA. StartDownloadTextBookById and SetBookListData reload
        /// it, replacing the model instances that other code may still hold, but those of running
        /// downloads.
        /// </summary>
        internal List<TransferTextbookModel> TextbookListAll { get; set; }

        /// <summary>
        /// 删除教材回调函数
        /// </summary>
        public DelBookFinish DelBookFinishCallBack { get; set; }

        public AddMyTextBook AddMyTextBookCallBack { get; set; }
        /// <summary>
        /// 删除教材并完成备份回调函数
        /// </summary>
        public RemoveTBFromMyTextBook RemoveTBFromMyTextBookCallBack { get; set; }

        /// <summary>
        /// Invoked through NotifyDownloadMessageFun with the book id, a message text and a
        /// DownloadMsgEnum kind.
        /// </summary>
        public NotifyDownloadMessage NotificationMessageCallBack { get; set; }

        /// <summary>
        /// Can be assigned directly or through SetRefreshThumbCallBack; the setter methods below
        /// only store their argument.
        /// </summary>
        public RefreshThumb RefreshThumbCallBack { get; set; }

        public NotifyDownloadCount NotifyDownloadCountCallBack { get; set; }

        public NotifyDownloadProgress NotificationDownloadProgressCallBack { get; set; }

        public QuestionRetryDownloadFail QuestionRetryDownloadFailCallBack { get; set; }

        public QuestionRetryResourceDownloadFail QuestionRetryResourceDownloadFailCallBack { get; set; }

        #endregion 属性

        #region init
        /// <summary>
        /// Runs before the first use of the type, so Instance is never null once read.
        /// </summary>
        static TransferHelper()
        {
            mClassPath = string.Concat(new string[] { "", "", "", "" });
            transferHelper = new TransferHelper();
        }

        /// <summary>
        /// Each new instance runs Init, which rebuilds both queues and the static download manager.
        /// </summary>
        public TransferHelper()
        {
            Init();
        }
        private void Init()
        {
            // Passed as-is to the TBsDownloadManager constructor.
            int nCount = 2;
            mDownloadManager = new TBsDownloadManager(nCount);
            // Must exist before SetBookListData below, which reads the list through it.
            mTextBookDA = new TransferTextBookDataAccess();
            // Both blocks are created before SetBookListData, so the helper can accept posts once
            // construction finishes.
            mStartPauseQueue = ThreadHelper.TPL.CreateActionBlock<TransferTextbookModel>(HandleStartPauseAction);
            mDownloadQueue = ThreadHelper.TPL.CreateActionBlock<DownloadBookPara>(ConsumeBookQueue);
            SetBookListData();
        }

        /// <summary>
        /// Reads the book list (again when the book centre adds rows), keeping the models of
        /// running downloads.
        /// </summary>
        public void SetBookListData()
        {
            // For each stored row, TBDownload.RunningBook returns the live model of a running
            // download or null. With ??, a row for a running book "A" is replaced by that live
            // instance, so its in-memory progress and flags survive the reload.
            TextbookListAll = mTextBookDA.GetTextbookList().Select(t => TBDownload.RunningBook(t.TextBookId) ?? t).ToList();
        }
        #endregion

        #region 发送消息通知
        /// <summary>
        /// Callers that omit the kind report an Error.
        /// </summary>
        private void NotifyDownloadMessageFun(string tbid, string msg, DownloadMsgEnum downloadMsgEnum = DownloadMsgEnum.Error)
        {
            if (NotificationMessageCallBack != null)
                NotificationMessageCallBack(tbid, msg, downloadMsgEnum);
        }
        #endregion

        #region 数据管理与状态控制

        /// <summary>
        /// 添加课本到我的课本列表
        /// </summary>
        /// <param name="textBook">需要添加的课本</param>
        internal void AddMyTextBook(TransferTextbookModel transTB)
        {
            if (AddMyTextBookCallBack != null)
                AddMyTextBookCallBack(transTB);
        }

        /// <summary>
        /// Does nothing when the id is not in the snapshot.
        /// </summary>
        private void RemoveDownloadFailTB(string tbId)
        {
            TransferTextbookModel tb = TextbookListAll.FirstOrDefault(t => t.TextBookId.Equals(tbId));
            if (tb != null)
                mDownloadManager.DeleteDownloadTask(tb);
        }

        #endregion

        #region 下载任务队列处理

        /// <summary>
        /// 上层传过来的开始、暂停等队列，此为入口之一
        /// </summary>
        /// <param name="book"></param>
        private void HandleStartPauseAction(TransferTextbookModel book)
        {
            // A null argument happens when StartPauseDownloadTB posts an id the manager does not
            // know, and it is ignored.
            if (book != null)
            {
                TransferTextbookModel transferTB = mDownloadManager.DownloadTaskGet(book.TextBookId);

                if (transferTB != null)
                {
                    LantevanLogger.Instance().D(mClassPath, "ResumeOrPause：" + transferTB.TextBookId + "  Over：" + transferTB.IsOnfinished + "  Started：" + transferTB.IsStarted + "Flg:" + transferTB.DownloadStateFlg);

                    //暂停时，将教材加入到下载队列
                    int nStateFlg = 0;
                    string textBookId = transferTB.TextBookId;

                    // Finished books are neither paused nor restarted, so a toggle on them has no
                    // effect.
                    if (!transferTB.IsOnfinished)
                    {
                        // A running book is paused: the download is stopped, the state is set to
                        // Activiting and IsStarted is cleared. It returns without queueing
                        // anything, so the next toggle takes the start branch.
                        if (transferTB.IsStarted)
                        {
                            // 取消验证逻辑
                            nStateFlg = 2;
                            transferTB.DownloadState = DownloadStateEnum.Activiting;

                            TBDownload.StopDowanload(textBookId);
                            transferTB.IsStarted = false;
                            return;
                        }

                        // A book that is not running is marked Confirmed and queued.
                        // ConsumeBookQueue then sets IsStarted, which makes the following toggle
                        // pause it.
                        transferTB.DownloadState = DownloadStateEnum.Confirmed;

                        //教材数据加入到下载队列
                        mDownloadQueue.QUEUE_POST(new DownloadBookPara
                        {
                            textBookModel = transferTB,
                            ChaptersTree = null,
                            downloadIsStart = true,
                            StateFlg = nStateFlg
                        });
                    }
                }
            }

            return;
        }
        #endregion

        #region 教材开始、继续下载，通过章节树来分析下载

        /// <summary>
        /// 通过消息队列来下载教材
        /// </summary>
        /// <param name="book"></param>
        private void ConsumeBookQueue(DownloadBookPara book)
        {
            // Only textBookModel is read from the request. The download type comes from the model,
            // which AddNewDownloadTB sets before posting, so BookId, ChaptersTree and StateFlg in
            // the request do not affect this path.
            if (book != null)
            {
                LantevanLogger.Instance().D(mClassPath, "Enter_开始下载教材线程");

                if (StringUtils.HasContent(book.textBookModel.TextBookId))
                {
                    //验证用户是否可以下载该教材，若下载数超过上限，则无法下载
                    if (mDownloadManager.IsDownloadTextbookOverLimited())
                    {
                        LantevanLogger.Instance().D(mClassPath, "ConsumeBookQueue-->>教材下载数已经超过上限！" + book.textBookModel.TextBookId);
                        NotifyDownloadMessageFun(book.textBookModel.TextBookId, "教材下载数已经超过上限！", DownloadMsgEnum.OverCount);

                        return;
                    }

                    TransferTextbookModel transTb = book.textBookModel;
                    //更改课本状态
                    transTb.IsStarted = true;
                    transTb.IsOnfinished = false;
                    //初始化课本的下载状态
                    transTb.DownloadState = DownloadStateEnum.Confirmed;
                    transTb.DownloadFlgChanged();

                    mDownloadManager.StartDownloadTextbook(book.textBookModel.TextBookId, book.textBookModel.DownloadType);
                }
            }

            LantevanLogger.Instance().D(mClassPath, "Exit_开始下载教材线程");
        }

        /// <summary>
        /// 共通下载
        /// 说明：通过课本ID来下载章节和教材资源
        /// </summary>
        /// <param name="tbId"></param>
        /// <param name="chapterModel">章节对象</param>
        private void DownloadTextBooks(string tbId, int downType, TransferTextbookModel transTb, bool isDownloadRes = true, int nStateFlg = 0, ChaptersModelList chaptersTree = null)
        {
            LantevanLogger.Instance().D(mClassPath, "baseUrl=[" + SdkConst.UrlSdk + "]");
            // A fresh TBDownload is made for each call, bound to this helper and the SDK base URL.
            TBDownload oneTBDownload = new TBDownload(this, SdkConst.UrlSdk);

            // 显示文件容量
            if (!string.IsNullOrEmpty(transTb.LocalPath))
            {
                transTb.BookFileSize = mTextBookDA.GetFileSizeByTBId(transTb.TextBookId);
            }
            else
            {
                transTb.BookFileSize = TransferTextBookDataAccess.GetFileSize(0, 0);
            }

            LantevanLogger.Instance().D(mClassPath, "transTb.BookFileSize-->>[" + transTb.BookFileSize + "]");
            oneTBDownload.DownloadType = downType;
            // Type and textbook info must be set before StartDownload, which works from them.
            oneTBDownload.SetTextBookInfo(transTb, chaptersTree, nStateFlg);
            oneTBDownload.StartDownload();
        }

        private void BackUpData(string tbId)
        {
            TransferTextbookModel transTb = TextbookListAll.FirstOrDefault(tb => tb.TextBookId.Equals(tbId));

            if (transTb != null)
            {

            }
        }

        private void MoveFolderData(string strFolder, string strBakFolder)
        {

        }
        #endregion

        #region 开始一本教材的下载
        /// <summary>
        /// 开始一本教材下载
        /// </summary>
        /// <param name="tbId"></param>
        /// <param name="chaptersModels">章节树，最初版本此参数为null，断点下载根据章节树的Checked与否来设定</param>
        internal void StartDownloadTextBookById(string tbId, int downType, bool isDownloadResource = true, ChaptersModelList chaptersModels = null)
        {
            //确保TranTextBook上下文 (a running download keeps its model, which it stores when it stops)
            SetBookListData();

            // An unknown id does nothing.
            TransferTextbookModel transTb = TextbookListAll.FirstOrDefault(t => t.TextBookId.Equals(tbId));
            if (transTb != null)
            {
                // The chosen chapter tree is stored on the model and also passed down with state
                // flag 0.
                transTb.DownloadChapters = chaptersModels;
                DownloadTextBooks(tbId, downType, transTb, isDownloadResource, 0, chaptersModels);
                return;
            }
        }

        private bool CheckUserCanDownloadBook(string bookId)
        {
            return true;
        }

        /// <summary>
        /// 为了兼容现有客户端，添加新的下载教材的类型(文件形式),将教材放入下载队列
        /// </summary>
        /// <param name="textBookModel"></param>
        /// <returns></returns>
        public bool AddNewDownloadTB(string tbId, int downType, ChaptersModelList chaptersTree = null, bool isDownloadResource = true)
        {
            // Steps, in order: rewrite listed ids, reject books whose resources are already
            // complete, reject a chapter tree with nothing checked, require a manager task, then
            // store the settings on that task and queue it.
            LantevanLogger.Instance().D(mClassPath, "AddNewDownloadTB_1->>Enter_tbId=[" + tbId + "]");
            LantevanLogger.Instance().D(mClassPath, "chaptersTree=[" + (chaptersTree == null ? "null" : chaptersTree.Count.ToString()) + "]");
            LantevanLogger.Instance().D(mClassPath, "downType=" + downType + "]");

            ManageTools.LogChapterTree(chaptersTree);

            // Each id listed here, or in the second list below, is replaced by one shared id
            // before any lookup. Every later step, including the queued request, then uses the
            // replacement; for example "609020003" is queued as "609010002".
            if (tbId == "609010003" ||
                tbId == "609010004" ||
                tbId == "609010005" ||
                tbId == "609010006" ||
                tbId == "609010007" ||
                tbId == "609010008" ||
                tbId == "609010009" ||
                tbId == "609010010" ||
                tbId == "609010011" ||
                tbId == "609010012" ||
                tbId == "609010013")
            {
                tbId = "609010002";
            }
            else if (tbId == "609020003" ||
                tbId == "609020008" ||
                tbId == "609020012" ||
                tbId == "609020021" ||
                tbId == "609020038" ||
                tbId == "609020047" ||
                tbId == "609020052" ||
                tbId == "609020058" ||
                tbId == "609020070" ||
                tbId == "609020074" ||
                tbId == "609020078" ||
                tbId == "609020079" ||
                tbId == "609020083" ||
                tbId == "609020087" ||
                tbId == "609020094" ||
                tbId == "609020101" ||
                tbId == "609020105" ||
                tbId == "609020109" ||
                tbId == "609020116" ||
                tbId == "609020120" ||
                tbId == "609020124" ||
                tbId == "609020128")
            {
                tbId = "609010002";
            }

            // This check runs only for resource downloads. ContinueDownloadTextBook passes false,
            // so continuing is never rejected here.
            if (isDownloadResource)
            {
                TransferTextbookModel mTranTb = TextbookListAll.FirstOrDefault(t => t.TextBookId.Equals(tbId));
                if (mTranTb != null && mTranTb.IsTextbookFinished())
                {
                    LantevanLogger.Instance().D(mClassPath, "资源已全部下载->>book:" + tbId);
                    return false;
                }
            }

            //判断是否有选中的章节
            if (chaptersTree != null && chaptersTree.Count > 0)
            {
                LantevanLogger.Instance().D(mClassPath, "选中的章节 chaptersTree.lengh=[" + chaptersTree.Count + "]");

                //这里调整为非空验证
                if (!IsExistCheckedChapters(chaptersTree))
                    return false;
            }

            LantevanLogger.Instance().D(mClassPath, "AddNewDownloadTB_2");

            // The model must already be a task in the download manager; unknown ids return false
            // and nothing is queued.
            TransferTextbookModel transTb = mDownloadManager.DownloadTaskGet(tbId);
            if (transTb == null)
                return false;
            transTb.DownloadType = downType;
            // Stored as 1 or 0; UpdateTextBook converts it back by comparing with 1.
            transTb.IsDownloadResource = isDownloadResource ? 1 : 0;
            transTb.DownloadChapters = chaptersTree;

            LantevanLogger.Instance().D(mClassPath, "AddNewDownloadTB_3");

            //教材数据加入到下载队列
            mDownloadQueue.QUEUE_POST(new DownloadBookPara
            {
                BookId = tbId,
                DownloadType = downType,
                IsDownloadResource = isDownloadResource,
                ChaptersTree = chaptersTree,
                textBookModel = transTb,
                downloadIsStart = true
            });
            // True means only that the request was queued. An over-limit rejection happens later
            // in ConsumeBookQueue and is reported through NotificationMessageCallBack.
            return true;
        }

        #endregion

        #region 点击暂停键，转移当前一本教材的下载

        /// <summary>
        /// 此方法供上层，异步将队列数据传过来，上层负责消费下载
        /// </summary>
        /// <param name="strId">id</param>
        public bool StartPauseDownloadTB(string strId)
        {
            // The lookup result is posted even when null, which the handler ignores. The method
            // always returns true, and the toggle happens asynchronously.
            mStartPauseQueue.QUEUE_POST(mDownloadManager.DownloadTaskGet(strId));
            return true;
        }

        public bool PauseDownloadTB(string strId)
        {
            // Synchronous form of the pause branch of HandleStartPauseAction. It also sends a
            // Pause notification; in every path it returns true, whether or not anything was
            // paused.
            TransferTextbookModel transferTB = mDownloadManager.DownloadTaskGet(strId);

            int nStateFlg = 0;

            if (!transferTB.IsOnfinished)
            {
                if (transferTB.IsStarted)
                {
                    // 取消验证逻辑
                    nStateFlg = 2;
                    transferTB.DownloadState = DownloadStateEnum.Activiting;

                    TBDownload.StopDowanload(transferTB.TextBookId);
                    transferTB.IsStarted = false;

                    // 通知章节状态
                    NotifyDownloadMessageFun(transferTB.TextBookId, "PAUSE", DownloadMsgEnum.Pause);
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// 开始下载教材
        /// </summary>
        /// <param name="strId"></param>
        /// <returns></returns>
        public bool StartDownloadTB(string strId)
        {
            TransferTextbookModel transferTB = mDownloadManager.DownloadTaskGet(strId);

            int nStateFlg = 0;

            // Queues only a book that is neither finished nor running, with no chapter tree and
            // state flag 0; in every path it returns true.
            if (!transferTB.IsOnfinished)
            {
                if (!transferTB.IsStarted)
                {
                    nStateFlg = 0;

                    //教材数据加入到下载队列
                    mDownloadQueue.QUEUE_POST(new DownloadBookPara
                    {
                        textBookModel = transferTB,
                        ChaptersTree = null,
                        downloadIsStart = true,
                        StateFlg = nStateFlg,
                    });
                }
            }

            return true;
        }

        /// <summary>
        /// 继续下载教材
        /// </summary>
        /// <param name="strId"></param>
        /// <returns></returns>
        public bool ContinueDownloadTextBook(string tbId, ChaptersModelList chaptersModels = null)
        {
            // Looks up the snapshot without reloading it, so an id added since the last load is
            // not found and nothing happens.
            List<TransferTextbookModel> list = TextbookListAll;
            TransferTextbookModel transferTB = list.FirstOrDefault(t => t.TextBookId.Equals(tbId));

            if (transferTB != null)
            {
                // The current transfer is stopped before re-adding, so the new request starts from
                // the given chapter tree. Passing false for resources bypasses the
                // already-finished check in AddNewDownloadTB.
                TBDownload.StopDowanload(tbId);

                //继续传过来的章节树，若是原章节树有增加，只下载new中内容
                AddNewDownloadTB(tbId, transferTB.DownloadType, chaptersModels, false);
            }

            return true;
        }
        #endregion

        /// 删除教材
        public bool DeleteTextBook(string tbId)
        {
            //删除对象
            List<TransferTextbookModel> list = TextbookListAll;
            // The model is marked deleted, stopped, persisted, and then handed to the client. File
            // deletion starts only if the client invokes the delegate it receives.
            TransferTextbookModel transTb = list.FirstOrDefault(t => t.TextBookId.Equals(tbId));

            if (transTb != null)
            {
                transTb.IsStarted = false;
                transTb.IsOnfinished = false;
                transTb.IsDeleted = true;
                TBDownload.StopDowanload(tbId);

                // Only URL downloads record a deletion time, as a local timestamp with
                // milliseconds.
                if (transTb.DownloadFlg == DownloadTypeEnum.URLDownload)
                {
                    //数据库存储删除的时间
                    transTb.DeldateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff");
                }

                transTb.DownloadFlgChanged();
                // Persisting before the callback means the stored row is already flagged deleted
                // while the client removes the book from its list.
                mTextBookDA.InsertTextbooksInfo(transTb);

                //前端调用删除函数
                if (RemoveTBFromMyTextBookCallBack != null)
                    RemoveTBFromMyTextBookCallBack(transTb, delegate()
                    {

                        //删除一本教材的文件资源,加入删除的状态试，删除自身资源，删除共享资源
                        if (transTb.DownloadFlg == DownloadTypeEnum.URLDownload)
                        {
                            // This try catches only exceptions thrown while starting the
                            // asynchronous deletion. ContinueWith has no options, so
                            // DelBookFinishCallBack runs when the deletion task ends, whether it
                            // succeeded or faulted.
                            try
                            {
                                // 通知所有，删除文件
                                TransferTextBookDataAccess.DeleteTBookDirAsync(transTb, mTextBookDA.ShardingFile)
                                    .ContinueWith(t => DelBookFinishCallBack?.Invoke(transTb));
                            }
                            catch (Exception ex)
                            {
                                LantevanLogger.Instance().D(mClassPath, "freeDownLoadClass.backFileThead error!!!--" + ex.ToString());
                            }
                        }
                    });

                return true;
            }

            return false;
        }
        /// <summary>
        /// 取消教材下载
        /// </summary>
        /// <param name="tbId"></param>
        /// <returns></returns>
        public bool CancelDownloadTextBookByTBId(string tbId)
        {
            List<TransferTextbookModel> list = TextbookListAll;

            TransferTextbookModel tran = null;

            tran = list.Where(delegate(TransferTextbookModel tb) { return tb.TextBookId == tbId; }).FirstOrDefault();

            // Cancelling reuses deletion: the book is stopped and flagged deleted. The method
            // returns true even when the id is unknown.
            DeleteTextBook(tbId);

            //检查是否有磁盘碎片的文件
            mTextBookDA.ShardingFile.CheckShardFiles();

            return true;
        }

        public void Dispose()
        {
            LantevanLogger.Instance().D(mClassPath, "已释放传输模块的全部资源");

            /*课本数据保存*/
            try
            {
                // A failed list save is logged and does not stop the rest of disposal.
                mTextBookDA.TextbookListSave(TextbookListAll);
            }
            catch (Exception ex)
            {
                LantevanLogger.Instance().D("Error", "课本数据保存出错:" + ex.Message);
            }
            finally
            {
                LantevanLogger.Instance().D(mClassPath, "story.SaveTextBookList()执行结束!");
            }

            // Exceptions here are not caught. They would skip Database_Util.Dispose, which runs
            // only after both saves.
            mDownloadManager.DownloadTaskSave();

            Database_Util.Dispose();
            LantevanLogger.Instance().D(mClassPath, "PS_Download.Dispose()执行结束!");
        }

        /// <summary>
        /// 教材更新
        /// </summary>
        /// <returns></returns>
        public bool UpdateTextBook(string tbId)
        {
            // Only books that are tasks in the download manager can be updated; others return
            // false.
            TransferTextbookModel transTb = mDownloadManager.DownloadTaskGet(tbId);
            if (transTb == null)
                return false;
            // 重新下载教材的新版本
            transTb.IsOnfinished = false;
            transTb.TransProgress = 0;
            mTextBookDA.InsertTextbooksInfo(transTb);
            return AddNewDownloadTB(tbId, transTb.DownloadType, transTb.DownloadChapters, transTb.IsDownloadResource == 1);
        }

        /// <summary>
        /// 激活教材
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool ActiveTextbook(string bookId, string code, out string msg)
        {
            // msg is always assigned. It is set locally for an unknown book; otherwise it is
            // whatever RequestActiveTextbook returns.
            msg = "";
            TransferTextbookModel tb = TextbookListAll.FirstOrDefault(t => t.TextBookId == bookId);
            if (tb == null)
            {
                msg = "教材不存在";
                return false;
            }

            // 激活服务验证激活码
            ActiveRootObject result = RequestActiveTextbook(bookId, code, out msg);
            // Success requires a response whose data is exactly true; a null result or any other
            // value returns false without changing the book.
            if (result == null || result.data != true)
                return false;

            // The new ExpireDate is taken from dataMap via Convert.ToString and persisted.
            tb.ExpireDate = Convert.ToString(result.dataMap);
            mTextBookDA.InsertTextbooksInfo(tb);
            return true;
        }

        /// <summary>
        /// 验证章节树是否有选中
        /// </summary>
        /// <param name="treeChapters"></param>
        /// <returns></returns>
        internal bool IsExistCheckedChapters(IEnumerable<ChaptersModel> treeChapters)
        {
            // Null or empty input returns false. Only items directly in the enumerable are
            // checked, and the input may be enumerated up to three times.
            if (treeChapters != null && treeChapters.Count() > 0)
            {
                return treeChapters.Where(t => t.IsChecked == true).Count() > 0;
            }

            return false;
        }

        /// <summary>
        /// 上层获得下载教材列表
        /// </summary>
        /// <returns></returns>
        public List<TransferTextbookModel> GetLocalMyTextbookList()
        {
            // Reads fresh rows from storage rather than the snapshot, drops deleted books, and
            // syncs each remaining model's download state once before returning. The result is a
            // new list that can be empty.
            List<TransferTextbookModel> list = (mTextBookDA.GetTextbookList())
                .Where(tb => tb.IsDeleted == false).ToList();

            if (list != null && list.Count > 0)
            {
                foreach (var t in list)
                {
                    ManageTools.SyncDownloadStateOnce(t);
                }
            }

            return list;
        }

        public List<TextbookExtend> GetLocalMyTextbookListPublic()
        {
            List<TransferTextbookModel> list = GetLocalMyTextbookList();

            // Each model goes through the explicit conversion to TextbookExtend.
            List<TextbookExtend> lstTB = list.Select(t => (TextbookExtend)t).ToList();

            return lstTB;
        }

        /****************************************************************************
         * 功能概要：合并后的教材更新检查
         ```````````````````````````````````````````````````````````````````````````*/
        public List<TextBookUpdateEntity> CheckTextbookUpdate()
        {
            // Pipeline: fetch the update result, keep matches against locally downloaded books,
            // drop those not found locally, then record the remaining ids in storage. The returned
            // list is the same filtered list that was recorded.
            TBIsUpdateResultModel updateResult = mTextBookDA.GetIsUpdate();

            //过滤本地已下载满的教材
            List<TextBookUpdateEntity> lstUpdated = GetLocalDownMatchTextbook(updateResult.LstTbUpdate);

            // 根据状态位过滤掉不在本地的教材
            lstUpdated = lstUpdated.Where(r => GetTBByIdFromLocal(r.BookId) != null).ToList();

            // 更新教材列表
            Dictionary<string, string> dicTB = GetTBIdDictionary(lstUpdated);
            mTextBookDA.updateByTBIdList(dicTB);

            return lstUpdated;
        }

        private Dictionary<string, string> GetDownloadChapterId(List<string> lstTbid)
        {
            Dictionary<string, string> dictionaryTbChapterList = new Dictionary<string, string>();

            List<string> lstSql;

            List<TransferTextbookModel> textbookAllList = mTextBookDA.GetTextbookList();

            if (textbookAllList == null)
                return dictionaryTbChapterList;

            // Gathers the stored chapter strings of the requested ids; null strings are skipped in
            // the loop below.
            lstSql = textbookAllList.FindAll(m => lstTbid.Contains(m.TextBookId)).Select(s => s.TBDownloadChapters).ToList();

            // 取出章节属性
            foreach (string str in lstSql)
            {
                if (str == null)
                    continue;

                // Each string is comma-separated. Strings with fewer than four fields are ignored,
                // and the first field is the key.
                var arrStr = str.Split(',');

                if (arrStr.Length < 4)
                    continue;

                var tbId = arrStr[0];
                // The flag is the checked constant if any field equals it, otherwise the
                // not-checked constant. For example, "B1,a,b,c" with no field equal to the checked
                // constant maps B1 to the not-checked constant.
                var checkedFlg = arrStr.Contains(ShareConstants.ConstStrIsChecked) == true ? ShareConstants.ConstStrIsChecked : ShareConstants.ConstStrIsNotChecked;

                // When two strings share a first field, the first one wins.
                if (!dictionaryTbChapterList.ContainsKey(tbId))
                    dictionaryTbChapterList.Add(tbId, checkedFlg);
            }

            return dictionaryTbChapterList;
        }

        public List<TextbookExtend> Get3LatelyOpenedBook()
        {
            // 怕平时没用保留的默认是ID倒序，点击的时候会调用Save方法，会修改ID的顺序
            List<TransferTextbookModel> list = TextbookListAll.OrderByDescending(s => s.OpenTextBookTime).Take(3).ToList();

            return list.Select(s => (TextbookExtend)s).ToList();
        }

        public void SetRefreshThumbCallBack(RefreshThumb refreshThumbCallback)
        {
            RefreshThumbCallBack = refreshThumbCallback;
        }
        public void SetNotificationDownloadProgressCallBack(NotifyDownloadProgress notificationDownloadProgressCallBack)
        {
            NotificationDownloadProgressCallBack = notificationDownloadProgressCallBack;
        }

        public void SetQuestionRetryDownloadFailCallBack(QuestionRetryDownloadFail questionRetryDownloadFailCallBack)
        {
            QuestionRetryDownloadFailCallBack = questionRetryDownloadFailCallBack;
        }

        /// <summary>
        /// 前端设置已完成课本数回调函数
        /// </summary>
        /// <param name="notifyDownloadCountCallBack"></param>
        public void SetNotifyDownloadCountCallBack(NotifyDownloadCount notifyDownloadCountCallBack)
        {
            NotifyDownloadCountCallBack = notifyDownloadCountCallBack;
        }

        public void SetQuestionRetryResourceDownloadFailCallBack(QuestionRetryResourceDownloadFail questionRetryResourceDownloadFailCallBack)
        {
            QuestionRetryResourceDownloadFailCallBack = questionRetryResourceDownloadFailCallBack;
        }

        /// <summary>
        /// 获取当前已经激活的教材包
        /// </summary>
        /// <returns></returns>
        public string GetUserActivedBookIds()
        {
            // Adds every book whose ExpireDate differs from the literal compared below, each
            // prefixed with "|". For example, books A and B give "|A|B", and no match gives an
            // empty string.
            string bookIdList = "";
            foreach (var tb in TextbookListAll)
            {
                if (!tb.ExpireDate.Equals("1101000"))
                {
                    bookIdList = bookIdList + "|" + tb.TextBookId;
                }
            }
            return bookIdList;
        }

        /// <summary>
        /// 查询教材是否已激活
        /// </summary>
        /// <param name="bookId"></param>
        /// <returns></returns>
        public bool CheckBookIsActived(string bookId)
        {
            List<TransferTextbookModel> list = TextbookListAll;
            TransferTextbookModel tb = list.FirstOrDefault(t => t.TextBookId.Equals(bookId));
            // An id missing from the snapshot also counts as activated and returns true.
            return tb == null || !tb.ExpireDate.Equals("1101000");
        }
    }
}
