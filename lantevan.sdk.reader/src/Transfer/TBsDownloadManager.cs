/*
 * Manages the download, pause, resume, abort and removal of textbooks for the logged-in user. A
 * download first fetches the textbook and chapter info from the web and saves it locally, then
 * writes a transfer record. It then builds a TBDownloadOperate and registers it under its
 * DownloadUid in the TransTextBooksRecords singleton, which the pause, resume, abort and remove
 * methods use to find it again. The UI is kept in step through the assignable callbacks and the
 * message bus, and teacher-side windows receive the downloading count as window messages. Deletion
 * removes the per-user rows first and removes shared textbook data only when no user still has the
 * book downloaded.
 */
using System.Collections.Generic;
using System.Linq;
using SELMELIO.Data;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Utilities;
using SELMELIO.Logs;
using System;
using System.Windows;
using System.Collections.Concurrent;
using SELMELIO.Windows;
using Newtonsoft.Json;
using lantevan.sdk.dao;

namespace lantevan.sdk.reader.Transfer
{
    /// <summary>
    /// Running downloads are not kept in this class but in the shared records singleton, so every
    /// instance of the manager works on the same download queue.
    /// </summary>
    public class TBsDownloadManager
    {
        /// <summary>
        /// Fetches textbook and chapter info from the web, stores it locally and builds the chapter
        /// tree from the stored rows.
        /// </summary>
        TransTBInfos mTBInfoMgr = new TransTBInfos();

        /// <summary>
        /// Copied onto each new TBDownloadOperate when it is created, so assigning a new delegate
        /// later does not reach downloads that are already queued.
        /// </summary>
        RefreshThumb mRefreshThumbCallBack;
        public RefreshThumb RefreshThumbCallBack
        {
            get { return mRefreshThumbCallBack; }
            set { mRefreshThumbCallBack = value; }
        }
        /// <summary>
        /// Invoked only when a download starts without an existing transfer record, right after
        /// that record has been inserted.
        /// </summary>
        AddMyTextBook mAddMyTextBookCallBack;
        public AddMyTextBook AddMyTextBookCallBack
        {
            get { return mAddMyTextBookCallBack; }
            set { mAddMyTextBookCallBack = value; }
        }
        /// <summary>
        /// Invoked with the freshly fetched textbook info when a download is started for a transfer
        /// record that already exists.
        /// </summary>
        Action<TransferTextbookModel> mUpdateMyTextbook;
        public Action<TransferTextbookModel> UpdateMyTextBook
        {
            get { return mUpdateMyTextbook; }
            set { mUpdateMyTextbook = value; }
        }
        /// <summary>
        /// Like the thumbnail callback, this is copied onto each TBDownloadOperate at creation.
        /// </summary>
        RemoveTBFromMyTextBook mRemoveTBFromMyTextBook;
        public RemoveTBFromMyTextBook RemoveTBFromMyTextBookCallBack
        {
            get { return mRemoveTBFromMyTextBook; }
            set { mRemoveTBFromMyTextBook = value; }
        }

        /// <summary>
        /// Shared singleton holding the queued and running downloads; adds, removals and lookups
        /// all use the DownloadUid as key.
        /// </summary>
        TransTextBooksRecords mTransTBsRecords = TransTextBooksRecords.SingleInstance;

        TransferTextBookDataAccess mTransTBDAOper = new TransferTextBookDataAccess();

        TransferChaptersDataAccess mTransChaptersDAOper = new TransferChaptersDataAccess();

        TextbooksDataAccess mTbDAOper = new TextbooksDataAccess();

        ChaptersDataAccess mChaptersDAOper = new ChaptersDataAccess();

        ResourcesDataAccess mResDAOper = new ResourcesDataAccess();

        UserResourceDataAccess mUserResDAOper = new UserResourceDataAccess();

        OpenBookHistoryDataAccess mOpenBookHistoryOper = new OpenBookHistoryDataAccess();

        BookmarkDataAccess mBookmarkDA = new BookmarkDataAccess();

