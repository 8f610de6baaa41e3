using SELMELIO.ZalreMex.Extensions;
using SELMELIO.ZalreMex.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using SELMELIO.Windows;
using SELMELIO.Models;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Logs;
using SELMELIO.ZalreMex.View;
using SELMELIO.Utilities;
using SELMELIO.HttpProxy;
using SELMELIO.Reader.View.UserControls;
using SELMELIO.Reader.Wrapper;
using SELMELIO.CaptureLib;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.CalveNix;
using System.Diagnostics.CodeAnalysis;
using SELMELIO.ZalreMex.View.UserControls;
using System.Data;
using SELMELIO.Data;
using SELMELIO.ZalreMex.Common;
using System.Net.NetworkInformation;
using SELMELIO.Threading;
using AxIxlaNia;
using IxlaNia;
using System.Diagnostics.Tracing;
using SELMELIO.ZalreMex.Transfer;
using SELMELIO.Reader;
using System.Windows.Threading;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Tracker;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics;
using System.ComponentModel;
using SELMELIO.ZalreMex.Model;
using System.Runtime.CompilerServices;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitOpenTextbook()
        {
            mOpenTextBook = new BackgroundWorker();
            mOpenTextBook.DoWork += mOpenTextBook_DoWork;
            mOpenTextBook.RunWorkerCompleted += mOpenTextBook_RunWorkerCompleted;

            ucMyTextBooks.OpenTextBookEvent += mybook_OpenTextBookFuction;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mybook_OpenTextBookFuction(string id, int state)
        {
            CommonParamter.Instance.IsSeeMyBook = true;
            OpenBookFileByBookID(id, state, CommonParamter.Instance.LoginUserId);
        }

        //打开书
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenBookFileByBookID(string tbId, int nOpenFlg, string userId, List<UserResourceModel> userResList = null)
        {
            try
            {
                //当前线程繁忙，不响应事件
                if (mOpenTextBook.IsBusy)
                {
                    return;
                }

                if (string.IsNullOrEmpty(tbId) || string.IsNullOrEmpty(userId))
                {
                    LogHelper.Instance.Error("Open Text Book: Invalid argument. TBId=" + tbId + ", UserId=" + userId);
                    CustomMessageBox.Info(CommonConst.ErrTipInfo, CommonConst.InfoTitle);
                    return;
                }

                // A null resource list means the caller supplied none, so the event is tagged
                // "Reused"; a supplied list is tagged "DownLoaded".
                string res_y = userResList == null ? "Reused" : "DownLoaded";
                ITracker tracker = TrackerManager.Tracker;
                EventActivity activity = new EventActivity
                {
                    ActionId = "OpenTextBook",
                    Passive = tbId,
                    FromPos = "MainView",
                    Params = string.Format("TBID:{0}, {1},{2}", tbId, nOpenFlg, res_y),
                };
                tracker.OnEvent(activity);

                // Each newly opened book starts with the hot-zone switch off, and its toolbar
                // button is reset to a white foreground to match.
                Color gridcolor = Color.FromArgb(255, 255, 255, 255);
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnHotSwitch.Foreground = new SolidColorBrush(gridcolor);
                CommonParamter.Instance.HotZoneSwitch = false;

                //根据open方式更改UI
                this.mOpenFlg = nOpenFlg;
                // Any open mode other than 0 hides the main browser host. RunWorkerCompleted shows
                // it again only when the open fails.
                if (nOpenFlg != 0)
                {
                    this.wfhMainBrowser.Visibility = Visibility.Collapsed;
                }

                ShowResBrowser(false, "");

                // The lock overlay stays up until the finally block in RunWorkerCompleted, which
                // hides it on both success and failure.
                ucLock.Visibility = Visibility.Visible;
                ucLock.LoadingStart();
                // Cleared before each open. DoWork sets it when fetching server resources fails,
                // and the completion handler shows one toast and clears it again.
                mShowErrInfo = false;

                // The worker receives user ID, textbook ID and the optional resource list as one
                // tuple; DoWork unpacks them in that order (Item1 user, Item2 book, Item3
                // resources).
                mOpenTextBook.RunWorkerAsync(Tuple.Create<string, string, List<UserResourceModel>>(userId, tbId, userResList));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("Open Text Book: " + ex.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mOpenTextBook_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on a background thread. Missing IDs end the work without setting e.Result,
            // so the completion handler treats it as success rather than failure.
            Tuple<string, string, List<UserResourceModel>> tp = e.Argument as Tuple<string, string, List<UserResourceModel>>;
            if (tp == null || string.IsNullOrEmpty(tp.Item1) || string.IsNullOrEmpty(tp.Item2))
            {
                return;
            }

            string userId = tp.Item1;
            string tbId = tp.Item2;

            int nStartPageIndex, nEndPageIndex, nFirstTextPageNum;
            TextbookModel tm = mMainVM.GetBookModel(tbId);
            // All three page bounds must parse as integers, and the first text page number must be
            // at least 1. Otherwise the open fails without touching the reader.
            if (tm == null
                || !int.TryParse(tm.BookS, out nStartPageIndex)
                || !int.TryParse(tm.BookE, out nEndPageIndex)
                || !int.TryParse(tm.PageS, out nFirstTextPageNum)
                || nFirstTextPageNum < 1)
            {
                LogHelper.Instance.Info("NetOpenBook-SetPageRange Invalid, TBID=" + tbId);
                e.Result = false;
                return;
            }
            
            List<UserResourceModel> userResList = tp.Item3;
            bool isTBUser = false;
            // A user ID other than the logged-in user marks a subscribed book. That path keeps any
            // resource list that was passed in and loads no personal annotation file.
            if (userId != CommonParamter.Instance.LoginUserId)
            {
                isTBUser = true;
            }
            else
            {
                //保证从服务器下载最新的附属资料（如果下载过程中出错，则当本地文件用），可能存在覆盖问题
                try
                {
                    // For the logged-in user the server list always replaces any list passed in.
                    // If the fetch throws, the locally stored list is used and an error toast is
                    // queued.
                    userResList = UserResourcesManager.Instance.GetUserResList(this.IsOnline, userId, tbId, true);
                }
                catch (Exception ex)
                {
                    this.mShowErrInfo = true;
                    LogHelper.Instance.Error("Text Book GetUserResources error:" + ex.ToString());
                    //下载服务器附属资料失败，则使用本地文件，保证正常使用
                    userResList = this.mUserResourceDA.GetUserResourcesList(userId, tbId);
                }
            }

            List<YResourcesModel> resList = null;
            List<TextbookCatalogModel> catalogList = null;

            string EncType = EncrpytionType.AES;
            // The AES_CBC location is checked first. Only when that file is missing does the code
            // fall back to the AES path, and only then are the resource and catalog lists loaded
            // from local data.
            string resPath = Path.Combine(UtilityHelper.GetAesEncPath(EncrpytionType.AES_CBC, tbId), tbId + ApplicationConsts.PDF_SUFFIX);
            if (!File.Exists(resPath))
            {
                resPath = Path.Combine(UtilityHelper.GetAesEncPath(EncrpytionType.AES, tbId), tbId + ApplicationConsts.PDF_SUFFIX);
                // A null or empty result still gives an empty list, so the reader receives a list
                // rather than null on the AES path.
                YResourcesModelList tmpResList = mResDA.GetResourcesInfoByTbid(tbId, "Ver102");
                if (tmpResList != null && tmpResList.Count > 0)
                {
                    resList = new List<YResourcesModel>(tmpResList);
                }
                else
                {
                    resList = new List<YResourcesModel>();
                }
                catalogList = mTextBookCatalogDA.GetTextbookCatalogAnnotsInfoByTextbookId(tbId);
            }
            else
            {
                // On the AES_CBC path resList and catalogList stay null.
                EncType = EncrpytionType.AES_CBC;
            }
    
            // set fdf
            string tFdfPath = string.Empty;
            // A subscribed book gets an empty FDF path, so no personal notes file is opened for
            // it.
            if (!isTBUser)
            {
                tFdfPath = Path.Combine(UtilityHelper.GetAnnotFolderPath(userId, tbId), tbId + ApplicationConsts.FDF_SUFFIX);
            }

            OpenPDFFileParamter paramter = new OpenPDFFileParamter
            {
                TextBookID = tbId,
                PDFFilePath = resPath,
                FDFFilePath = tFdfPath,
                IsSubscibe = isTBUser,
                UserID = userId,
                EncrpytionType = EncType,
                BookPageIndexS = nStartPageIndex,
                BookPageIndexE = nEndPageIndex,
                BookFirstPageNum = nFirstTextPageNum,
            };
            ///Open Book
            Tuple<bool, Dictionary<int, int>, Dictionary<int, int>> retTuple
                = ucTBReader.OpenPDFByBookID(paramter, resList, userResList, catalogList);
            // Item2 of the result maps page index to page number and Item3 maps page number to page
            // index. Both are stored below for navigation and download status.
            if (retTuple == null || !retTuple.Item1)
            {
                e.Result = false;
                return;
            }

            //Get Zoom Level
            this.InitZoomLevel = ucTBReader.ucReader.GetZoomLevel();
            this.TextbookID = tbId;
            // The null-conditional operator is redundant here, since tm was already checked for
            // null above.
            this.TextbookName = tm?.Name;
            this.mDicIndexByPageNnum = retTuple.Item2;
            this.mDicPageNumByIndex = retTuple.Item3;
            if (!isTBUser)
            {
                // The download status is only computed for the user's own books. Subscribed books
                // clear it instead.
                GetTextBookResourceDownloadStatus(tbId);
            }
            else
            {
                mDicPageResourceDownloadStatus.Clear();
                SetSubscibeInfo();
            }

            // The view history is applied after the page maps are stored, because the queued UI
            // action looks up the saved page in mDicPageNumByIndex.
            SetUserOperationHistory(tbId, userId);

            UpdateOpenTime(userId, tbId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mOpenTextBook_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                EventActivity activity = new EventActivity { ActionId = "OpenTextBook", Passive = this.TextbookID, FromPos = "MainView" };
                // Failure means either an exception escaped DoWork or DoWork set Result to false.
                // A null Result counts as success.
                if (e.Error != null || (e.Result != null && !(bool)e.Result))
                {
                    if (e.Error != null)
                    {
                        LogHelper.Instance.Error("RunWorkerCompleted-Open Text Book error:" + e.Error.ToString());
                    }
                    
                    CustomMessageBox.Info(CommonConst.ErrTipInfo, CommonConst.InfoTitle);
                    ShowResBrowser(false, "");
                    // This undoes the browser collapse made in OpenBookFileByBookID for open modes
                    // other than 0.
                    if (mOpenFlg != 0)
                    {
                        wfhMainBrowser.Visibility = Visibility.Visible;
                    }

                    activity.Request = "Failed";
                    TrackerManager.Tracker.OnEvent(activity);
                    return;
                }

                //记录书打开后的 PDF 当前坐标
                ucTBReader.ucReader.SetPdfPagePoint(0);
                activity.Request = "Successful";
                TrackerManager.Tracker.OnEvent(activity);

                this.mMainVM.ReaderVisible = Visibility.Visible;
                if (this.IsOnline && CommonParamter.Instance.ResSwitch)
                {
                    this.ucTeacherTitle.btnMyCentral.Visibility = Visibility.Visible;
                }
                this.centerGrid.Visibility = Visibility.Hidden;
                this.ucTeacherTitle.btnMessage.Visibility = Visibility.Collapsed;

                //鼠标经过页内的超链，显示相关资源列表
                InitTextBookOperatorWinEvent();

                TextBookOperatorWin.SingleInstance().PlacementTarget = this.baseGrid;
                TextBookOperatorWin.SingleInstance().RefreshWinPosition();
                TextBookOperatorWin.SingleInstance().ShowTextBookOperator();

                //设置切换图书之后的单页双页模式
                MessageBus.Default.Send(new NotificationMessage<BaseModel>(null, "UpdateSheetLayout"), "UpdateSheetLayout");

                // Resource state is initialised off the UI thread, so it may finish after the
                // reader is already visible.
                ThreadEx.Run(InitTextbookResoucesState);

                //更新当前图书章节
                TextBookOperatorWin.SingleInstance().ucChapter.InitData(TextbookID);

                // 更新该图书的 Opentime
                ucMyTextBooks.SortTBList();

                // The toast reports only that the server resource fetch failed. The book itself
                // still opened from local data.
                if (mShowErrInfo)
                {
                    MessageBus.Default.Send(new ToastInfo { Content = "资源服务器异常，" + CommonConst.NetErrTipInfo,
                    IconType = ToastMessageIconType.FAIL });
                }
                mShowErrInfo = false;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("RunWorkerCompleted-Open Text Book error:" + ex.ToString());
            }
            finally
            {
                //取消锁屏
                this.ucLock.Visibility = Visibility.Hidden;
                this.ucLock.LoadingEnd();
            }
        }

        /// <summary>
        /// Get user operation history.
        /// </summary>
        /// <param name="strBookid">Book ID.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetUserOperationHistory(string strBookid, string strUserID)
        {
            OpenBookHistoryDataAccess bookHistoryDA = new OpenBookHistoryDataAccess();
            OpenBookHistoryModel tmpSettingInfo = bookHistoryDA.GetSettingHistoryInfo(strUserID);
            // When no global setting exists, the reader defaults to single-sheet and the resource
            // switch defaults to on.
            bool bDoubleSheet = true;
            if (tmpSettingInfo != null)
            {
                // SaveUserOperationHistory writes FIELD_DATA_TBTYPE_YES for double-sheet.
                if (ApplicationConsts.FIELD_DATA_TBTYPE_YES.Equals(tmpSettingInfo.SheetLayout))
                {
                    //双页模式
                    this.ucTBReader.ucReader.SetDoubleSheet();
                }
                else
                {
                    this.ucTBReader.ucReader.SetSingeSheet();
                    bDoubleSheet = false;
                }

                // The global resource switch may be overridden again by the per-book history
                // inside the queued UI action.
                CommonParamter.Instance.ResSwitch = tmpSettingInfo.ResSwitch;
            }
            else
            {
                this.ucTBReader.ucReader.SetSingeSheet();
                bDoubleSheet = false;
                CommonParamter.Instance.ResSwitch = true;
            }

            // 获得该图书的操作历史信息，并进行相关设置
            OpenBookHistoryModel bookHistoryInfo = bookHistoryDA.GetOpenBookHistoryInfo(strBookid, strUserID);
            // 记录浏览模式（单页或双页）
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A book with no stored history falls back to the library resource tile and keeps
                // the default zoom and page.
                if (bookHistoryInfo == null)
                {
                    // 设置为静态资源磁贴 
                    MessageBus.Default.Send(new NotificationMessage<BaseModel>(null, CommonEnum.SwitchResMenuType.LibraryResOpenExc.ToString()), "SwitchResMenu");
                    return;
                }

                //2、记录打开书的操作历史（浏览模式、显示比例、当前页等）
                //设置显示比例: the history table (textbook_open_history) keeps no zoom, so the
                // reader keeps its default zoom.
                //记录当前页
                int pageIndExpect;
                // The saved history holds a page number, which is translated to a page index
                // through the map built while opening; an unknown page leaves the reader where it is.
                if (this.mDicPageNumByIndex.TryGetValue(bookHistoryInfo.PageNum, out pageIndExpect))
                {
                    this.ucTBReader.ucReader.ScrollToPageByPageIndex(pageIndExpect);
                }
                //记录附属资料开关状态（切换到该图书的时候生效）
                CommonParamter.Instance.ResSwitch = bookHistoryInfo.ResSwitch;
                //设置到附属资料
                ToolbarButtonSelected? selectedBtnName = null;
                // A value that cannot be parsed selects the BestIdea menu; any parsed value goes
                // to the resource toolbar selection.
                // The history table keeps no last selected resource type either, so this is empty.
                string lastSelectedResType = null;
                SelectedMainMenu.TryParse(lastSelectedResType, out selectedBtnName);
                if (null == selectedBtnName)
                {
                    MessageBus.Default.Send(new NotificationMessage<BaseModel>(null, CommonEnum.SwitchResMenuType.BestIdea.ToString()), "SwitchResMenu");
                }
                else
                {
                    MessageBus.Default.Send(new NotificationMessage<YResourcesModel>(null, "ResToolBarSelected"), "ResToolBarSelected");
                }
            }), null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetTextBookResourceDownloadStatus(string strBookID)
        {
            try
            {
                // The status map is cleared first so that every early return leaves it empty
                // rather than holding the previous book's data.
                mDicPageResourceDownloadStatus.Clear();
                if (mDicPageNumByIndex == null
                    || mDicPageNumByIndex.Count == 0)
                {
                    return;
                }

                YResourcesModelList yRes = mResDA.GetResourcesInfoByTbid(strBookID);
                if (yRes == null || yRes.Count == 0)
                {
                    return;
                }

                // Every page number starts out mapped to itself. Pages that have resources are
                // then set to 0, and pages inside a transferred chapter get that transfer ID.
                mDicPageResourceDownloadStatus = mDicPageNumByIndex.ToDictionary(pair => pair.Key, pair => pair.Key);
                foreach (var item in yRes)
                {
                    if (mDicPageResourceDownloadStatus.ContainsKey(item.PageNum))
                    {
                        mDicPageResourceDownloadStatus[item.PageNum] = 0;
                    }
                }

                ChaptersDataAccess gda = new ChaptersDataAccess();
                ChaptersModelList cml = gda.GetChaptersByTbId(strBookID);

                if (cml == null || cml.Count == 0)
                {
                    return;
                }

                TransferChaptersDataAccess tda = new TransferChaptersDataAccess();
                TransferChapterModelList tcml = tda.GetTransedChapters(strBookID);

                if (tcml == null || tcml.Count == 0)
                {
                    return;
                }

                // ToDictionary throws on a duplicate ChapterId. The catch below then clears all
                // status for the book.
                var dicTrans = tcml.ToDictionary(xx => xx.ChapterId, xx => xx.TransState);
                int nStartPageNum = -1;
                int nEndPageNum = -1;
                foreach (var vv in mDicPageNumByIndex.Keys)
                {
                    var tmpPageNum = vv;
                    // When chapters overlap, the one starting latest that still contains the page
                    // is chosen.
                    var searched1 = cml.Where(tt => tt.BookPageS <= tmpPageNum && tmpPageNum <= tt.BookPageE)
                        .OrderByDescending(xx => xx.BookPageS);

                    ChaptersModel cm = searched1.FirstOrDefault();

                    if (cm != null)
                    {
                        int transID = -1;
                        if (dicTrans.TryGetValue(cm.ID, out transID))
                        {
                            mDicPageResourceDownloadStatus[tmpPageNum] = transID;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                mDicPageResourceDownloadStatus.Clear();
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetSubscibeInfo()
        {
            // This runs from the worker thread, so the view-model changes are marshalled to the UI
            // dispatcher.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                mMainVM.SubScibedIconVisi = Visibility.Visible;

                mMainVM.ResToolbarSelIndex = 0;
                mMainVM.ShowBestlideaAsDefault();
            }), null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DealOperateRecord(string id, string userId, string recordType)
        {
            try
            {
                // When online, any record stored while offline for this id and user is sent first
                // and then deleted. Otherwise the new record is sent directly. When offline, the
                // record is only stored locally.
                if (CommonParamter.Instance.GetInternetState)
                {
                    if (mRecordOper.IsExist(id, userId))
                    {
                        mRecordOper.SendDbRecordToWeb(id, userId, recordType);
                        mRecordOper.DeleteRecord(id, userId);
                    }
                    else
                    {
                        // ClassID为“1”代表学生
                        mRecordOper.SendRecordToWeb(id, userId, recordType, 1);
                    }
                }
                else
                {
                    mRecordOper.SaveRecord(id, userId, recordType);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("Deal Operate Record error:" + ex.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateOpenTime(string userId, string bookId)
        {
            TransferTextBookDataAccess dataAccess = new TransferTextBookDataAccess();
            // The same timestamp string is written to storage and to the in-memory list, so
            // sorting in RunWorkerCompleted sees this book as the latest opened.
            string openTime = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE);
            dataAccess.UpdateOpenTimeByID(userId, bookId, openTime);
            ucMyTextBooks.UpdateTbListOpentime(bookId, openTime);
        }

        #region Annot Modified Create Delete
        private bool mFdfEditFlg;

        public bool FdfEditFlg
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mFdfEditFlg;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mFdfEditFlg = value;
            }
        }
        #endregion

        #region SyncUserRes
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitSyncUserResWorker()
        {
            mSyncUserResWorker = new BackgroundWorker();
            mSyncUserResWorker.DoWork += MSyncUserResWorker_DoWork;
            mSyncUserResWorker.RunWorkerCompleted += MSyncUserResWorker_RunWorkerCompleted;
        }
        #endregion

        #region Reader

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitSDKEvent()
        {
            // 在“-OnClick”和“-OnRButtonClick”中已经调用了“PDFOnClick”，因此屏蔽“-OnMouseUp”中的“PDFOnClick”
            ucTBReader.ucReader.OnClick += UcTBReader_OnClick;
            ucTBReader.ucReader.OnRButtonClick += UcTBReader_OnRButtonClick;
            ucTBReader.ucReader.OnDbClick += UcTBReader_OnDbClick;

            ucTBReader.ucReader.OnAnnotLButtonDown += UcTBReader_OnAnnotLButtonDown;
            ucTBReader.ucReader.OnAnnotLButtonUp += UcTBReader_OnAnnotLButtonUp;
            ucTBReader.ucReader.OnAnnotModified += UcTBReader_OnAnnotModified;
            ucTBReader.ucReader.OnAnnotCreated += UcTBReader_OnAnnotCreated;
            ucTBReader.ucReader.OnAnnotDeleted += UcTBReader_OnAnnotDeleted;
            ucTBReader.ucReader.OnAnnotRButtonDown += UcTBReader_OnAnnotRButtonDown;
            ucTBReader.ucReader.OnAnnotLButtonDbClick += UcTBReader_OnAnnotLButtonDbClick;
            ucTBReader.ucReader.SDKPreviewKeyDown += UcTBReader_SDKPreviewKeyDown;
            ucTBReader.ucReader.OnErrorOccured += UcTBReader_OnErrorOccured;
            ucTBReader.ucReader.OnPageChange += UcTBReader_OnPageChange;

            // Mouse and draw events.
            ucTBReader.ucReader.OnReaderMouseMove += UcReader_OnReaderMouseMove;
            ucTBReader.ucReader.OnReaderMouseDown += UcReader_OnReaderMouseDown;
            ucTBReader.ucReader.OnReaderDraw += UcReader_OnReaderDraw;
            ucTBReader.ucReader.OnDocumentClose += UcReader_OnDocumentClose;

            // Touch Response.
            ucTBReader.ucReader.OnReaderTouchDown += UcReader_OnReaderTouchDown;
            ucTBReader.ucReader.OnReaderTouchUp += UcReader_OnReaderTouchUp;
            ucTBReader.ucReader.OnReaderTouchMove += UcReader_OnReaderTouchMove;

            ucTBReader.ucReader.OnTextHyperLink += UcReader_OnTextHyperLink;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcTBReader_OnDbClick(object sender, _DFoxitPDFSDKEvents_OnDbClickEvent e)
        {
            try
            {
                // A double-click resets the reader to the hand tool before closing the resource
                // view.
                ucTBReader.ucReader.SetHandTool();
                PDFOnClick();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("UcTBReader_OnDbClick error:" + ex.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcTBReader_OnRButtonClick(object sender, _DFoxitPDFSDKEvents_OnRButtonClickEvent e)
        {
            PDFOnClick();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcTBReader_OnClick(object sender, _DFoxitPDFSDKEvents_OnClickEvent e)
        {
            PDFOnClick();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PDFOnClick()
        {
            // 关闭附属资料显示
            ShowResBrowser(false, "");

            MessageBus.Default.Send(new NotificationMessage<BaseModel>(null, "ProcessAdhocKeyWord"), "ProcessAdhocKeyWord");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcTBReader_OnAnnotLButtonDown(object sender, _DFoxitPDFSDKEvents_OnAnnotLButtonDownEvent e)
        {
            try
            {
                PDFAnnot annot = e.annot;
                if (annot == null)
                {
                    return;
                }
                // 如果是擦除功能，则擦除批注
                string _subType = annot.GetSubType();
                string _curTool = ucTBReader.ucReader.GetCurTool();

                // Outside the user's own books, the SDK's default handling of the annotation click
                // is always suppressed.
                if (!CommonParamter.Instance.IsSeeMyBook)
                {
                    e.bDefault = false;
                }
                // 擦除、画笔功能下，设置该标注失效
                if (this.IsRubberToolClear(_curTool, _subType, e.x, e.y))
                {
                    return;
                }

                // 回调
                string _annotContent = annot.GetContents();
                AnnotContentModel annotContent = mJsonOper.JsonsDeserialize<AnnotContentModel>(_annotContent);
                if (annotContent == null)
                {
                    return;
                }
                //订阅 双击热区
                if (_curTool == Common.CommonConst.HandTool
                    && _subType == Common.CommonConst.SquareType)
                {
                    // Resource types 5 and 6 can be dragged only in the user's own books. Pressing
                    // on them switches to the image tool instead of opening the resource.
                    if (annotContent.ResType == (int)ResType.UserRes
                        || annotContent.ResType == (int)ResType.Note)
                    {
                        if (CommonParamter.Instance.IsSeeMyBook && IsAnnotDraggable(annot))
                        {
                            ucTBReader.ucReader.SetImageTool();
                            return;
                        }
                    }
                }

                // The current tool is read again because the branch above may have changed it.
                _curTool = ucTBReader.ucReader.GetCurTool();

                // 单击已处于【热区】模式
                if (CommonParamter.Instance.ResSwitch
                    && _curTool == Common.CommonConst.HandTool
                    && _subType == Common.CommonConst.SquareType)
                {
                    this.OpenAnnotRes(annotContent);

                    e.bDefault = false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("UcTBReader_OnAnnotLButtonDown error:" + ex.ToString());
                // On any error the SDK default is suppressed, so a half-handled click does not
                // also trigger the SDK's own action.
                e.bDefault = false;
            }
        }
        #endregion
    }


}
