/*
 * Code-behind for a WPF control that lists the signed-in user's resources and handles preview,
 * create, share, edit, sync, delete, type filtering, sorting and paging for them. State lives in a
 * MyResesViewModel set as DataContext: handlers here change its filter, sort and page fields and
 * call RefreshDisplayUserRes, and the view model calls SetPagingData back to update the pager.
 * InitData resets the filters and starts a BackgroundWorker reload, so UserControl_Loaded must
 * already have created that worker. Sync splits the chosen resources into delete, upload and
 * download sets and queues transfers on the shared SyncResourcesManager lists; per-item completion
 * callbacks then save each item through UserResourceDataAccess and update the view model. Deletion
 * asks how far to delete, trims the view model lists, and clears icons and annotations in the open
 * book on a background thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.View.InnerReaderControl;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// MyResourcesControl.xaml 的交互逻辑
    /// </summary>
    public partial class MyResourcesControl : UserControl
    {
        /// <summary>
        /// Chapter picker while it is open. Its Closed handler sets this back to null, and a button
        /// click while it is non-null closes the picker instead of opening a second one.
        /// </summary>
        TextBookSelectChapter mSelectChapterWin;
        /// <summary>
        /// Set from Application.Current.MainWindow by a cast, so it is null when the main window is
        /// some other type; several calls below use ?. on it for that reason.
        /// </summary>
        MainWindow mMainWindow;
        MyResesViewModel mMyResesVM;
        BackgroundWorker mGetLstworker;
        UserResourceDataAccess mUserResourceDA;
        /// <summary>
        /// Serializes the upload payload and parses the server reply in SyncUploadUserResInfo.
        /// </summary>
        JsonHelper mJsonOper;
        private MyResourceParamter mResParamter;
        /// <summary>
        /// Cache from textbook id to textbook name, filled by ResDownloadIsFinished. As a
        /// ConcurrentDictionary, its lookups and inserts need no extra locking when transfer
        /// callbacks reach it.
        /// </summary>
        ConcurrentDictionary<string, string> mDicTbName;
        /// <summary>
        /// Share dialog currently shown. ShowShareResWindow closes a leftover one before creating
        /// the next, and the Closed handler clears the field.
        /// </summary>
        ShareResWindow mShareResWin;
        /// <summary>
        /// Window that hosts this control, resolved on Loaded. Every dialog here uses it as owner
        /// and falls back to mMainWindow while it is null.
        /// </summary>
        Window ownerWin = null;

        /// <summary>
        /// Builds the view model and helpers before InitializeComponent. DataContext, the list
        /// worker and the event wiring wait for Loaded.
        /// </summary>
        public MyResourcesControl()
        {
            mMainWindow = Application.Current.MainWindow as MainWindow;
            mMyResesVM = new MyResesViewModel();
            mUserResourceDA = new UserResourceDataAccess();
            mJsonOper = new JsonHelper();
            mDicTbName = new ConcurrentDictionary<string, string>();
            InitializeComponent();
        }

        /// <summary>
        /// Wires the view model, pager callbacks, search box handlers and list worker, and resolves
        /// ownerWin. Window.GetWindow can find the host only once the control is in a window's
        /// visual tree. Exceptions here are logged, not shown, and InitData depends on the worker
        /// created here.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                DataContext = mMyResesVM;
                mGetLstworker = new BackgroundWorker();
                mGetLstworker.DoWork += MGetLstworker_DoWork;
                mGetLstworker.RunWorkerCompleted += MGetLstworker_RunWorkerCompleted;
                // The pager calls ChangePage when the user picks a page, and the view model calls
                // SetPagingData after it recomputes pages; together these keep the pager and the
                // list in step.
                ucPagingControl.PageIndexChanngedCallBack = ChangePage;
                mMyResesVM.SetPagingControlCallBack = SetPagingData;
                ucKeywordSearch.btnSearch.Click += BtnSearch_Click;
                ucKeywordSearch.txtKeyWord.PreviewKeyDown += TxtKeyWord_PreviewKeyDown;

                ownerWin = Window.GetWindow(this);

                // InitZyLx clears the type panel and LstZyLx before rebuilding, so running on each
                // Loaded does not duplicate buttons.
                InitZyLx();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("[MyResourcesControl_Loaded]" + ex.ToString());
            }
        }

        /// <summary>
        /// Opens a preview for the row whose text was clicked, found by walking up the visual tree
        /// from the clicked element. A PosType 2 item must pass MainWindow.IsSupportFormat and
        /// opens through ResPreview with a previewlocalattach path built from its ID; any other
        /// item opens through UserResourcePreview. Errors, including a click that finds no row, are
        /// logged and a message is shown.
        /// </summary>
        private void TextBlock_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DataGridRow row = VisualHelper.VisualUpwardSearch<DataGridRow>(e.OriginalSource as DependencyObject) as DataGridRow;
                var resitem = row.DataContext as UserResourceModel;
                if (resitem == null)
                {
                    return;
                }
              

                if (resitem.PosType == 2)
                {
                    if (!mMainWindow.IsSupportFormat(resitem.FileFormat))
                    {
                        CustomMessageBox.Info("暂不支持该类型预览！", "提示", "", ownerWin);
                        return;
                    }

                    // BeginInvoke queues the preview to run after the current mouse event has been
                    // handled, rather than inside the PreviewMouseLeftButtonUp handler.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        mMainWindow.ResPreview(ExplorerHelper.ResPreviewPath, string.Format("previewlocalattach/{0}", resitem.ID));
                    }));
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        mMainWindow.UserResourcePreview(resitem.ID);
                    }));
                }
                // The tracking event is sent as soon as the preview is queued, before the preview
                // has actually opened.
                TrackerManager.Tracker.OnEvent(new EventActivity
                    {
                        ActionId = "SMTB_10015_CLICK",//“我的资源”资源打开数
                        Passive = resitem.ID,
                        FromPos = "MyResourcesControl.TextBlock_PreviewMouseLeftButtonUp"
                    });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("[我的资源/查看]>>" + ex.ToString());
                CustomMessageBox.Info("[我的资源/查看]>>", "提示", "", ownerWin);
            }
        }

        /// <summary>
        /// Resets every filter, sort and paging field, applies the optional parameter and starts a
        /// background reload. It does nothing when no user is logged in or while a reload is still
        /// running, so a call made during a reload is dropped, not queued. mGetLstworker must
        /// already exist, which means Loaded has run.
        /// </summary>
        public void InitData(bool isOnLine, MyResourceParamter myResParamter = null)
        {
            if (string.IsNullOrEmpty(CommonParamter.Instance.LoginUserId))
            {
                return;
            }

            if (mGetLstworker.IsBusy)
            {
                return;
            }

            btnSelectChapter.Content = "选择教材";
            btnSelectChapter.Tag = string.Empty;
            // The parameter is kept both here and on the view model; a null parameter clears both.
            mResParamter = myResParamter;

            mMyResesVM.MyResParamter = myResParamter;
            mMyResesVM.IsOnLine = isOnLine;
            ucPagingControl.Visibility = System.Windows.Visibility.Hidden;
            mMyResesVM.InitZyLxSelectState();
            mMyResesVM.Keyword = string.Empty;
            mMyResesVM.LstCurChapterID.Clear();
            mMyResesVM.CurBookID = string.Empty;
            mMyResesVM.CurPageNum = 1;
            mMyResesVM.TotlePage = 0;
            InitSort();
            mMyResesVM.IsAllChecked = false;

            // Inner mode applies only when the parameter has IsInnerFlg, a non-empty chapter list
            // and a book ID. The first chapter seeds the chapter button's Tag, so the picker opens
            // on that chapter. With IsInnerFlg but no chapters or no book ID, IsDrag keeps
            // whatever value it already had.
            if (myResParamter != null && myResParamter.IsInnerFlg)
            {
                if (myResParamter.LstChapteID != null && myResParamter.LstChapteID.Count > 0 && !string.IsNullOrEmpty(myResParamter.BookID))
                {
                    Tuple<string, string> tupleParam = new Tuple<string, string>(myResParamter.BookID, myResParamter.LstChapteID[0]);
                    if (!string.IsNullOrEmpty(myResParamter.DisplayName))
                    {
                        btnSelectChapter.Content = myResParamter.DisplayName;
                        btnSelectChapter.Tag = tupleParam;
                    }
                    // The chapter list was cleared above, so only this parameter's chapters filter
                    // the reload.
                    mMyResesVM.LstCurChapterID.AddRange(myResParamter.LstChapteID);
                    //如果是内置调入则不显示 按钮“新建”、 “分享”、 “修改”
                    btnNewResource.Visibility = System.Windows.Visibility.Collapsed;
                    btnShareResource.Visibility = System.Windows.Visibility.Collapsed;
                    btnEditResource.Visibility = System.Windows.Visibility.Collapsed;
                    // Type buttons shrink from the width of 60 set in InitZyLx to 50, and the
                    // position column gets a fixed width of 100.
                    SetZyLxRadioBtnWidth(50);
                    colPosition.Width = 100;
                    mMyResesVM.IsDrag = true;//内置调入模式开启拖拽
                }
            }
            else
            {
                mMyResesVM.IsDrag = false;
            }

            // Share and sync are enabled only when the caller reports online. Each call sets both
            // states again.
            if (!isOnLine)
            {
                btnShareResource.IsEnabled = false;//离线状态下禁用 按钮“分享”
                btnUpdateResource.IsEnabled = false;////离线状态下禁用 按钮“同步”
            }
            else
            {
                btnShareResource.IsEnabled = true;
                btnUpdateResource.IsEnabled = true;
            }

            // The reload runs on the worker thread. Its results reach the UI only through the view
            // model and the SetPagingData callback.
            mGetLstworker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs ReloadUserResources on a thread-pool thread. Any exception it throws arrives as
        /// e.Error in RunWorkerCompleted.
        /// </summary>
        private void MGetLstworker_DoWork(object sender, DoWorkEventArgs e)
        {
            mMyResesVM.ReloadUserResources();
        }

        /// <summary>
        /// Handles only failure: on error the visible list is cleared, a message is shown and the
        /// exception is logged. Nothing is needed on success, because the view model publishes its
        /// own data.
        /// </summary>
        private void MGetLstworker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    mMyResesVM.MyUserResourcesList?.Clear();
                    CustomMessageBox.Info("获取我的资源发生异常，请稍后再试！", "提示", "", ownerWin);
                    LogHelper.Instance.Error(e.Error.ToString());
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Pager callback that stores the chosen page number and asks the view model to rebuild the
        /// displayed page.
        /// </summary>
        private void ChangePage(int nPagNum)
        {
            mMyResesVM.CurPageNum = nPagNum;
            mMyResesVM.RefreshDisplayUserRes();
        }

        /// <summary>
        /// The view model calls this after recomputing paging, possibly from the list worker, so
        /// the pager update is queued onto this control's Dispatcher. TotlePage 0 hides the pager
        /// and sets ShowNoDataMessage; any positive count shows the pager at CurPageNum.
        /// </summary>
        private void SetPagingData()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
                                                       {
                                                           ucPagingControl.TotalPages = mMyResesVM.TotlePage;
                                                           ucPagingControl.CurrentPage = mMyResesVM.CurPageNum;
                                                           ucPagingControl.SetbuttonColor();

                                                           if (mMyResesVM.TotlePage > 0)
                                                           {
                                                               ucPagingControl.Visibility = System.Windows.Visibility.Visible;
                                                               mMyResesVM.ShowNoDataMessage = false;
                                                           }
                                                           else
                                                           {
                                                               ucPagingControl.Visibility = System.Windows.Visibility.Hidden;
                                                               mMyResesVM.ShowNoDataMessage = true;
                                                           }
                                                       }));
        }

        /// <summary>
        /// Toggles the chapter picker: a click while it is open closes it. Otherwise the picker
        /// opens modally, preselected with the book and chapter held in the button's Tag by
        /// InitData or SetSelectChapterInfo, or with empty strings when there is no Tag. Tracking
        /// runs only after the dialog closes, because ShowDialog blocks until then.
        /// </summary>
        private void btnSelectChapter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (mSelectChapterWin != null)
                {
                    mSelectChapterWin.Close();
                    mSelectChapterWin = null;
                    return;
                }

                string strBookId = string.Empty;
                string strChapterID = string.Empty;
                Tuple<string, string> tupleInfo = btnSelectChapter.Tag as Tuple<string, string>;
                if (tupleInfo != null)
                {
                    strBookId = tupleInfo.Item1;
                    strChapterID = tupleInfo.Item2;
                }
                mSelectChapterWin = new TextBookSelectChapter(strBookId, strChapterID, false, false);
                // Closed clears mSelectChapterWin, ChaptersSelectedEvent applies the filter, and
                // the callback updates the button's label and Tag.
                mSelectChapterWin.Closed += mSelectChapterWin_Closed;
                mSelectChapterWin.ChaptersSelectedEvent += MSelectChapterWin_ChaptersSelectedEvent;
                mSelectChapterWin.SetBookChapterInfoCallBack = SetSelectChapterInfo;

                if (ownerWin != null)
                {
                    mSelectChapterWin.Owner = ownerWin;
                }
                else
                {
                    mSelectChapterWin.Owner = mMainWindow;
                }
                mSelectChapterWin.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                mSelectChapterWin.ShowDialog();

                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "SMTB_10023_CLICK",//我的资源-选择教材
                    Passive = strBookId,
                    FromPos = "MyResourcesControl.btnSelectChapter_Click"
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                CustomMessageBox.Info("选择教材发生异常，请稍后再试！", "提示", "", ownerWin);
            }
        }

        /// <summary>
        /// Picker callback with the book ID in Item1, the chapter ID in Item3 and label text in
        /// Item2 and Item4. The IDs go into the button's Tag for the next opening. The label is
        /// Item2 alone, or Item2&gt;Item4 when Item4 is set, so book text A with chapter text B
        /// shows as A&gt;B.
        /// </summary>
        private void SetSelectChapterInfo(Tuple<string, string, string, string, string> tupleInfo)
        {
            Tuple<string, string> tupleBookChapterID = new Tuple<string, string>(tupleInfo.Item1, tupleInfo.Item3);
            btnSelectChapter.Tag = tupleBookChapterID;
            if (string.IsNullOrEmpty(tupleInfo.Item4))
            {
                btnSelectChapter.Content = string.Format("{0}", tupleInfo.Item2);
            }
            else
            {
                btnSelectChapter.Content = string.Format("{0}>{1}", tupleInfo.Item2, tupleInfo.Item4);
            }
        }

        /// <summary>
        /// Applies the picked book and chapters as the list filter and reloads from page 1. The
        /// event is ignored only when the book ID and the chapter list are both empty. A book with
        /// no chapters clears the chapter filter, and chapters without a book leave CurBookID empty
        /// or null.
        /// </summary>
        private void MSelectChapterWin_ChaptersSelectedEvent(string strBookid, List<string> chapterIDs)
        {
            try
            {
                if (string.IsNullOrEmpty(strBookid))
                {
                    if (chapterIDs == null || chapterIDs.Count < 1)
                        return;
                }

                mMyResesVM.CurBookID = strBookid;
                mMyResesVM.LstCurChapterID.Clear();
                if (chapterIDs != null)
                {
                    mMyResesVM.LstCurChapterID.AddRange(chapterIDs);
                }
                mMyResesVM.CurPageNum = 1;
                mMyResesVM.TotlePage = 0;
                mMyResesVM.RefreshDisplayUserRes();

                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "SMTB_10024_CLICK",//我的资源-选择章节
                    Passive = strBookid,
                    FromPos = "MyResourcesControl.MSelectChapterWin_ChaptersSelectedEvent",
                    Params = string.Format("chapterid={0}", chapterIDs != null && chapterIDs.Count > 0 ? chapterIDs[0] : string.Empty)
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("我的资源选择章节回掉返回数据处理异常>>" + ex.ToString());
            }
        }

        private void mSelectChapterWin_Closed(object sender, EventArgs e)
        {
            mSelectChapterWin = null;
        }

        private void btnNewResource_Click(object sender, RoutedEventArgs e)
        {
            CreateNewResource();
        }

        /// <summary>
        /// Opens the create dialog modally with no source model, owned by ownerWin or the main
        /// window. The dialog gets the main window's online flag when there is a main window, and
        /// the new resource comes back through CreatedUserResourceEvent.
        /// </summary>
        private void CreateNewResource()
        {
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "BUTTON_CLICK",
                FromPos = "MyResourcesControl.btnNewResource_Click",
                Params = "newres"
            });

            CreatNewRes createNewResDlg = new CreatNewRes(null);
            createNewResDlg.CreatedUserResourceEvent += CreatNewRes_CreatedUserResourceEvent;
            if (ownerWin == null)
            {
                createNewResDlg.Owner = mMainWindow;
            }
            else
            {
                createNewResDlg.Owner = ownerWin;
            }

            if (mMainWindow != null)
            {
                createNewResDlg.IsOnline = mMainWindow.IsOnline;
            }
            createNewResDlg.IsShowMessageWindow = true;
            createNewResDlg.ShowDialog();
        }

        /// <summary>
        /// Inserts the created model when one is passed, and then always returns to page 1. Setting
        /// page 1 and TotlePage 0 before RefreshDisplayUserRes is the same sequence every filter
        /// change in this control uses.
        /// </summary>
        private void CreatNewRes_CreatedUserResourceEvent(UserResourceModel newUserResMdl)
        {
            if (newUserResMdl != null)
            {
                mMyResesVM.InsertNewUserResource(newUserResMdl);
            }
            mMyResesVM.CurPageNum = 1;
            mMyResesVM.TotlePage = 0;
            mMyResesVM.RefreshDisplayUserRes();
        }

        /// <summary>
        /// 按钮“分享”
        /// </summary>
        private void btnShareResource_Click(object sender, RoutedEventArgs e)
        {
            // Requires the network and exactly one checked item in the visible list; zero or
            // several checked items get the same prompt. Errors are logged without a message.
            try
            {
                if (!CommonParamter.Instance.GetInternetState)
                {
                    CustomMessageBox.Info("网络异常，无法进行操作，请稍后再试！", "提示", "", ownerWin);
                    return;
                }
                // Where is lazy, so Count and First each enumerate MyUserResourcesList again.
                IEnumerable<UserResourceModel> lstCheckedRes = mMyResesVM.MyUserResourcesList.Where(o => o.IsChecked == true);
                if (lstCheckedRes.Count() != 1)
                {
                    CustomMessageBox.Info("请选择一个资源进行分享！", "提示", "", ownerWin);
                    return;
                }
                UserResourceModel userResMdl = lstCheckedRes.First();
                ShowShareResWindow(userResMdl);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("我的资源点击分享按钮发生异常>>" + ex.ToString());
            }
        }

        /// <summary>
        /// Used by both the toolbar button and the row button. Null is ignored, and a resource with
        /// any EcryType is refused with a message. The resource is unchecked, any share window
        /// still open is closed with errors ignored, and the new window loads its data through
        /// UpdateShareResData before ShowDialog blocks.
        /// </summary>
        private void ShowShareResWindow(UserResourceModel userResMdl)
        {
            if (userResMdl == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(userResMdl.EcryType))
            {
                CustomMessageBox.Info("加密资源文件，不可进行分享操作！", "提示", "", ownerWin);
                return;
            }

            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "BUTTON_CLICK",
                Passive = userResMdl.ID,
                FromPos = "MyResourcesControl.ShowShareResWindow"
            });

            // Unchecking here removes the item from the toolbar selection once it has been shared.
            userResMdl.IsChecked = false;

            try
            {
                if (mShareResWin != null)
                {
                    mShareResWin.Close();
                }
            }
            catch (Exception ex)
            {
            }
            mShareResWin = new ShareResWindow();
            mShareResWin.Closed += MShareResWin_Closed;
            if (ownerWin == null)
            {
                mShareResWin.Owner = mMainWindow;
            }
            else
            {
                mShareResWin.Owner = ownerWin;
            }

            mShareResWin.UserRes = userResMdl;
            mShareResWin.ShareResourceEvent += ShareResWin_ShareResourceEvent;
            mShareResWin.UpdateShareResData();
            mShareResWin.ShowDialog();
        }

        private void MShareResWin_Closed(object sender, EventArgs e)
        {
            mShareResWin = null;
        }

        private void ShareResWin_ShareResourceEvent(string sharedRst)//已废弃
        {
        }

        /// <summary>
        /// 按钮“修改”
        /// </summary>
        private void btnEditResource_Click(object sender, RoutedEventArgs e)
        {
            // Requires exactly one checked item in the visible list. Errors are logged without a
            // message.
            try
            {
                IEnumerable<UserResourceModel> lstCheckedRes = mMyResesVM.MyUserResourcesList.Where(o => o.IsChecked == true);
                if (lstCheckedRes.Count() != 1)
                {
                    CustomMessageBox.Info("请选择一个资源进行编辑！", "提示", "", ownerWin);
                    return;
                }
                UserResourceModel userResMdl = lstCheckedRes.First();
                EditUserResource(userResMdl);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// PosType 2 items cannot be edited and get a message; any other value opens EditUserRes
        /// modally with the main window's online flag. This method does not refresh the list
        /// afterwards.
        /// </summary>
        private void EditUserResource(UserResourceModel userResMdl)
        {
            if (userResMdl == null)
            {
                return;
            }
            if (userResMdl.PosType != 2)
            {
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "BUTTON_CLICK",
                    Passive = userResMdl.ID,
                    FromPos = "MyResourcesControl.EditUserResource"
                });

                // For State 90, RangeType and GroupIds are overwritten on the list's own object
                // before the dialog opens.
                if (userResMdl.State == 90)
                {
                    //系统装订共享资源，有编辑权限
                    userResMdl.RangeType = "1";
                    userResMdl.GroupIds = string.Empty;
                }
                EditUserRes editUserResDlg = new EditUserRes(userResMdl);
                if (ownerWin == null)
                {
                    editUserResDlg.Owner = mMainWindow;
                }
                else
                {
                    editUserResDlg.Owner = ownerWin;
                }
                if (mMainWindow != null)
                {
                    editUserResDlg.IsOnline = mMainWindow.IsOnline;
                }
                editUserResDlg.IsShowMessageWindow = true;
                editUserResDlg.ShowDialog();
            }
            else
            {
                CustomMessageBox.Info("非用户资源，不能进行编辑操作！", "提示", "", ownerWin);
            }
        }

        /// <summary>
        /// 按钮“同步”
        /// </summary>
        private void btnUpdateResource_Click(object sender, RoutedEventArgs e)
        {
            // Checks the network first, then takes the checked items from GetCheckedUserResMdls.
            // Any failure is logged and reported as a sync failure.
            try
            {
                if (!CommonParamter.Instance.GetInternetState)
                {
                    CustomMessageBox.Info("网络异常，无法进行操作，请稍后再试！", "提示", "", ownerWin);
                    return;
                }
                //获取选择中的资源 
                List<UserResourceModel> lstCheckedRes = mMyResesVM.GetCheckedUserResMdls();
                SyncUserResources(lstCheckedRes);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("同步资源失败！>>" + ex.ToString());
                CustomMessageBox.Info("同步资源失败！", "提示", "", ownerWin);
            }
        }

        /// <summary>
        /// Sync entry for both the toolbar and the row buttons. ConfirmExistSyncUserResources sorts
        /// the resources into upload, download and delete lists through ref, and returns false when
        /// nothing needs syncing, which shows the up-to-date message. Deletions are applied first;
        /// then the transfer window opens and the uploads and downloads are queued.
        /// </summary>
        private void SyncUserResources(List<UserResourceModel> checkedUserReses)
        {
            if (checkedUserReses == null || checkedUserReses.Count() < 1)
            {
                CustomMessageBox.Info("请选择资源进行同步！", "提示", "", ownerWin);
                return;
            }

            List<UserResourceModel> lstUploadUserRes = new List<UserResourceModel>();
            List<UserResourceModel> lstDownloadUserRes = new List<UserResourceModel>();
            List<string> lstDeleteUserResId = new List<string>();
            bool hasdel = mMyResesVM.ConfirmExistSyncUserResources(checkedUserReses, ref lstUploadUserRes, ref lstDownloadUserRes, ref lstDeleteUserResId);
            if (hasdel)
            {
                if (lstDeleteUserResId.Count > 0)
                {
                    // Deleted IDs leave the local store first and then both view model lists. Only
                    // models found in AllMyUserResesList are collected in lstUserRes for
                    // annotation cleanup.
                    mUserResourceDA.DelUserResByids(lstDeleteUserResId);
                    List<UserResourceModel> lstUserRes = new List<UserResourceModel>();
                    foreach (var id in lstDeleteUserResId)
                    {
                        var findres = mMyResesVM.AllMyUserResesList.Where(a => a.ID == id);
                        if (findres!=null&&findres.Count()>0)
                        {
                            mMyResesVM.AllMyUserResesList.Remove(findres.FirstOrDefault());

                            lstUserRes.Add(findres.FirstOrDefault());
                        }

                        findres = mMyResesVM.MyUserResourcesList.Where(a => a.ID == id);
                        if (findres!=null&&findres.Count()>0)
                        {
                            mMyResesVM.MyUserResourcesList.Remove(findres.FirstOrDefault());
                        }
                    }
                    // Annotation removal runs on a background thread while DelAfterRefreshData
                    // fixes up paging on this one.
                    ThreadEx.Run(() =>
                    {
                        DelPageUserResInfo(lstUserRes);
                    });
                    DelAfterRefreshData();
                }
                
                // The transfer window opens before anything is queued. It selects the upload tab
                // when there are uploads, otherwise the download tab, so with both present the
                // upload tab wins. Dispatcher.Invoke blocks until that UI work is done.
                if (lstUploadUserRes.Count > 0 || lstDownloadUserRes.Count > 0)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        DownloadResourcesWindow.GetInstance().ShowTranslateWindow(null);
                        if (lstUploadUserRes.Count > 0)
                        {
                            DownloadResourcesWindow.GetInstance().uploadrbtn.IsChecked = true;
                        }
                        else if (lstDownloadUserRes.Count > 0)
                        {
                            DownloadResourcesWindow.GetInstance().downloadrbtn.IsChecked = true;
                        }
                    }));

                    SyncUploadUserReses(lstUploadUserRes);
                    SyncDownloadUserReses(lstDownloadUserRes);
                    return;
                }
            }
            else
            {
                CustomMessageBox.Info("所选择文件已是最新文件，无需进行同步！", "提示", "", ownerWin);
            }
        }

        /// <summary>
        /// Queues downloads on the shared SyncResourcesManager download list. Its single-item
        /// callback is set to ResDownloadIsFinished and the all-finished callback is cleared, so
        /// the assignment made last decides who receives completions. Each item's local directory,
        /// server path and device flags come from GetUserResInfo. The transfer window reloads its
        /// list once, after the loop.
        /// </summary>
        private void SyncDownloadUserReses(List<UserResourceModel> lstDownloadUserRes)
        {
            if (lstDownloadUserRes.Count > 0)
            {
                SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.SingleIsFinishedCallBack = ResDownloadIsFinished;
                SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.AllIsFinishedCallBack = null;

                foreach (UserResourceModel userResourceModel in lstDownloadUserRes)
                {
                    var info = UserResourcesManager.Instance.GetUserResInfo(userResourceModel, CommonParamter.Instance.LoginUserId);
                    // A resource whose info lookup fails is skipped; the rest of the batch is
                    // still queued and LoadDownloadData still runs.
                    if (info.Item1 == false)
                    {
                        //err= 获取资源相关信息失败
                        continue;
                    }

                    string dirPath = info.Item2;
                    string serverPath = info.Item3;
                    DeviceFlags flags = info.Item4;

                    // The in-progress check uses the server path joined with the file name of the
                    // converted FilePath, so two resources with the same file name and server path
                    // count as the same download.
                    string tempfn = System.IO.Path.Combine(serverPath, System.IO.Path.GetFileName(PathHelper.GetConvertPath(userResourceModel.FilePath)));
                    if (CommonHandle.CheckIsDownloading(tempfn))
                    {
                        continue;
                    }

                    SyncResourcesManager.Instance.LstDownloadUserRes.DownLoadFile2Path(dirPath, serverPath, userResourceModel, true, flags);

                    TrackerManager.Tracker.OnEvent(new EventActivity
                    {
                        ActionId = "SYNC_START",//同步资源-下载
                        Passive = userResourceModel.ID,
                        FromPos = "MyResourcesControl.SyncDownloadUserReses"
                    });
                }

                Dispatcher.Invoke(new Action(() => { DownloadResourcesWindow.GetInstance().LoadDownloadData(); }));
            }
        }

        /// <summary>
        /// Queues uploads on the shared upload list after pointing its single-finished callback at
        /// ResUploadIsFinished and clearing the failure and all-finished callbacks. Items already
        /// uploading, judged by ID, are skipped. The file is read from the converted FullPath, and
        /// its server directory is derived from FilePath.
        /// </summary>
        private void SyncUploadUserReses(List<UserResourceModel> lstUploadUserRes)
        {
            if (lstUploadUserRes.Count > 0)
            {
                SyncResourcesManager.Instance.LstUploadUserRes.TransferList.SingleIsFinishedCallBack = ResUploadIsFinished;
                SyncResourcesManager.Instance.LstUploadUserRes.TransferList.SingleFailedCallback = null;
                SyncResourcesManager.Instance.LstUploadUserRes.TransferList.AllIsFinishedCallBack = null;

                foreach (UserResourceModel userResourceModel in lstUploadUserRes)
                {
                    if (CommonHandle.CheckIsUploading(userResourceModel.ID))
                    {
                        continue;
                    }

                    var serverPath = PathHelper.GetServerSaveDir(userResourceModel.FilePath);
                    var filepath = PathHelper.GetConvertPath(userResourceModel.FullPath);

                    SyncResourcesManager.Instance.LstUploadUserRes.UpLoadFile(filepath, serverPath, userResourceModel, true);

                    TrackerManager.Tracker.OnEvent(new EventActivity
                    {
                        ActionId = "SYNC_START",//同步资源-上传
                        Passive = userResourceModel.ID,
                        FromPos = "MyResourcesControl.SyncUploadUserReses"
                    });
                }

                Dispatcher.Invoke(new Action(() => { DownloadResourcesWindow.GetInstance().LoadUploadData(); }));
            }
        }

        /// <summary>
        /// Completion for each uploaded file. The transfer window is told asynchronously, then the
        /// resource record is posted to the server synchronously inside this callback, and a false
        /// result shows the sync failure message. A null model is ignored.
        /// </summary>
        private void ResUploadIsFinished(TransferFileModel usermodel)
        {
            if (usermodel != null)
            {
                this.Dispatcher.BeginInvoke(new Action(() => { DownloadResourcesWindow.GetInstance().NotifyUploadIsFinished(usermodel); }));
                if (!SyncUploadUserResInfo(usermodel.UserRm))//上传是单个上传
                {
                    CustomMessageBox.Info("同步资源失败！", "提示", "", ownerWin);
                }
            }
        }

        /// <summary>
        /// Posts the uploaded resource as a one-element JSON list under the key userres to
        /// AppName/updateuserres. State is set to 100 before serializing, so the server receives
        /// that value. A reply whose Result is "true" sets PosType 3 and saves the record locally;
        /// otherwise State reverts. Tracking is sent for both outcomes, with RetCode null when the
        /// reply did not parse, and exceptions are logged and return false.
        /// </summary>
        private bool SyncUploadUserResInfo(UserResourceModel userResMdl)
        {
            bool rst = false;
            try
            {
                if (userResMdl == null)
                {
                    return rst;
                }
                int nOldState = userResMdl.State;
                userResMdl.State = 100;//我的资源
                List<UserResourceModel> lstUserResMdl = new List<UserResourceModel>();
                lstUserResMdl.Add(userResMdl);
                var strUserRes = mJsonOper.ListToJson<UserResourceModel>(lstUserResMdl);
                Dictionary<string, string> dicPost = new Dictionary<string, string>();
                dicPost.Add("userres", strUserRes);

                string url = CommonParamter.AppName + "/updateuserres";
                var json = WebRequestHelper.HttpPostRequest(url, dicPost);

                var retValue = mJsonOper.JsonsDeserialize<ReturnJsonUserResourcesModel>(json);
                if (retValue != null && retValue.Result == "true")
                {
                    //上传成功之后改变资源state状态，改为我的资源上传云端成功
                    userResMdl.PosType = 3;
                    mUserResourceDA.UpdateUserRes(userResMdl);
                    rst = true;
                }
                else
                {
                    // Only State is rolled back; nothing was written locally on this path.
                    userResMdl.State = nOldState;
                }

                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "SYNC_END",//同步资源-上传
                    Passive = userResMdl.ID,
                    FromPos = "MyResourcesControl.SyncUploadUserReses",
                    Request = System.IO.Path.Combine(ConfigHelper.WebServerUrl, url),
                    Params = string.Format("userres={0}", strUserRes),
                    RetCode = retValue?.Result
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
            return rst;
        }

        /// <summary>
        /// Completion for each downloaded file. The transfer window is notified first, even for a
        /// null model. The resource then gets its textbook name, a page number from OriTreePos, a
        /// fresh MD5 and PosType 3, and is saved. The main window marks it as local and adds its
        /// annotation, and the list item with the same ID is updated on the UI thread. Any failure
        /// is only logged.
        /// </summary>
        private void ResDownloadIsFinished(TransferFileModel userMdl)
        {
            try
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        DownloadResourcesWindow.GetInstance().NotifyDownloadIsFinished1(userMdl);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Instance.Error("[ResDownloadIsFinished]" + ex);
                    }
                }));

                if (userMdl == null || userMdl.UserRm == null)
                {
                    return;
                }

                var userResMdl = userMdl.UserRm as UserResourceModel;
                if (userResMdl == null)
                {
                    return;
                }

                // Each distinct Tbid costs one GetTextBookName call; later downloads from the same
                // textbook reuse the cached name.
                if (mDicTbName.ContainsKey(userResMdl.Tbid))
                {
                    userResMdl.TbName = mDicTbName[userResMdl.Tbid];
                }
                else
                {
                    userResMdl.TbName = TextBookInfoDataHelper.GetTextBookName(userResMdl.Tbid);
                    mDicTbName[userResMdl.Tbid] = userResMdl.TbName;
                }

                // OriTreePos is comma-separated, and its second field is the page: for example
                // "x,12" sets PageNum to 12. A non-numeric second field makes Convert.ToInt32
                // throw, the outer catch logs it, and the record is not saved.
                if (!string.IsNullOrEmpty(userResMdl.OriTreePos) && userResMdl.OriTreePos.Split(',').Length >= 2)
                {
                    int nPageNum = Convert.ToInt32(userResMdl.OriTreePos.Split(',')[1]);
                    userResMdl.PageNum = nPageNum;
                }

                // The hash is computed from the file now on disk, so the stored FileMd5 describes
                // the downloaded copy.
                Md5Helper oMd5 = new Md5Helper();
                var strFileMd5 = oMd5.GetFileMd5Value(PathHelper.GetConvertPath(userResMdl.FullPath));
                userResMdl.FileMd5 = strFileMd5;
                userResMdl.PosType = 3;
                userResMdl.SourcePath = string.Empty;
                mUserResourceDA.SaveUserRes(userResMdl);
                mMainWindow?.SetUserResLocalInfo(userResMdl, true);//阅读窗体设置资源的本地图标打钩
                mMainWindow?.AddUserResAnnot(userResMdl, true);

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    var findres = mMyResesVM.AllMyUserResesList.Where(a => a.ID == userResMdl.ID);
                    if (findres != null && findres.Count() > 0)
                    {
                        var finditem = findres.FirstOrDefault();
                        ZaldeNix.UtilityHelper.CopyTo<UserResourceModel>(userResMdl, finditem);
                    }
                }));

                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "SYNC_END",//同步资源-下载
                    Passive = userResMdl.ID,
                    FromPos = "MyResourcesControl.ResDownloadIsFinished"
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("同步>>回调刷新资源数据失败！>>" + ex.ToString());
            }
        }

        /// <summary>
        /// 按钮“删除”
        /// </summary>
        private void btnDeleteResource_Click(object sender, RoutedEventArgs e)
        {
            // Works on the checked items; an empty selection gets a prompt. Exceptions are logged
            // and reported as a delete failure.
            try
            {
                List<UserResourceModel> lstUserRes = mMyResesVM.GetCheckedUserResMdls();
                if (lstUserRes == null || lstUserRes.Count < 1)
                {
                    CustomMessageBox.Info("请选择资源进行删除！", "提示", "", ownerWin);
                    return;
                }

                //批量删除资源
                DelUserRes(lstUserRes);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("我的资源——删除按钮点击异常：" + ex.ToString());
                CustomMessageBox.Info("删除资源失败！", "提示", "", ownerWin);
            }
        }

        /// <summary>
        /// Picks a deletion mode nRet: 0 cancels, 1 and 2 are the values mapped at delToCloud. If
        /// any item has PosType 3, MyResDelSelectWindow decides through SelectDelInfo; otherwise
        /// any PosType 2 item gets a yes/no question where yes means 1; otherwise yes means 2. Mode
        /// 1 needs the network. Example: one PosType 3 and one PosType 2 item together go through
        /// the selection window.
        /// </summary>
        private void DelUserRes(List<UserResourceModel> lstUserRes)
        {
            if (lstUserRes == null||lstUserRes.Count==0)
            {
                return;
            }
            bool hasCloud = lstUserRes.Any(a => a.PosType == 3);
            bool hasLocalCach = lstUserRes.Any(a => a.PosType == 2);
            int nRet = 0;
            if (hasCloud)
            {
                MyResDelSelectWindow window = new MyResDelSelectWindow();
                if (ownerWin != null)
                {
                    window.Owner = ownerWin;
                }
                else
                {
                    window.Owner = mMainWindow;
                }
                window.ShowDialog();
                nRet = window.SelectDelInfo;
            }
            else if (hasLocalCach)
            {
                var result = CustomMessageBox.Question("删除后将会彻底删除，您确认要删除选中的资源文件吗？",
                    "是否删除本地缓存？", "提示", ownerWin);
                if (result)
                {
                    nRet = 1;
                }
            }
            else
            {
                var result = CustomMessageBox.Question("删除后将会彻底删除，您确认要删除选中的资源文件吗？", "提示", "", ownerWin);
                if (result)
                {
                    nRet = 2;
                }
            }

            if (nRet==0)
            {
                return;
            }
            else if (nRet == 1 && !CommonParamter.Instance.GetInternetState)
            {
                CustomMessageBox.Info("网络异常，无法进行操作，请稍后再试！", "提示", "", ownerWin);
                return;
            }

            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "SMTB_10016_CLICK",//“我的资源”删除数
                Passive = string.Join(",", lstUserRes.Select(a => a.ID)),
                FromPos = "MyResourcesControl.btnDeleteResource_Click"
            });//删除之前先提交记录，以免删除之后记录获取不到数据

            bool delToCloud = (nRet == 1 ? true : false);//1 删除云端及缓存 2 删除缓存
            // The view model deletes from storage first; the loop below then adjusts the in-memory
            // lists.
            mMyResesVM.DeleteUserResource(lstUserRes, delToCloud);

            List<string> lstCloudExistRes = new List<string>();
            // In mode 2, items with PosType 3 or 2 stay listed with PosType set to 2, and their
            // IDs are collected in lstCloudExistRes. Every other item, and every item in mode 1,
            // is removed from both lists.
            foreach (UserResourceModel mdluserres in lstUserRes)
            {
                if (nRet == 2)
                {
                    if (mdluserres.PosType == 3 ||
                        mdluserres.PosType == 2)
                    {
                        mdluserres.PosType = 2;
                        lstCloudExistRes.Add(mdluserres.ID);
                        continue;
                    }
                }

                mMyResesVM.AllMyUserResesList.Remove(mdluserres);
                mMyResesVM.MyUserResourcesList.Remove(mdluserres);
            }

            // Background work splits the batch by lstCloudExistRes: kept items have their local
            // icon cleared in the open book, and removed items have their annotations removed.
            // Errors there are only logged.
            ThreadEx.Run(() =>
            {
                try
                {
                    var lstNeedsDel = lstUserRes.Where(a => !lstCloudExistRes.Contains(a.ID)).ToList();
                    var lstNeedsUpdate = lstUserRes.Where(a => lstCloudExistRes.Contains(a.ID)).ToList();

                    SetUserResIcon(lstNeedsUpdate, false);

                    DelPageUserResInfo(lstNeedsDel);
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("删除资源后比对更新Icon状态出错！" + ex);
                }
            });
         
            // Paging is fixed up on the UI thread without waiting for the background icon and
            // annotation work. The second tracking event records the completed deletion.
            DelAfterRefreshData();
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "BUTTON_CLICK",
                Passive = string.Join(",", lstUserRes.Select(a => a.ID)),
                FromPos = "MyResourcesControl.btnDeleteResource_Click"
            });
        }

        /// <summary>
        /// After removals, steps back one page when the visible page is empty and was the last
        /// page, then reloads. Example: on page 3 of 3 with no items left, it moves to page 2 and
        /// tells the pager through RessetPageNum; page 1 of 1 stays on 1. On any other page the
        /// number is kept and the refresh refills it.
        /// </summary>
        private void DelAfterRefreshData()
        {
            int nAllResNum = mMyResesVM.MyUserResourcesList.Count;
            int nPageNum = mMyResesVM.CurPageNum;

            if (nAllResNum == 0 && mMyResesVM.CurPageNum == mMyResesVM.TotlePage)
            {
                nPageNum = nPageNum > 1 ? nPageNum - 1 : nPageNum;
                ucPagingControl.RessetPageNum(nPageNum);
            }
            mMyResesVM.CurPageNum = nPageNum;
            mMyResesVM.TotlePage = 0;

            mMyResesVM.RefreshDisplayUserRes();
        }

        /// <summary>
        /// 页面批量删除Annotation注释
        /// </summary>
        private void DelPageUserResInfo(List<UserResourceModel> lstUserRes)
        {
            // Exits when the list is empty, no book is open in the main window, or none of the
            // resources belongs to the open textbook. Past those checks, Parallel.ForEach calls
            // RemoveUserAnnotByModel from several threads at once and returns only when all calls
            // have finished.
            if (lstUserRes == null || lstUserRes.Count == 0)
            {
                return;
            }

            if (!mMainWindow.BookIsOpen())
            {
                return;
            }

            string strBookId = mMainWindow.TextbookID;

            var lstCurbook = lstUserRes.Where(a => a.Tbid == strBookId)?.ToList();
            if (lstCurbook == null || lstCurbook.Count == 0)
            {
                return;
            }

            Parallel.ForEach(lstUserRes, model =>
                                             {
                                                 mMainWindow.RemoveUserAnnotByModel(model);
                                             });
        }

        #region Icon状态处理

        /// <summary>
        /// 处理本地资源IsAddInBookshelf属性
        /// </summary>
        /// <param name="lstUserRes">要处理的资源</param>
        /// <param name="isSetLocalIco">传入true表示设置，传入false表示取消设置</param>
        private void SetUserResIcon(List<UserResourceModel> lstUserRes, bool isSetLocalIco)
        {
            // Uses the same three early exits as DelPageUserResInfo. The main window's
            // SetUserResLocalInfo then runs concurrently through Parallel.ForEach, with
            // isSetLocalIco passed unchanged to every call.
            if (lstUserRes == null || lstUserRes.Count == 0)
            {
                return;
            }

            if (!mMainWindow.BookIsOpen())
            {
                return;
            }

            string strBookId = mMainWindow.TextbookID;

            var lstCurbook = lstUserRes.Where(a => a.Tbid == strBookId)?.ToList();
            if (lstCurbook == null || lstCurbook.Count == 0)
            {
                return;
            }

            Parallel.ForEach(lstUserRes, model =>
                                             {
                                                mMainWindow?.SetUserResLocalInfo(model, isSetLocalIco);
                                             });
        }

        #endregion 

        #region 切换资源类型

        /// <summary>
        /// 切换资源类型
        /// </summary>
        private void rbtnType_Click(object sender, RoutedEventArgs e)
        {
            // The clicked type reaches LstZyLx through the two-way IsChecked binding from
            // InitZyLx, which WPF updates before raising Click, so only paging needs resetting
            // here.
            mMyResesVM.CurPageNum = 1;
            mMyResesVM.TotlePage = 0;
            mMyResesVM.RefreshDisplayUserRes();
        }

        #endregion 切换资源类型

        #region 查询资源
        /// <summary>
        /// 按钮“查询”
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Restarts from page 1. Errors log only the message and the inner exception, and no
            // message is shown.
            try
            {
                mMyResesVM.CurPageNum = 1;
                mMyResesVM.TotlePage = 0;
                mMyResesVM.RefreshDisplayUserRes();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("[我的资源>>资源查询]>>" + ex.Message + ex.InnerException);
            }
        }

        /// <summary>
        /// Enter in the keyword box runs the same search as the button. BtnSearch_Click never reads
        /// its arguments, so the null values pass through unused.
        /// </summary>
        private void TxtKeyWord_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                BtnSearch_Click(null, null);
            }
        }
        #endregion

        #region 操作按钮
        /// <summary>
        /// Row button: shares that row's item whatever its checked state, after the same network
        /// check as the toolbar.
        /// </summary>
        private void btnShare_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CommonParamter.Instance.GetInternetState)
                {
                    CustomMessageBox.Info("网络异常，无法进行操作，请稍后再试！", "提示", "", ownerWin);
                    return;
                }

                DataGridRow row = VisualHelper.VisualUpwardSearch<DataGridRow>(e.OriginalSource as DependencyObject) as DataGridRow;
                var userResMdl = row?.DataContext as UserResourceModel;
                if (userResMdl != null)
                {
                    ShowShareResWindow(userResMdl);
                }
            }
            catch (Exception exception)
            {
                LogHelper.Instance.Error("[我的分享>>弹窗分享>>]" + exception.ToString());
                CustomMessageBox.Info("分享失败！", "提示", "", ownerWin);
            }
        }

        /// <summary>
        /// Row button: edits that row's item whatever its checked state.
        /// </summary>
        private void btnEdite_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DataGridRow row = VisualHelper.VisualUpwardSearch<DataGridRow>(e.OriginalSource as DependencyObject) as DataGridRow;
                var userResMdl = row?.DataContext as UserResourceModel;
                if (userResMdl != null)
                {
                    EditUserResource(userResMdl);
                }
            }
            catch (Exception exception)
            {
                LogHelper.Instance.Error("[我的分享>>弹窗修改>>]" + exception.ToString());
                CustomMessageBox.Info("资源修改发生异常，请稍后再试！", "提示", "", ownerWin);
            }
        }

        /// <summary>
        /// Row button: wraps the row's item in a one-element list and takes the same path as the
        /// toolbar sync.
        /// </summary>
        private void btnSynchro_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CommonParamter.Instance.GetInternetState)
                {
                    CustomMessageBox.Info("网络异常，无法进行操作，请稍后再试！", "提示", "", ownerWin);
                    return;
                }
                DataGridRow row = VisualHelper.VisualUpwardSearch<DataGridRow>(e.OriginalSource as DependencyObject) as DataGridRow;
                var userResMdl = row?.DataContext as UserResourceModel;
                if (userResMdl != null)
                {
                    List<UserResourceModel> lstCheckedRes = new List<UserResourceModel>();
                    lstCheckedRes.Add(userResMdl);
                    SyncUserResources(lstCheckedRes);
                }
            }
            catch (Exception exception)
            {
                LogHelper.Instance.Error("[我的发射>>弹窗同步>>]" + exception.ToString());
                CustomMessageBox.Info("资源同步失败", "提示", "", ownerWin);
            }
        }

        /// <summary>
        /// Row button: deletes only that row's item, with the same mode selection as a batch
        /// delete.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DataGridRow row = VisualHelper.VisualUpwardSearch<DataGridRow>(e.OriginalSource as DependencyObject) as DataGridRow;
                var userResMdl = row?.DataContext as UserResourceModel;
                if (userResMdl != null)
                {
                    DelUserRes(new List<UserResourceModel> { userResMdl });
                }
            }
            catch (Exception exception)
            {
                LogHelper.Instance.Error("[我的发射>>弹窗删除>>]" + exception.ToString());
                CustomMessageBox.Info("删除资源失败！", "提示", "", ownerWin);
            }
        }
        #endregion

        /// <summary>
        /// Cycles the title sort: ascending becomes descending, descending becomes ascending, and
        /// unsorted becomes ascending. InitSort first clears every column's flags, so only one
        /// column sorts at a time; for example, when sorted by size, a title click leaves only
        /// TitleSortAsc set. Handled stops the click from going further.
        /// </summary>
        private void gridSortTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bool bTitleSortAsc = mMyResesVM.TitleSortAsc;
            bool bTitleSortDesc = mMyResesVM.TitleSortDesc;

            InitSort();

            if (bTitleSortAsc)
            {
                mMyResesVM.TitleSortDesc = true;
            }
            else if (bTitleSortDesc)
            {
                mMyResesVM.TitleSortAsc = true;
            }
            else
            {
                mMyResesVM.TitleSortAsc = true;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Same three-way cycle as the title header, applied to the position column.
        /// </summary>
        private void gridPos_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bool bPosSortAsc = mMyResesVM.PosSortAsc;
            bool bPosSortDesc = mMyResesVM.PosSortDesc;

            InitSort();

            if (bPosSortAsc)
            {
                mMyResesVM.PosSortDesc = true;
            }
            else if (bPosSortDesc)
            {
                mMyResesVM.PosSortAsc = true;
            }
            else
            {
                mMyResesVM.PosSortAsc = true;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Same three-way cycle as the title header, applied to the size column.
        /// </summary>
        private void gridSortSize_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bool bSizeSortAsc = mMyResesVM.SizeSortAsc;
            bool bSizeSortDesc = mMyResesVM.SizeSortDesc;

            InitSort();

            if (bSizeSortAsc)
            {
                mMyResesVM.SizeSortDesc = true;
            }
            else if (bSizeSortDesc)
            {
                mMyResesVM.SizeSortAsc = true;
            }
            else
            {
                mMyResesVM.SizeSortAsc = true;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Reloads from page 1 whenever a sort option becomes checked. Exceptions are logged only.
        /// </summary>
        private void rabtnSort_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                mMyResesVM.CurPageNum = 1;
                mMyResesVM.TotlePage = 0;
                mMyResesVM.RefreshDisplayUserRes();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("资源排序发生异常：" + ex.ToString());
            }
        }

        /// <summary>
        /// Clears all six sort flags; used by InitData and before each header click sets its one
        /// new flag.
        /// </summary>
        private void InitSort()
        {
            mMyResesVM.TitleSortAsc = false;
            mMyResesVM.TitleSortDesc = false;
            mMyResesVM.PosSortAsc = false;
            mMyResesVM.PosSortDesc = false;
            mMyResesVM.SizeSortAsc = false;
            mMyResesVM.SizeSortDesc = false;
        }

        /// <summary>
        /// Marking boundary feedback handled stops WPF from moving the window when touch scrolling
        /// reaches the end of the list.
        /// </summary>
        private void UserControl_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        #region 资源类型
        /// <summary>
        /// Builds one radio button per resource type. Types come from GetConstDataReal; when that
        /// returns null or an empty list, a built-in list of eight types is used instead. An entry
        /// with an empty Id, for all types, goes first and is the only one checked at start. Each
        /// button binds its text and a two-way IsChecked to a ZyTypeModel that is also stored in
        /// LstZyLx.
        /// </summary>
        private void InitZyLx()
        {
            lxPanel.Children.Clear();
            mMyResesVM.LstZyLx.Clear();
            MetaList lstZylx = CommonHandle.GetConstDataReal(1014, "get_res_categories");
            if (lstZylx == null || lstZylx.Count == 0)
            {
                lstZylx = new MetaList();
                lstZylx.Add(new MetaModel() { Id = "100", Value = "习题试卷" });
                lstZylx.Add(new MetaModel() { Id = "200", Value = "参考资料" });
                lstZylx.Add(new MetaModel() { Id = "300", Value = "课件素材" });
                lstZylx.Add(new MetaModel() { Id = "400", Value = "微课视频" });
                lstZylx.Add(new MetaModel() { Id = "500", Value = "动画实验" });
                lstZylx.Add(new MetaModel() { Id = "600", Value = "拓展阅读" });
                lstZylx.Add(new MetaModel() { Id = "900", Value = "生活素材" });
                lstZylx.Add(new MetaModel() { Id = "999", Value = "其他资源" });
            }
            lstZylx.Insert(0, new MetaModel() { Id = "", Value = "全部" });

            foreach (MetaModel item in lstZylx)
            {
                ZyTypeModel zyx = new ZyTypeModel()
                                      {
                                          Id = item.Id,
                                          ShowText = item.Value,
                                          IsChecked = string.IsNullOrEmpty(item.Id)
                                      };
                RadioButton rbtn = new RadioButton();
                rbtn.Width = 60;
                rbtn.Style = (Style)FindResource("rbToggle1");

                rbtn.Click += rbtnType_Click;
                rbtn.SetBinding(ContentProperty, new Binding("ShowText") { Source = zyx });
                rbtn.SetBinding(RadioButton.IsCheckedProperty, new Binding("IsChecked") { Source = zyx, Mode = BindingMode.TwoWay });
                lxPanel.Children.Add(rbtn);

                mMyResesVM.LstZyLx.Add(zyx);
            }
        }

        /// <summary>
        /// Applies the width to each RadioButton in the type panel and leaves other children
        /// unchanged.
        /// </summary>
        private void SetZyLxRadioBtnWidth(int nWidth)
        {
            foreach (UIElement btn in lxPanel.Children)
            {
                if (btn is RadioButton)
                {
                    (btn as RadioButton).Width = nWidth;
                }
            }
        }
        #endregion
    }
}