        TextBookFileHelper mTbFileOper = new TextBookFileHelper();

        TopicResourceDataAccess mTopicResourceDA = new TopicResourceDataAccess();

        JsonHelper mjsonHelper = new JsonHelper();

        #region Public Method
        /// <summary>
        /// Returns (success, textbook info, server book path, server preview path); Item1 is true
        /// only when both the textbook info and the chapter list came back from the web, otherwise
        /// the default (false, null, empty, empty) is returned. Exceptions from the web calls are
        /// not caught here; DownloadTextBookFiles catches and logs them.
        /// </summary>
        internal Tuple<bool, TransferTextbookModel, string, string> SaveTextbookInfo(string tbId)
        {
            Tuple<bool, TransferTextbookModel, string, string> item = new Tuple<bool, TransferTextbookModel, string, string>(false, null, string.Empty, string.Empty);

            var result = mTBInfoMgr.GetTextbookInfoFromWeb(tbId);
            if (result != null)
            {
                //图书文件大小
                result.TextbookInfo.Size1 = result.FilePC == null ? 0 : result.FilePC.Size;
                // Copying the preview onto FilePC is what lets Item4 of the returned tuple carry
                // the preview path.
                result.FilePC.Preview = result.Preview;
                // The textbook row is saved before the chapters are fetched, so a failed chapter
                // fetch still leaves this row stored even though false is returned.
                mTBInfoMgr.SaveTextbook(result.TextbookInfo);

                if (SaveChaptersInfo(tbId))
                {
                    return Tuple.Create(true, result.TextbookInfo, result.FilePC?.Path, result.FilePC?.Preview);
                }
            }
            return item;
        }

