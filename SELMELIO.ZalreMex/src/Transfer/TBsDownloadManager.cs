/*
 * Manages textbook downloads from the web server. Starting a download first saves the book and
 * chapter metadata locally, then creates or reuses a transfer record and picks the chapter tree to
 * fetch. It then registers a TBDownloadOperate in the process-wide TransTextBooksRecords
 * collection, where suspend, resume, cancel and removal later find it by textbook ID. The
 * downloading count is sent to the main window as a named window message whenever that collection
 * changes. Deletion removes the user's rows, and removes the shared book data and files only when
 * no other user's download of that book remains.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SELMELIO.ZalreMex;
using SELMELIO.Data;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Windows;
using SELMELIO.Logs;
using SELMELIO.Utilities;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex.Transfer
{
    public class TBsDownloadManager
    {
        #region Fields

        // Transfer textbook information manager
        private TransTBInfos mTBInfoMgr;
        /// <summary>
        /// Shared singleton collection of active download operations keyed by textbook ID, so every
        /// manager instance sees the same downloads.
        /// </summary>
        private TransTextBooksRecords mTransTBsRecords;

        // Define variable
        TransferTextBookDataAccess mTransTBDAOper;
        TransferChaptersDataAccess mTransChaptersDAOper;
        TextBookCatalogDataAccess mTbcDAOper;
        TextbooksDataAccess mTbDAOper;
        ChaptersDataAccess mChaptersDAOper;
        ResourcesDataAccess mResDAOper;
        UserResourceDataAccess mUserResDAOper;
        OpenBookHistoryDataAccess mOpenBookHistoryOper;
        BookmarkDataAccess mBookmarkDA;
        TextBookFileHelper mTbFileOper;
        #endregion  

        #region Properties
        /// <summary>
        /// Copied onto each TBDownloadOperate created in the second DownloadTextBookFiles overload.
        /// </summary>
        public RefreshThumb RefreshThumbCallBack { get; set; }
        /// <summary>
        /// Invoked only when DownloadTextBookFiles has to create a new transfer record for the
        /// book.
        /// </summary>
        public AddMyTextBook AddMyTextBookCallBack { get; set; }
        public RemoveTBFromMyTextBook RemoveTBFromMyTextBookCallBack { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TBsDownloadManager" /> class.
        /// </summary>
        public TBsDownloadManager()
        {
            mTBInfoMgr = new TransTBInfos();
            // Taken from the singleton, not created, so the duplicate-download checks in this
            // class span all managers.
            mTransTBsRecords = TransTextBooksRecords.SingleInstance;

            mTransTBDAOper = new TransferTextBookDataAccess();
            mTransChaptersDAOper = new TransferChaptersDataAccess();
            mTbcDAOper = new TextBookCatalogDataAccess();
            mTbDAOper = new TextbooksDataAccess();
            mChaptersDAOper = new ChaptersDataAccess();
            mResDAOper = new ResourcesDataAccess();
            mUserResDAOper = new UserResourceDataAccess();
            mOpenBookHistoryOper = new OpenBookHistoryDataAccess();
            mBookmarkDA = new BookmarkDataAccess();
            this.mTbFileOper = new TextBookFileHelper();
        }

        #endregion

        /// <summary>
        /// download textbook information from Web server.
        /// </summary>
        internal Tuple<bool, TransferTextbookModel, string, string> SaveTextbookInfo(string tbId)
        {
            // Failure value returned when the web lookup gives null or the chapter save fails;
            // Item1 is the success flag, Item2 the textbook model, Item3 the server file path and
            // Item4 the preview path.
            Tuple<bool, TransferTextbookModel, string, string> result = new Tuple<bool, TransferTextbookModel, string, string>(false, null, string.Empty, string.Empty);
            var data = this.mTBInfoMgr.GetTextbookInfoFromWeb(tbId);
            if (data != null)
            {
                // The stored size comes from the PC file entry, or 0 when the book has none.
                data.TextbookInfo.Size1 = data.FilePC == null ? 0 : data.FilePC.Size;
                if (data.FilePC != null)
                {
                    // Preview is copied onto FilePC so that Item4 of the returned tuple carries
                    // it.
                    data.FilePC.Preview = data.Preview;
                }

                // The textbook row is saved before the chapters are fetched, so a chapter failure
                // still returns the failure tuple with this row already written.
                this.mTBInfoMgr.SaveTextbook(data.TextbookInfo);

                if (SaveChaptersInfo(tbId))
                {
                    return Tuple.Create(true, data.TextbookInfo, data.FilePC?.Path, data.FilePC?.Preview);
                }
            }

            return result;
          }

        /// <summary>
        /// download chapters information from Web server.
        /// </summary>
        internal bool SaveChaptersInfo(string tbId)
        {
            bool result = false;

            // get textbook's chapters information from Web server.
            List<ChaptersModel> chapters = this.mTBInfoMgr.GetChaptersInfoFromWeb(tbId);
            // A null chapter list from the server counts as failure; a non-null list, even an
            // empty one, is saved and reported as success.
            if (chapters != null)
            {
                // save textbook's chapters information to local db file.
                this.mTBInfoMgr.SaveChaptersByTbid(tbId, chapters);

                result = true;
            }

            return result;
        }

        /// <summary>
        /// 将教材传输信息写入/修改到数据库表（TransferTextbooks）
        /// </summary>
        /// <param name="state">传输状态：0-停止；1-进行中；2-已完成</param>
        /// <param name="type">0-整教材下载；1-章节传输</param>
        public TransferTextbookModel InsertTansferTextBookInfo(string userId, string tbId, int state, int type, TransferTextbookModel textbookInfo)
        {
            TransferTextbookModel result = null;
            // state:0-停止,1-进行中,2-已完成
            // set values into transbooksmodel

            if (textbookInfo != null)
            {
                // A supplied model is reused and its fields are overwritten below, so the caller's
                // object is changed too.
                result = textbookInfo;
            }
            else
            {
                result = new TransferTextbookModel();
            }

            result.UserID = userId;
            // ID and TextBookId both hold the textbook ID.
            result.ID = result.TextBookId = tbId;
            result.TransState = state;
            result.TransType = type;
            result.TransProgress = 0;
            // Download time and open time get the same timestamp string, in the application's date
            // format.
            string currentDateTime = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE);

            result.DownloadTime = currentDateTime;
            result.OpenTextBookTime = currentDateTime;

            // 如果教材下载失败--先删除下载失败的章节数据
            mTransTBDAOper.DeleteTransTextbooks(userId, tbId);

            // Because the user's existing row for this book was deleted just before, repeated
            // calls such as a retry after failure start from a fresh record.
            mTransTBDAOper.InsertTextbooksInfo(result);

            return result;
        }

        /// <summary>
        /// Download the chapter to show the tree.
        /// </summary>
        internal ChaptersModelList GetContentChaptersTree(string tbId)
        {
            var chaptersList = this.mTBInfoMgr.GetChaptersByTbId(tbId);

            return this.mTBInfoMgr.GetChaptersListTree(chaptersList);
        }

        public void DownloadTextBookFiles(string tbId, int nType,
            IEnumerable<ChaptersModel> treeChapters, ref TransferTextbookModel transTB, int nStateFlg = 0)
        {
            string userId = CommonParamter.Instance.LoginUserId;
            // A book already in the shared collection and not yet Completed is not started again;
            // the user gets an info toast instead.
            if (this.mTransTBsRecords.IsDownloadTBsContainsTB(tbId) &&
                this.mTransTBsRecords.DownloadTBsCollection[tbId].TransState != TransferState.Completed)
            {
                MessageBus.Default.Send<ToastInfo>(new ToastInfo
                {
                    Content = "当前教材正在下载中，请稍等！",
                    IconType = ToastMessageIconType.Info 
                });
                return;
            }

            //Request Track
            string strType = nType == 0 ? "无懈下载" : "章节传输";
            string stateFlg = string.Empty;
            // Maps nStateFlg to the tracking label: 0 first download, 1 resume after pause, 2
            // re-download after delete; other values leave the label empty.
            switch (nStateFlg)
            {
                case 0:
                    stateFlg = "首次下载";
                    break;
                case 1:
                    stateFlg = "暂停后继续下载";
                    break;
                case 2:
                    stateFlg = "删除后重新下载";
                    break;
            }
            // Chapter IDs are joined with "--" for the tracking event, e.g. IDs "a" and "b" give
            // "a--b".
            string chapterNames = treeChapters == null ? string.Empty : string.Join("--", treeChapters.Select(a => a.ID));
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "005",
                Passive = tbId,
                FromPos = "TBDownloadManager:82",
                Params = string.Format("传输方式={0};下载状态={1};传章节ids={2};", strType, stateFlg, chapterNames)
            });

            Tuple<bool, TransferTextbookModel, string, string> retResult = new Tuple<bool, TransferTextbookModel, string, string>(false, null, string.Empty, string.Empty);
            // 1、保存教材《教材信息、章节信息》, 成功才执行后续操作
            try
            {
                // Exceptions from the metadata save are logged and fall through to the failure
                // branch with the default tuple.
                retResult = this.SaveTextbookInfo(tbId);
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("数据出错了！--" + ex.ToString());
            }

            if (retResult == null || !retResult.Item1)
            {
                CustomMessageBox.Info("下载失败！", "系统温馨提示", "", null);
                if (transTB != null)
                {
                    // Resuming after a pause restores the backed-up data through a temporary
                    // operation with no chapter list.
                    if (nStateFlg == 1)
                    {
                        var operDownload = new TBDownloadOperate(transTB, null);
                        operDownload.CheckAndRevertBackupData();
                    }

                    if (nStateFlg == 2)
                    {
                        // A failed re-download after delete leaves the record as a chapter
                        // transfer (type 1); in every failure case the state returns to 0.
                        transTB.TransType = 1;
                    }
                    transTB.TransState = 0;
                }
                return;
            }

            if (transTB == null)
            {
                // No record was passed in, so one is inserted in state 0 and, through the ref
                // parameter, handed back to the caller.
                var addtransTb = InsertTansferTextBookInfo(userId, tbId, 0, nType, retResult.Item2);

                if (addtransTb == null)
                {
                    return;
                }
                transTB = addtransTb;
                this.AddMyTextBookCallBack?.Invoke(transTB);
            }
            // A whole-book download, or a call with no chapter selection, loads the full tree and
            // checks every node; e.g. a resume with TransType 1 and null chapters still fetches
            // all chapters.
            if (nType != 1 || treeChapters == null)
            {
                treeChapters = this.GetContentChaptersTree(tbId);
                this.CheckedAllChapters(treeChapters);
            }

            // State 1 and progress 0 are set on the shared model before the operation is created,
            // so the UI sees the book as in progress.
            transTB.TransState = 1;
            transTB.TransType = nType;
            transTB.TransProgress = 0;
            DownloadTextBookFiles(transTB, treeChapters, retResult.Item3, retResult.Item4, nStateFlg);
        }


        /// <summary>
        /// 教材文件下载将档案写入资料夹、将下载进度监控执行情况保存到数据库.
        /// </summary>
        /// <param name="treeChapters">章节集合</param>
        public void DownloadTextBookFiles(TransferTextbookModel transTb,
            IEnumerable<ChaptersModel> treeChapters, string serverBookPath, string serverThumPath, int nStateFlg = 0)
        {
            // The operation gets the server zip path and thumbnail path from SaveTextbookInfo's
            // Item3 and Item4.
            TBDownloadOperate tbDownloadOpertate = new TBDownloadOperate(transTb, treeChapters);
            tbDownloadOpertate.RefreshThumbCallBack = this.RefreshThumbCallBack;
            tbDownloadOpertate.RemoveTBFromMyTextBookCallBack = this.RemoveTBFromMyTextBookCallBack;
            tbDownloadOpertate.TbZipPath = serverBookPath;
            tbDownloadOpertate.TbThumbPathName = serverThumPath;

            TBDownloadOperate existingTB = null;
            // 将教材加入教材下载记录集合
            if (!this.mTransTBsRecords.TryAddDownloadTB(transTb.ID, tbDownloadOpertate, out existingTB))
            {
                // 如果已经存在，返回，暂停教材后做一个开始下载的操作时会重复Work两次
                return;
            }

            LogHelper.Instance.Debug(string.Format("开始下载教材{0}", transTb.ID));
            // When the operation finishes it calls back to resend the downloading count.
            tbDownloadOpertate.DownLoadTbFinishedCallBack = new DownloadTbFinished(this.SetDownloadingCount);
            this.SetDownloadingCount();
            // Work starts only when fewer than four collection entries report Downloading;
            // otherwise the operation stays registered without being started here.
            if (this.GetTBDownloadingCount() < 4)
            {
                tbDownloadOpertate.Work();
            }
            // The load-finished message is skipped on resume after pause (nStateFlg 1).
            if (nStateFlg != 1)
            {
                WindowMessages.SendMessage2WinByName("SELMELIO_MAINWINDOW_LOAD_DOWNFINISH", ApplicationConsts.SELMELIO_PRODUCT_NAME_RECITE);
            }
        }

        private void SetDownloadingCount()
        {
            // The count is appended to the message name, e.g. a count of 3 sends
            // "SELMELIO_MAINWINDOW_SET_DOWNLOAD_COUNT3".
            WindowMessages.SendMessage2WinByName("SELMELIO_MAINWINDOW_SET_DOWNLOAD_COUNT" + this.mTransTBsRecords.GetDoloadCount(), ApplicationConsts.SELMELIO_PRODUCT_NAME_RECITE);
        }

        /// <summary>
        /// 传入章节集合，勾选其下的所有章节.
        /// </summary>
        /// <param name="treeChapters">章节集合</param>
        private void CheckedAllChapters(IEnumerable<ChaptersModel> treeChapters)
        {
            // Recurses into every sub-chapter list, so the whole tree ends up checked.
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
        /// Depth-first search that returns on the first node whose IsChecked is true at any depth;
        /// an empty sequence gives false.
        /// </summary>
        public bool IsExistCheckedChapters(IEnumerable<ChaptersModel> treeChapters)
        {
            foreach (var item in treeChapters)
            {
                if (item.IsChecked == true)
                {
                    return true;
                }
                else if (item.SubChaptersList != null && this.IsExistCheckedChapters(item.SubChaptersList))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false on the first node that is unchecked at any depth; an empty sequence gives
        /// true.
        /// </summary>
        public bool IsAllCheckedChapters(IEnumerable<ChaptersModel> treeChapters)
        {
            foreach (var item in treeChapters)
            {
                if (item.IsChecked == false)
                {
                    return false;
                }
                else if (item.SubChaptersList != null && !this.IsAllCheckedChapters(item.SubChaptersList))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 设置章节选择状态.
        /// </summary>
        public void SetChapterState(IEnumerable<ChaptersModel> treeChapters, string strTBId)
        {
            string userId = CommonParamter.Instance.LoginUserId;
            // Loads the user's transferred chapters for the book; with a null list the checked
            // states are left as they were.
            TransferChapterModelList transedCharpterList = this.mTransChaptersDAOper.GetTransedChapters(userId, strTBId);
            if (transedCharpterList == null)
            {
                return;
            }
            foreach (ChaptersModel chapterMdl in treeChapters)
            {
                // A node is checked only when its ID matches a transferred chapter's ChapterId;
                // the recursion below queries the list again for each sub-chapter level.
                chapterMdl.IsChecked = transedCharpterList.Any(a => a.ChapterId == chapterMdl.ID);
                if (chapterMdl.SubChaptersList != null)
                {
                    this.SetChapterState(chapterMdl.SubChaptersList, strTBId);
                }
            }
        }

        /// <summary>
        /// 删除不喜欢的教材（删除章节里面相关的资源文件，章节信息，章节状态信息）
        /// 1、当教材下只绑定这一本教材时删除资源信息、教材信息、章节信息；
        /// 2、教材下绑定多本教材时，只删除章节信息.
        /// 3、删除此教材相关的资源文件.
        /// </summary>
        public bool DeleteDownloadedTextBook(TransferTextbookModel transTB, bool isOffline = false)
        {
            var userId = CommonParamter.Instance.LoginUserId;
            // The user's own transfer record and transferred chapters are removed first, so the
            // count below covers only other users' downloads of this book.
            mTransTBDAOper.DeleteTransTextbooks(userId, transTB.ID);
            mTransChaptersDAOper.DeleteTransChaptersByBookID(userId, transTB.ID);
            TransferTextbookModelList allDownTBs = mTransTBDAOper.GetAllUserDownloadedTextbooks(transTB.ID);

            // 当教材下只绑定这一本教材时删除资源信息、教材信息、教材目录信息
            if (allDownTBs == null || allDownTBs.Count < 1)
            {
                this.mTbDAOper.DeleteLocalTextbooks(transTB.ID);
                this.mResDAOper.DelResourcesByTbid(transTB.ID);
                this.mTbFileOper.DeleteTextbookFiles(transTB.ID);
                // delete sdf file
                this.DeleteTbSDFFiles(userId, transTB.ID);
            }

            // clear user bookmarks info
            this.mBookmarkDA.DelBookMarks(transTB.ID, userId);

            //Delete user resources
            mUserResDAOper.DelUserResources(userId, transTB.ID);

            //Delete Open book history info
            this.mOpenBookHistoryOper.DelOpenBookHistory(transTB.ID, userId);

            //delete catalog info 
            //Delete TextbookCatalog and it's Annotations where textbook is deleted from menu my textbook
            this.mTbcDAOper.DeleteTextbookCatalogAnnotsInfoByTextbookId(transTB.ID);

            //Remove from download list
            this.mTransTBsRecords.RemoveDownloadTB(transTB.ID);
            // Returns true on every path that completes; exceptions from the data-access calls are
            // not caught here.
            return true;
        }

        public bool CancelDownloadTextBookByTBId(TransferTextbookModel transTB)
        {
            bool bOneChapDown = true;
            try
            {
                string loginUserId = CommonParamter.Instance.LoginUserId;
                TBDownloadOperate existingTB = null;
                // update download book state before delete downloaded book info
                if (this.mTransTBsRecords.TryRemoveDownloadTB(transTB.ID, out existingTB))
                {
                    this.SetDownloadingCount();
                    existingTB.Abort();
                    // Short pause after Abort before CheckIsUpdate is read.
                    Thread.Sleep(600);
                    // 删除前，判断是否在更新，若是，则提示用户取消下载操作不成功
                    if (existingTB.CheckIsUpdate())
                    {
                        // During an update the backup is restored and false is returned, so
                        // nothing is deleted.
                        existingTB.CheckAndRevertBackupData();

                        return false;
                    }
                }
                else
                {
                    // With no active operation, a temporary one built from the record is used only
                    // for the update check and for deleting resource files.
                    existingTB =
                        new TBDownloadOperate(transTB, null);
                    if (existingTB.CheckIsUpdate())
                    {
                        existingTB.CheckAndRevertBackupData();

                        return false;
                    }
                }

                // 判断教材下用户绑定的章节有没有完成资源下载

                int nCount =
                    this.mTransChaptersDAOper.GetTransedChapters(loginUserId, transTB.ID).Where(
                        o =>
                        o.TransState == 1).Count();

                // 没有完成资源下载的直接删除资源信息、教材信息、章节信息相关表中的数据
                if (nCount < 1)
                {
                    // No chapter has finished, so the whole book is deleted and true tells the
                    // caller it is gone.
                    DeleteDownloadedTextBook(transTB);
                    return true;
                }

                // Some chapters are finished: only the resource files of this download are
                // deleted, and the book is kept as a finished chapter transfer.
                existingTB.DeleteTBDownloadResFiles();

                transTB.TransType = 1;
                transTB.TransProgress = 100;

                // Persists state 1, type 1 and progress 100 to match the in-memory changes above.
                this.mTransTBDAOper.UpdateTransStateTypeByID(
                    loginUserId, transTB.ID, 1, 1, 100,
                    1);

                // False here tells the caller the book stays in the list.
                bOneChapDown = false;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("CancelDownLoadTextBooksFiles" + ex.ToString());
                // Any exception is logged and reported as false, so the caller keeps the book.
                return false;
            }

            return bOneChapDown;
        }

        public int GetTBDownloadingCount()
        {
            int downloadingCount = 0;
            try
            {
                // Counts entries in the shared collection whose state is Downloading; on an
                // exception the error is logged and 0 is returned.
                downloadingCount =
                    this.mTransTBsRecords.DownloadTBsCollection.Where(
                        o =>
                        o.Value.TransState == SELMELIO.Models.TransferState.Downloading).Count();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("获取正在传输的书本数量异常：" + ex);
            }

            return downloadingCount;
        }

        /// <summary>
        /// 暂停教材下载：对下载教材在下载进程队列结构中删除，然后更新教材传输状态为暂停（0）
        /// </summary>
        public bool SuspendDownloadTextBook(TransferTextbookModel transTB, bool bSaveTransInfo = true)
        {
            bool bret = true;
            try
            {
                // A book not in the collection is left untouched: nothing is suspended or saved.
                if (this.mTransTBsRecords.IsDownloadTBsContainsTB(transTB.ID))
                {
                    this.mTransTBsRecords.DownloadTBsCollection[transTB.ID].SuspendDownloadTb();

                    // 修改下载进度，暂停下载
                    if (bSaveTransInfo)
                    {
                        // Saves state 0 with the current type and progress, so a later resume
                        // continues from this record.
                        this.mTransTBDAOper.UpdateTransStateTypeByID(
                        transTB.UserID, transTB.ID, 0, transTB.TransType,
                        transTB.TransProgress, 1);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("SuspendDownLoadTextBook" + ex.ToString());
            }

            return bret;
        }

        /// <summary>
        /// 恢复教材下载： 更新教材传输状态为恢复（1）、重新加入下载进程队列结构后自动下载.
        /// </summary>
        public bool ResumeDownloadTextBook(TransferTextbookModel transTB)
        {
            bool bret = true;
            try
            {
                if (this.mTransTBsRecords.IsDownloadTBsContainsTB(transTB.ID))
                {
                    // A registered operation is resumed in place; otherwise the download is
                    // restarted from metadata with no chapter selection and nStateFlg 0.
                    this.mTransTBsRecords.DownloadTBsCollection[transTB.ID].ResumeDownloadTb();
                }
                else
                {
                    DownloadTextBookFiles(transTB.ID, transTB.TransType, null, ref transTB);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("ResumeDownLoadTextBook" + ex.ToString());
            }
            return bret;
        }

        /// <summary>
        /// delete the sdf files
        /// </summary>
        public void DeleteTbSDFFiles(string userId, string tbId)
        {
            try
            {
                //delete  the oper-data files
                ExplorerHelper.DeleteDir(UtilityHelper.GetAnnotFolderPath(userId, tbId));

            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("DeleteTbSDFFiles" + ex.Message);
            }
        }

        #region 下载异常回滚操作

        /// <summary>
        /// 下载过程中产生异常或者删除异常，强制删除下载列表里的教材
        /// </summary>
        public void RemoveDownloadBook(TransferTextbookModel transTB)
        {
            TBDownloadOperate existingTB = null;
            // update download book state before delete downloaded book info
            if (this.mTransTBsRecords.TryRemoveDownloadTB(transTB.ID, out existingTB))
            {
                this.SetDownloadingCount();
                // 删除前，判断是否在更新，若是，则提示用户取消下载操作不成功
                if (existingTB.CheckIsUpdate())
                {
                    // During an update the mask text is changed and the backup restored, and the
                    // book data is not deleted.
                    transTB.MaskText = "？？？？？";
                    existingTB.CheckAndRevertBackupData();//最后再是改变下载操作符的回滚状态
                    return;
                }

                // The mask text is set before DeleteDownloadedTextBook runs, so the book shows as
                // being deleted.
                transTB.MaskText = "正在删除";
                this.DeleteDownloadedTextBook(transTB);
            }
        }
        #endregion

    }
}