        /// <summary>
        /// 保存章节信息及教材和章节资源的关联信息，后期可能拆分
        /// </summary>
        /// <param name="tbId"></param>
        internal bool SaveChaptersInfo(string tbId)
        {
            var result = false;
            // Only null counts as failure; an empty chapter list is still saved and reported as
            // success.
            var lstChapters = mTBInfoMgr.GetChaptersInfoFromWeb(tbId);

            if (lstChapters != null)
            {
                mTBInfoMgr.SaveChaptersByTbid(tbId, lstChapters);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Reuses the given model when one is passed, overwriting its ids, state and times; both ID
        /// and TextBookId become tbId, and the download time and open time share one timestamp.
        /// </summary>
        internal TransferTextbookModel InsertTansferTextBookInfo(string userId, string tbId, int state, int type,
            TransferTextbookModel textbookInfo)
        {
            TransferTextbookModel transTextbookModel = null;
            if (textbookInfo != null)
            {
                transTextbookModel = textbookInfo;
            }
            else
            {
                transTextbookModel = new TransferTextbookModel();
            }

            transTextbookModel.UserID = userId;
            transTextbookModel.ID = transTextbookModel.TextBookId = tbId;
            transTextbookModel.TransState = state;
            transTextbookModel.TransType = type;
            transTextbookModel.TransProgress = 0;
            transTextbookModel.DownloadBookByMyBookFlg = false;
            string downloadTime = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE);
            transTextbookModel.DownloadTime = downloadTime;
            transTextbookModel.OpenTextBookTime = downloadTime;

            // Deleting the row for this user and book before inserting replaces any earlier record
            // instead of adding a second one.
            mTransTBDAOper.DeleteTransTextbooks(userId, tbId);
            mTransTBDAOper.InsertTransTextbooksInfo(transTextbookModel);

            return transTextbookModel;
        }

        /// <summary>
        /// 获取教材章节目录
        /// </summary>
        /// <param name="tbId"></param>
        /// <returns></returns>
        internal ChaptersModelList GetContentChaptersTree(string tbId)
        {
            // The chapters are read from the local store, so SaveChaptersInfo must have run first
            // for the tree to be filled.
            var chaptersList = mTBInfoMgr.GetChaptersByTbId(tbId);

            return mTBInfoMgr.GetChaptersListTree(chaptersList);
        }

        /// <summary>
        /// Entry point for a download: nType 0 is whole-book and other values chapter download, and
        /// nStateFlg 0/1/2 means from the textbook center, an update, or continue. When transTB is
        /// null, a new transfer record is created and handed back through the ref.
        /// </summary>
        internal void DownloadTextBookFiles(string tbId, int nType, IEnumerable<ChaptersModel> treeChapters,
            ref TransferTextbookModel transTB, bool isDownloadRes = true, int nStateFlg = 0, int referer = 1)
        {
            string userId = CommonParamter.Instance.LoginUserId;
            // With resource download turned off in the settings, only the book file is downloaded,
            // whatever the caller asked for.
            if (CommonParamter.Instance.ResourceDownload != 1)
            {
                // 状态为不支持下载解析包
                isDownloadRes = false;
                treeChapters = null;
            }
            if (!isDownloadRes)
            {
                treeChapters = null;    // 只下载教材时，认为不包含章节资源
            }

            // This check looks up the records by tbId and shows a warning toast while that entry
            // is in any state other than Done.
            if (mTransTBsRecords.IsDownloadTBsContainsTB(tbId)
                && mTransTBsRecords.DownloadTBsCollection[tbId].TransState != TransferState.Done)
            {
                MessageBus.Default.Send(new ToastInfo
                {
                    Content = "该书籍正在下载中",
                    IconType = ToastMessageIconType.Warning,
                });

                return;
            }

            var downloadType = nType == 0 ? "整本下载" : "章节下载";
            var from = string.Empty;
            switch (nStateFlg)
            {
                case 0:
                    from = "教材中心下载";
                    break;
                case 1:
                    from = "点击更新下载";
                    break;
                case 2:
                    from = "点击继续下载";
                    break;
            }
            // Builds the comma-joined chapter ids for the tracking event, for example "c1,c2"; it
            // is empty when no chapters are passed.
            var chapterIds = treeChapters == null ? string.Empty : string.Join(",", from ce in treeChapters select ce.ID);

            SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity
            {
                ActionId = "jx200218",//新下载教材
                Passive = tbId,
                FromPos = mClassPath + ".DownloadTextBookFiles",//[迁移代码]下载教材
                Params = "下载类型:" + downloadType + ",下载来源:" + from + ",章节id:" + chapterIds,
            });


            Tuple<bool, TransferTextbookModel, string, string> item = null;
            try
            {
                //取得教材信息
                item = SaveTextbookInfo(tbId);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("从平台获取教材信息失败。[SaveTextbookInfo]" + ex.ToString());
            }

            // On failure only the in-memory model is reset: an update (1) restores its backup, a
            // continue (2) falls back to textbook-only, and the state becomes None.
            if (item == null || !item.Item1)
            {
                MessageBus.Default.Send(new ToastInfo
                {
                    Content = "教材信息获取失败，请稍后重试",
                    IconType = ToastMessageIconType.Warning,
                }, SdkConstants.MESSAGEBUS_TOKEN_MYTEXTBOOK);//加载我的教材

                //取消下载或删除重复教材记录
                if (transTB != null)
                {
                    if (nStateFlg == 1)
                    {
                        //如果是更新
                        var tbDownloadOperate = new TBDownloadOperate(transTB, null);
                        tbDownloadOperate.CheckAndRevertBackupData();
                    }

                    if (nStateFlg == 2)
                    {
                        //如果是点击继续下载(状态为：[更新，暂停，继续下载]时。)
                        transTB.TransType = (int)TransferTextBookType.OnlyTextbook;
                    }

                    transTB.TransState = (int)TransferState.None;
                }

                return;
            }

            if (transTB == null)
            {
                // A new transfer record is written only after the web info was saved, so a failed
                // fetch leaves no transfer row behind.
                TransferTextbookModel tmpTB = InsertTansferTextBookInfo(userId, tbId, (int)TransferState.None, nType, item.Item2);
                if (tmpTB == null)
                {
                    return;
                }

                transTB = tmpTB;

                AddMyTextBookCallBack?.Invoke(transTB);
            }
            else
            {
                UpdateMyTextBook?.Invoke(item.Item2);
            }

            // Loads the full chapter tree and checks every node unless this is a chapter download
            // with a given selection. For example, nType 0 always replaces the passed chapters
            // with the full tree, while nType 1 keeps the user's choice. With isDownloadRes false
            // the chapters stay null.
            if ((nType != 1 || treeChapters == null) & isDownloadRes)
            {
                treeChapters = GetContentChaptersTree(tbId);
                CheckedAllChapters(treeChapters);
            }

            transTB.IsDownloadResource = isDownloadRes ? 1 : 0;
            transTB.TransState = 1;
            transTB.TransType = nType; //整个下载 else 部分下载
            // A resumed or updated download starts its progress again from zero rather than from
            // the stored value.
            if (nStateFlg == 1 || nStateFlg == 2)
            {
                //如果是更新或暂停，或继续下载，将下载进度清空
                transTB.TransProgress = 0;
            }

            // The server book and preview paths come from Item3 and Item4 of the saved textbook
            // info.
            DownloadTextBookFiles(transTB, treeChapters, item.Item3, item.Item4, nStateFlg, referer);
        }

        /// <summary>
        /// 下载图书文件
        /// </summary>
        /// <param name="transTb"></param>
        /// <param name="nStateFlg">为1时是Update下载</param>
        internal void DownloadTextBookFiles(TransferTextbookModel transTb, IEnumerable<ChaptersModel> treeChapters,
            string serverBookPath, string serverThumPath, int nStateFlg = 0, int referer = 1)
        {
            // A new operate is built even when the registry might refuse it, because
            // TryAddDownloadTB below decides whether it is used.
            TBDownloadOperate tbDownloadOperate = new TBDownloadOperate(transTb, treeChapters);
            tbDownloadOperate.IsUpdate = nStateFlg == 1 ? true : false;//是否Update
            tbDownloadOperate.Referer = referer;
            tbDownloadOperate.RefreshThumbCallBack = RefreshThumbCallBack;
            tbDownloadOperate.RemoveTBFromMyTextBookCallBack = RemoveTBFromMyTextBookCallBack;

            // Rewrites the path segment "/51/" to the configured BookDir53 value; for example
            // "a/51/b.zip" with BookDir53 "X" becomes "a/X/b.zip".
            serverBookPath = serverBookPath.Replace("/51/", "/" + CommonParamter.Instance.BookDir53 + "/");
            tbDownloadOperate.TbZipPath = serverBookPath;
            tbDownloadOperate.TbThumbPathName = serverThumPath;



            TBDownloadOperate to;
            // Adding fails when the DownloadUid is already registered; the method then returns
            // without a message and the new operate is dropped.
            if (!mTransTBsRecords.TryAddDownloadTB(transTb.DownloadUid, tbDownloadOperate, out to))
            {
                return;
            }
            LogHelper.Instance.Debug(string.Format("教材[{0}]已经加入下载队列。", transTb.ID));

            //添加下载进程委托
            tbDownloadOperate.NotifyDownloadCountCallBack = SetDownloadingCount;

            //通知显示下载数量
            SetDownloadingCount();
            // When no download is in the Processing state, this one starts right away. Otherwise
            // only its thumbnail is fetched and it stays registered in the records.
            if (GetTBDownloadingCount() < 1)
            {
                tbDownloadOperate.Work();
            }
            else
            {
                tbDownloadOperate.StartDownLoadTextBookThumb();
            }

            //添加到队列后通知其他教师端
            if (nStateFlg != 1)
            {//如果不是更新
                // Updates are left out of this notification, so the receiving windows hear only
                // about new books added to the queue.
                WindowMessages.SendMessage2WinByName("TextbookDownloadAddOne", SdkConstants.SELMELIO_PRODUCT_NAME_TEACHER);
            }
        }

        /// <summary>
        /// 将下载状态发送给其他产品
        /// </summary>
        private void SetDownloadingCount()
        {
            try
            {
                // Sends the current count appended to a fixed message prefix. Exceptions are
                // swallowed so that a failed notification never breaks the download flow that
                // called it.
                WindowMessages.SendMessage2WinByName("GetTextbookDownloadCount??<*>()??" + mTransTBsRecords.GetDoloadCount().ToString(),
                    SdkConstants.SELMELIO_PRODUCT_NAME_TEACHER);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 设置全部选中
        /// </summary>
        /// <param name="treeChapters"></param>
        private void CheckedAllChapters(IEnumerable<ChaptersModel> treeChapters)
        {
            // Recursive depth-first walk that marks every node and its subchapters; the caller
            // must pass a non-null sequence.
            foreach (var item in treeChapters)
            {
                item.IsChecked = true;
                if (item.SubChaptersList != null)
                {
                    CheckedAllChapters(item.SubChaptersList);
                }
            }
        }

        /// <summary>
        /// 是否选中部分章节
        /// </summary>
        /// <param name="treeChapters"></param>
        /// <returns></returns>
        internal bool IsExistCheckedChapters(IEnumerable<ChaptersModel> treeChapters)
        {
            // Returns at the first checked node in depth-first order; an empty tree returns false.
            foreach (var item in treeChapters)
            {
                if (item.IsChecked == true)
                    return true;
                if (item.SubChaptersList != null)
                {
                    if (IsExistCheckedChapters(item.SubChaptersList))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 是否全部选中
        /// </summary>
        /// <param name="treeChapters"></param>
        /// <returns></returns>
        internal bool IsAllCheckedChapters(IEnumerable<ChaptersModel> treeChapters)
        {
            // Returns false at the first node that is not checked; an empty tree returns true.
            foreach (var item in treeChapters)
            {
                if (item.IsChecked == false)
                    return false;
                if (item.SubChaptersList != null)
                {
                    if (!IsAllCheckedChapters(item.SubChaptersList))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 设置下载状态
        /// </summary>
        /// <param name="treeChapters"></param>
        /// <param name="strTBId"></param>
        internal void SetChapterState(IEnumerable<ChaptersModel> treeChapters, string strTBId)
        {
            // Checks exactly the chapters that have a transferred-chapter row for this user and
            // book. Each recursion level queries the store again, and a null result leaves the
            // tree unchanged.
            string userId = CommonParamter.Instance.LoginUserId;
            TransferChapterModelList lstTransedChapter = mTransChaptersDAOper.GetTransedChapters(userId, strTBId);

            if (lstTransedChapter == null)
                return;

            foreach (var chapterMdl in treeChapters)
            {
                chapterMdl.IsChecked = lstTransedChapter.Any(a => a.ChapterId == chapterMdl.ID);
                if (chapterMdl.SubChaptersList != null)
                {
                    SetChapterState(chapterMdl.SubChaptersList, strTBId);
                }
            }
        }

        /// <summary>
        /// Returns false only when an exception is caught and logged; rows deleted before the
        /// exception stay deleted.
        /// </summary>
        internal bool DeleteDownloadedTextBook(TransferTextbookModel transTB, bool isOffline = false)
        {
            try
            {
                string userId = CommonParamter.Instance.LoginUserId;
                //删除下载表
                mTransTBDAOper.DeleteTransTextbooks(userId, transTB.ID);
                //删除章节下载表
                mTransChaptersDAOper.DeleteTransChaptersByBookID(userId, transTB.ID);

                // Asks for the downloads of every user, not just the current one, to decide
                // whether shared data can go.
                TransferTextbookModelList allUserDownloadedTB = mTransTBDAOper.GetAllUserDownloadedTextbooks(transTB.ID);
                // Textbook rows, resources, files, class resources and package import data are
                // shared, so they are removed only when no download record remains.
                if (allUserDownloadedTB == null || allUserDownloadedTB.Count < 1)
                {
                    //删教材记录
                    mTbDAOper.DeleteLocalTextbooks(transTB.ID);
                    //删资源记录
                    mResDAOper.DelResourcesByTbid(transTB.ID);
                    //删教材目录 删解析包
                    mTbFileOper.DeleteTextbookFiles(transTB.ID);
                    // 课堂资源删除
                    mTopicResourceDA.DelTopicRes(transTB.ID);

                    //清理合并包记录数据
                    PackageImportDataAccess.Delete(transTB.ID);
                }
                // Per-user data (annotation folder, bookmarks, open history) is removed when the
                // list is null or holds at most one entry for this user.
                if (allUserDownloadedTB == null || allUserDownloadedTB.Where(book => book.UserID == userId).Count() <= 1)
                {
                    //删书签记录
                    DeleteTbSDFFiles(userId, transTB.ID);
                    mBookmarkDA.DelBookMarks(transTB.ID, userId);
                    //删打开历史记录
                    mOpenBookHistoryOper.DelOpenBookHistory(transTB.ID, userId);
                }
                // The in-memory queue entry is removed last, after the stored data.
                mTransTBsRecords.RemoveDownloadTB(transTB.DownloadUid);

                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("删除[DeleteDownloadedTextBook]出错：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 取消画面显示的正在下载的书籍的下载
        /// </summary>
        /// <param name="books"></param>
        internal void AbortAllDownload(List<TransferTextbookModel> books)
        {
            try
            {
                if (books == null || books.Count == 0)
                {
                    return;
                }
                // Takes a snapshot of the registry before ClearAll, so the operates can still be
                // aborted after the shared collection is emptied. The snapshot is looked up by
                // each book's ID.
                var dogs = mTransTBsRecords.DownloadTBsCollection.ToDictionary(item => item.Key, item => item.Value);

                mTransTBsRecords.ClearAll();

                TBDownloadOperate tbNodeResources = null;
                foreach (var item in books)
                {
                    if (dogs.TryGetValue(item.ID, out tbNodeResources))
                    {
                        try
                        {
                            tbNodeResources.Abort();
                            // An update that is aborted has its backup restored, so the previous
                            // version of the book stays usable.
                            if (tbNodeResources.CheckIsUpdate())//如果是Update
                            {
                                tbNodeResources.CheckAndRevertBackupData();
                            }
                        }
                        catch (Exception ex)
                        {
                            // An error on one book is logged and the loop goes on with the rest.
                            LogHelper.Instance.Error(string.Format("书籍[{0}]取消过程中发生错误.[Reason:{1}]", item.ID, ex));
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("取消下载（AbortAllDownload）出错：" + ex?.ToString());
            }
        }

        internal bool IsExistTBDownloading()
        {
            bool result = false;

            // Only downloads in the Processing state count; queued or paused entries do not.
            if (mTransTBsRecords.DownloadTBsCollection.Where(o => o.Value.TransState == TransferState.Processing).Count() > 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 获取正下载中的书籍数量（下载状态为：下载中）
        /// </summary>
        /// <returns></returns>
        internal int GetTBDownloadingCount()
        {
            int result = 0;
            try
            {
                // On an error, 0 is logged and returned, which lets DownloadTextBookFiles start
                // the next download at once.
                result = mTransTBsRecords.DownloadTBsCollection.Where(o => o.Value.TransState == TransferState.Processing).Count();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("获取正下载中的书籍数量（GetTBDownloadingCount）出错：" + ex?.ToString());
            }

            return result;
        }

        /// <summary>
        /// Always returns true. It acts only on a registered download and then stores state None
        /// with PausedByUser, keeping the current type and progress.
        /// </summary>
        internal bool SuspendDownloadTextBook(TransferTextbookModel transTB, bool bSaveTransInfo = true)
        {
            bool result = true;
            try
            {

                if (mTransTBsRecords.IsDownloadTBsContainsTB(transTB.DownloadUid))
                {
                    mTransTBsRecords.DownloadTBsCollection[transTB.DownloadUid].SuspendDownloadTb();

                    if (bSaveTransInfo)
                    {
                        mTransTBDAOper.UpdateTransStateTypeByID(transTB.UserID, transTB.ID, (int)TransferState.None, transTB.TransType, transTB.TransProgress, (int)TransferPauseState.PausedByUser);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("暂停下载（PaulseDownloadTextBookByTBId）出错：" + ex?.ToString());
            }


            return result;
        }

        /// <summary>
        /// Always returns true. A registered download is resumed in place; otherwise the whole
        /// download path is run again with no chapter selection.
        /// </summary>
        internal bool ResumeDownloadTextBook(TransferTextbookModel transTB)
        {
            bool result = true;
            try
            {
                if (mTransTBsRecords.IsDownloadTBsContainsTB(transTB.DownloadUid))
                {
                    mTransTBsRecords.DownloadTBsCollection[transTB.DownloadUid].ResumeDownloadTb();
                }
                else
                {
                    int nStateFlg = 0;
                    var tmpTbDownload = new TBDownloadOperate(transTB, null);
                    // The restart counts as an update when the model shows an update or a backup
                    // from an update is found.
                    if (transTB.IsShowUpdate || tmpTbDownload.CheckIsUpdate())
                    {
                        nStateFlg = 1;
                    }

                    // Because null chapters are passed, the chapter condition in
                    // DownloadTextBookFiles loads the full tree whenever resources are wanted, so
                    // a restarted download takes all chapters.
                    DownloadTextBookFiles(transTB.ID, transTB.TransType,
                        null, ref transTB, transTB.IsDownloadResource == 1, nStateFlg, 1);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("恢复下载（ResumeDownloadTextBookByTBId）出错：" + ex?.ToString());
            }


            return result;
        }

        /// <summary>
        /// Aborts only a registered download and leaves it in the records; RemoveDownloadBook is
        /// what takes it out.
        /// </summary>
        internal void Abort(TransferTextbookModel transTB)
        {
            try
            {

                if (mTransTBsRecords.IsDownloadTBsContainsTB(transTB.DownloadUid))
                {
                    mTransTBsRecords.DownloadTBsCollection[transTB.DownloadUid].Abort();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("恢复下载（ResumeDownloadTextBookByTBId）出错：" + ex?.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Deletes this user's annotation folder for the book; any error is logged with its message
        /// only and not passed on.
        /// </summary>
        internal void DeleteTbSDFFiles(string userId, string tbId)
        {
            try
            {
                var annotDirPath = LantevanPathHelper.GetAnnotFolderPath(userId, tbId);
                ExplorerHelper.DeleteDir(annotDirPath);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("删除FDF(DeleteTbSDFFiles)出错：" + ex.Message);
            }
        }

        /// <summary>
        /// Returns false only when the removed download was an update: its backup is restored and
        /// the local book is kept. A book that is not registered is left alone and true is
        /// returned.
        /// </summary>
        internal bool RemoveDownloadBook(TransferTextbookModel transTB)
        {
            TBDownloadOperate tbDownloadOperate = null;
            bool bRemoved = mTransTBsRecords.TryRemoveDownloadTB(transTB.DownloadUid, out tbDownloadOperate);
            if (bRemoved)
            {
                SetDownloadingCount();
                if (tbDownloadOperate.CheckIsUpdate())
                {
                    transTB.MaskText = "还原中...";
                    tbDownloadOperate.CheckAndRevertBackupData();
                    return false;
                }
                else
                {
                    transTB.MaskText = "删除中...";
                    DeleteDownloadedTextBook(transTB);
                }
            }

            return true;
        }

        /// <summary>
        /// Full class path, used as the FromPos prefix of the tracking event.
        /// </summary>
        private static readonly string mClassPath = SELMELIO.DataAnalytics.Bootstrap.TrackerUtils.GetClassOrMethodFullPath("SELMELIO", "reader", "Transfer", "TBsDownloadManager");
    }
}
