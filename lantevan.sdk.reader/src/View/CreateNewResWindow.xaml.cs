/*
 * A WPF dialog for creating a user resource: the user picks a file, a textbook, a chapter, a
 * resource type and who to share with, and the resource is then saved on a background worker. The
 * constructor makes a CreateNewResViewModel the DataContext and hooks the group control and worker
 * events. The Loaded handler hands callbacks to the view model and awaits InitData, closing the
 * window if it fails. The commit button validates the form and starts the worker, whose DoWork
 * calls SaveRes. The completion handler records tracking events, reports the result and, on
 * success, notifies listeners and closes; the sharing handlers keep the "not shared" flag
 * consistent with school and group sharing.
 */
using SELMELIO.ZalreMex.Paramter;
using System;
using System.Diagnostics;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;

using SELMELIO.Logs;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.utility.Common;
using SELMELIO.Windows;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.DataAnalytics.Tracker;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Activity;
using System.Collections.Generic;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// CreateNewResWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CreateNewResWindow : Window
    {
        private static readonly String mClassPath = TrackerUtils.GetClassOrMethodFullPath(new string[] { "lantevan", "sdk", "reader", "View", "CreateNewResWindow" });

        /// <summary>
        /// Holds all form state and is the DataContext; created once in the constructor from the
        /// caller's book info.
        /// </summary>
        private CreateNewResViewModel mCreateResVM;
        /// <summary>
        /// Runs SaveRes off the UI thread; cancellation support lets the cancel button request a
        /// stop.
        /// </summary>
        private BackgroundWorker mSaveWorker;
        private CreateNewResParamter mBookInfo;

        //构造函数
		public CreateNewResWindow(CreateNewResParamter _bookInfo)
		{
			// Must run before the event subscriptions below, because named elements such as
			// ucGroupInfo are only created here.
			this.InitializeComponent();
            mBookInfo = _bookInfo;
            this.mCreateResVM = new CreateNewResViewModel(mBookInfo);
            this.DataContext = mCreateResVM;
            // Data loading is deferred to Loaded, where it can be awaited and can close the window
            // on failure.
            this.Loaded += CreateNewResWindow_Loaded;
            this.Deactivated += CreatNewRes_Deactivated;
            this.ucGroupInfo.SingleCheckBoxChecked += UcGroupInfo_SingleCheckBoxChecked;
            this.ucGroupInfo.SingleUnCheckBoxChecked += UcGroupInfo_SingleUnCheckBoxChecked;
            this.ucGroupInfo.CreateGroupClick += UcGroupInfo_CreateGroupClick;
            this.mSaveWorker = new BackgroundWorker();
            this.mSaveWorker.WorkerSupportsCancellation = true;
            this.mSaveWorker.DoWork += MSaveWorker_DoWork;
            this.mSaveWorker.RunWorkerCompleted += MSaveWorker_RunWorkerCompleted;
        }

        //窗口加载完成
        private async void CreateNewResWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler is async void, so any exception from InitData has to be caught here or
            // it would escape the handler.
            try
            {
                // Both callbacks are assigned before InitData is awaited, so the view model has
                // them from the start of initialization.
                mCreateResVM.GetGroupDataCallBack = GetGroupData;
                mCreateResVM.UploadDataCallback = UploadDataCallback;
                bool result = await mCreateResVM.InitData();
                if (!result)
                {
                    // On failure the window closes before the book combo and chapter tree handlers
                    // are attached, so those are never wired.
                    CustomMessageBox.Info("获取群组信息失败", "确定", "", this, WindowStartupLocation.CenterOwner, false);
                    this.Close();
                    return;
                }
               
                //监听选择教材下拉菜单改变事件
                this.comBook.SelectionChanged += ComBook_SelectionChanged;
                //选择目录卡片后的回调函数
                this.ucComboxTree.TreeItemSelected = TreeSelectChapter_SelectedItem;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                CustomMessageBox.Info("初始化数据失败!", "确定", "", this, WindowStartupLocation.CenterOwner, false);
                this.Close();
            }
        }

        //保存资源到本地
        private void btnCommint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A second click while a save is running is ignored.
                if (mSaveWorker.IsBusy)
                {
                    return;
                }
                // Moving focus off the current input lets bindings that update on lost focus push
                // their values into the view model before CheckResInfo reads them.
                btnOk.Focus();
                if (!mCreateResVM.CheckResInfo())
                {
                    return;
                }
                // The waiting overlay shown here is hidden again in
                // MSaveWorker_RunWorkerCompleted, on every outcome.
                gridWaiting.Visibility = Visibility.Visible;
                mSaveWorker.RunWorkerAsync();
            }
            catch (System.Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                CustomMessageBox.Info("新建资源失败!", "确定", "", this);
            }
        }

        //创建资源处理事件
        private void MSaveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The args object is handed to the view model; whatever SaveRes sets as its Result is
            // what the completion handler later reads from e.Result.
            mCreateResVM.DoWorkAgrs = e;
            mCreateResVM.UserResModel.GroupIds = ucGroupInfo.GetSelectedGroupIds();
            mCreateResVM.SaveRes();
        }

        //完成创建资源操作
        private void MSaveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //跟踪上传资源完成情况
            ITracker tracker = TrackerManager.Tracker;
            // This first event is sent for every completion, including errors and cancellation,
            // before the result is examined and outside the try block.
            FullActivity upLoadSucActivity = new FullActivity();
            upLoadSucActivity.ActionId = "jx200046";
            upLoadSucActivity.GroupType = "智慧教学_资源中心_资源上传";
            upLoadSucActivity.ActionType = "jx_resourceCentre_upload";
            upLoadSucActivity.FromPos = "entry_source:" + SourceName;
            // The null-conditional reads turn a missing model into empty segments, for example
            // "textbook_id:,textbook_chapters:,resource_format:".
            upLoadSucActivity.PassiveType = "textbook_id:" + mCreateResVM.UserResModel?.Tbid + ",textbook_chapters:" + mCreateResVM.UserResModel?.OriTreeName
                + ",resource_format:" + mCreateResVM.UserResModel?.DzwjLxZhpt;
            tracker.OnEvent(upLoadSucActivity);

            try
            {
                // Starts as the success text; each failure branch overwrites it, and isSuc is
                // derived by comparing against it.
                string info = "上传成功";
                gridWaiting.Visibility = Visibility.Hidden;
                // Error is checked first because reading e.Result on a BackgroundWorker completion
                // that carries an error throws.
                if (e.Error != null)
                {
                    LogHelper.Instance.Error("新建资源失败:[" + e.Error.ToString() + "]。");
                    info = e.Error.ToString();
                    CustomMessageBox.Info("上传资源失败!", "确定", "", this);
                }
                else if (!e.Cancelled && e.Result != null)
                {
                    // The literal result "Error" shows a generic failure message, and any other
                    // non-null result is shown as the message itself. Either way the window stays
                    // open, and info becomes that text, so isSuc is true only if the result is
                    // exactly "上传成功".
                    if (e.Result.ToString() == "Error")
                    {
                        CustomMessageBox.Info("上传资源失败!", "确定", "", this);
                    }
                    else
                    {
                        CustomMessageBox.Info(e.Result.ToString(), "确定", "", this);
                    }
                    info = e.Result.ToString();
                }
                else if (e.Cancelled || (sender as BackgroundWorker).CancellationPending)
                {
                    // The early return skips the result tracking event, so a cancelled upload
                    // records only the first event.
                    info = "用户取消上传";
                    return;
                }
                else
                {
                    // Reached only with no error, no cancellation and a null Result; this is the
                    // only branch that raises CreatedUserResourceEvent and closes the window.
                    ReceiveToastInfo(new SELMELIO.Windows.ToastInfo() { Content = "上传成功", IconType = SELMELIO.Windows.ToastMessageIconType.Success });
                    if (CreatedUserResourceEvent != null) CreatedUserResourceEvent(mCreateResVM.UserResModel);
                    if (FinishCallback != null)
                    {
                        // BeginInvoke starts the callback asynchronously with the saved model and
                        // DataInfo; the window closes without waiting for it.
                        FinishCallback.BeginInvoke(mCreateResVM.UserResModel, DataInfo, null, null);
                    }
                    this.Close();
                }
                // For example, when e.Result was "Error", info is "Error" and isSuc is false.
                bool isSuc = info == "上传成功" ? true : false;

                //跟踪上传资源结果
                ITracker tracker1 = TrackerManager.Tracker;
                FullActivity upLoadLantevanActivity = new FullActivity();
                upLoadLantevanActivity.GroupType = "智慧教学_资源中心_资源上传结果";
                upLoadLantevanActivity.ActionType = "jx_resourceCentre_uploadResult";
                upLoadLantevanActivity.FromPos = "entry_source:" + SourceName;
                // A successful upload yields "is_success:True,fail_reason:上传成功".
                upLoadLantevanActivity.RetInfo = string.Format("is_success:{0},fail_reason:{1}",isSuc, info);
                upLoadLantevanActivity.PassiveType = "textbook_id:" + mCreateResVM.UserResModel?.Tbid + ",textbook_chapters:" + mCreateResVM.UserResModel?.OriTreeName
                + ",resource_format:" + mCreateResVM.UserResModel?.DzwjLxZhpt;
                tracker1.OnEvent(upLoadLantevanActivity);
            }
            catch (System.Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                CustomMessageBox.Info("上传资源失败!", "确定", "", this);
            }
        }

        //取消按钮
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // CancelAsync only sets CancellationPending; the window closes whether or not the
                // worker has stopped.
                if (mSaveWorker.IsBusy)
                {
                    mSaveWorker.CancelAsync();
                }
                this.Close();
            }
            catch (System.Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        //窗口Title拖动事件
        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging the title closes the info popup; DragMove throws unless the left button is
            // down, hence the check.
            popInfo.IsOpen = false;
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        //选择资源
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Item1 false with a non-empty Item2 means SelectResFile has a message for the
                // user, which is shown as a toast; other combinations show nothing.
                Tuple<bool, string> retrun = mCreateResVM.SelectResFile();
                if (!retrun.Item1 && !string.IsNullOrEmpty(retrun.Item2))
                {
                    ReceiveToastInfo(new SELMELIO.Windows.ToastInfo() { Content = retrun.Item2, IconType = SELMELIO.Windows.ToastMessageIconType.Success });
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }
        //资源类型radioButton单击事件
        private void ResLxRbtn_Click(object sender, RoutedEventArgs e)
        {
            // After a radio click, the selected type becomes the first item flagged Selected, or
            // null if none is.
            mCreateResVM.SelectZylxZhpt = mCreateResVM.ZylxZhptLst.Where(a => a.Selected).FirstOrDefault();
        }
        //设置社区教材
        private void lblSetBook_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stage and subject come from the shared user parameters and are passed unchanged to
            // the book picker.
            string xd = CommonParamter.Instance.UserXD;
            string xk = CommonParamter.Instance.UserXK;

            // The ids of the books already listed go to the picker, along with the publisher
            // remembered from the last pick.
            List<string> lstEditBookId = mCreateResVM.BookLst.Select(a => a.Id).ToList();
            lstEditBookId = lstEditBookId ?? new List<string>();
            SelectBookWindow win = new SelectBookWindow(xd, xk, this.CurPublisher, lstEditBookId, true)
                    {
                        CloseMaskWin = false,
                        Owner = this,
                        GetBookInfoCallBack = this.SetBookInfo
                    };
            // Modal; the picker reports back through SetBookInfo.
            win.ShowDialog();
            return;
        }
        //选择教材回调函数
        private string CurPublisher = string.Empty;
        /// <summary>
        /// Rebuilds BookLst from the books returned by the picker, persists them, picks the
        /// selected book and reloads chapters once. Example: returned ids A, B, A give BookLst A,
        /// B, while the saved list keeps all three entries. When isChanged is true the last book is
        /// selected, otherwise the first; with an empty list SelectBook becomes null and
        /// ShowSetBook becomes true.
        /// </summary>
        private void SetBookInfo(List<TextBookInfoModel> lstBookData, string xd, string xk, string chapterId, string publisher,  bool isChanged)
        {   
            try
            {
                // The combo handler is detached while the list is cleared and refilled, so those
                // changes don't each trigger GetChapterData; chapters are loaded once explicitly
                // below.
                this.comBook.SelectionChanged -= ComBook_SelectionChanged;
                CurPublisher = publisher;
                //将教材数据保存起来
                List<TextBookIdNameModel> lstTk = new List<TextBookIdNameModel>();
                mCreateResVM.BookLst.Clear();
                foreach (TextBookInfoModel bookData in lstBookData)
                {   
                    TextBookIdNameModel tbInfo = new TextBookIdNameModel { Id = bookData.Id, Name = bookData.Name };
                    // A duplicate id is added to BookLst only once, but lstTk still receives every
                    // entry.
                    if (!mCreateResVM.BookLst.Any(a => a.Id == bookData.Id))
                    {
                        mCreateResVM.BookLst.Add(tbInfo);
                    }
                    lstTk.Add(tbInfo);
                }
                // Saves the picked books, duplicates included, through DtpUserBookChapter.
                DtpUserBookChapter.Instance.SaveBookListData(lstTk);

                //是否显示"设置教材"
                mCreateResVM.ShowSetBook = mCreateResVM.BookLst.Count <= 0;
                if (isChanged)
                {
                    mCreateResVM.SelectBook = mCreateResVM.BookLst.LastOrDefault();
                }
                else
                {
                    mCreateResVM.SelectBook = mCreateResVM.BookLst.FirstOrDefault();
                }
                // Reloads the chapters for the book just selected.
                mCreateResVM.GetChapterData();
                if (SetBookRefershCallback != null)
                {
                    SetBookRefershCallback();
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.Instance.Error(string.Format("选择教材之后获取章节数据失败：{0}。", ex));
            }
            finally
            {
                // Removing before adding keeps exactly one subscription, whether or not the
                // handler was attached on entry, because removing an absent handler does nothing.
                this.comBook.SelectionChanged -= ComBook_SelectionChanged;
                this.comBook.SelectionChanged += ComBook_SelectionChanged;
            }
        }
        //选择教材改变事件
        private void ComBook_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Every book change reloads chapters for the view model's current SelectBook;
                // errors are only logged.
                mCreateResVM.GetChapterData();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("检索章节数据失败:[{0}]。", ex));
            }
        }

        //选中章节实体后并保存到窗体全局变量
        private void TreeSelectChapter_SelectedItem(ChaptersModel chapter)
        {
            // The chapter tree reports the chosen chapter here, and it is stored as the view
            // model's SelectChapter.
            mCreateResVM.SelectChapter = chapter;
        }

        //获取群组信息
        private bool GetGroupData()
        {
            // Called by the view model through GetGroupDataCallBack; it fills the group control
            // for the logged-in user, prechecking the model's saved group ids.
            return this.ucGroupInfo.InitGroupList(CommonParamter.Instance.LoginUserId, mCreateResVM.UserResModel.GroupIds);
        }

        //共享按钮
        private void ChBoxShare_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            if (chk == null)
            {
                return;
            }
            // The three checkboxes keep one rule: NotShareRes is on only when school sharing is
            // off, group sharing is off and no single group is checked.
            switch (chk.Name)
            {
                case "chSameSchool":
                    if (mCreateResVM.ShareSameSchoolRes)
                    {
                        mCreateResVM.NotShareRes = false;
                    }
                    else
                    {
                        // Unchecking school sharing sets "not shared" only if no group sharing
                        // remains.
                        if (!mCreateResVM.ShareGroupRes && !this.ucGroupInfo.GetGroupSelected())
                        {
                            mCreateResVM.NotShareRes = true;
                        }
                    }
                    break;
                case "chGroup":
                    if (mCreateResVM.ShareGroupRes)
                    {
                        // Checking group sharing checks every group; unchecking it clears them all
                        // and closes the group popup.
                        this.ucGroupInfo.SetAllGroupList(true);
                        mCreateResVM.NotShareRes = false;
                    }
                    else
                    {
                        this.ucGroupInfo.SetAllGroupList(false);
                        if (!mCreateResVM.ShareSameSchoolRes)
                        {
                            mCreateResVM.NotShareRes = true;
                        }
                        gridGroupInnfoPop.IsOpen = false;
                    }
                    break;
                case "chNotShare":
                    // Checking "not shared" clears both other options and every group.
                    if (mCreateResVM.NotShareRes)
                    {
                        mCreateResVM.ShareGroupRes = false;
                        this.ucGroupInfo.SetAllGroupList(false);
                        mCreateResVM.ShareSameSchoolRes = false;
                        gridGroupInnfoPop.IsOpen = false;
                    }
                    else
                    {
                        // Unchecking "not shared" while nothing else is selected turns it back on,
                        // so one option always stays active.
                        if (!mCreateResVM.ShareGroupRes && !this.ucGroupInfo.GetGroupSelected() && !mCreateResVM.ShareSameSchoolRes)
                        {
                            mCreateResVM.NotShareRes = true;
                        }
                    }
                    break;
            }
        }

        //拓展群组按钮
        private void btnGroupExtend_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The Tag records popup state: "1" means open. Each click toggles it, rotating the
                // arrow to 270 degrees when closed and to 0 when open.
                if (this.btnGroupExtend.Tag != null && this.btnGroupExtend.Tag.ToString() == "1")
                {
                    this.gridGroupInnfoPop.IsOpen = false;
                    this.btnGroupExtend.Tag = "0";
                    TransformGroup transGroup = new TransformGroup();
                    RotateTransform rotateTransform = new RotateTransform(270);
                    transGroup.Children.Add(rotateTransform);
                    this.btnGroupExtend.RenderTransform = transGroup;
                }
                else
                {
                    this.gridGroupInnfoPop.IsOpen = true;
                    this.btnGroupExtend.Tag = "1";
                    TransformGroup transGroup = new TransformGroup();
                    RotateTransform rotateTransform = new RotateTransform(0);
                    transGroup.Children.Add(rotateTransform);
                    this.btnGroupExtend.RenderTransform = transGroup;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("点击群组获取群组数据失败：" + ex.ToString());
            }
        }

        //群组选中改变回调函数
        void UcGroupInfo_SingleCheckBoxChecked(object sender, EventArgs e)
        {
            // Checking any single group turns group sharing on and "not shared" off.
            mCreateResVM.ShareGroupRes = true;
            mCreateResVM.NotShareRes = false;
        }

        //群组选中改变回调函数
        void UcGroupInfo_SingleUnCheckBoxChecked(object sender, EventArgs e)
        {
            // Group sharing turns off only after the last checked group is unchecked.
            if (!ucGroupInfo.GetGroupSelected())
            {
                mCreateResVM.ShareGroupRes = false;
                if (!mCreateResVM.ShareSameSchoolRes)
                {
                    mCreateResVM.NotShareRes = true;
                }
            }
        }

        //弹出菜单关闭
        void CreatNewRes_Deactivated(object sender, EventArgs e)
        {
            // Both popups close whenever the window loses activation.
            this.popInfo.IsOpen = false;
            this.gridGroupInnfoPop.IsOpen = false;
        }

        //点击群组拓展弹出菜单关闭事件
        private void gridGroupInnfoPop_Closed(object sender, EventArgs e)
        {
            try
            {
                // The popup can close by other paths too, such as deactivation, so the Tag and
                // arrow are reset here to keep the next click opening it.
                this.btnGroupExtend.Tag = "0";
                TransformGroup transGroup = new TransformGroup();
                RotateTransform rotateTransform = new RotateTransform(270);
                transGroup.Children.Add(rotateTransform);
                btnGroupExtend.RenderTransform = transGroup;
                // Topmost is raised in the Opened handler and lowered again here.
                this.Topmost = false;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("新建资源群组popup关闭失败。" + ex);
            }

        }
        //点击群组拓展弹出菜单打开事件
        private void gridGroupInnfoPop_Opened(object sender, EventArgs e)
        {
            try
            {
                TransformGroup transGroup = new TransformGroup();
                RotateTransform rotateTransform = new RotateTransform(0);
                transGroup.Children.Add(rotateTransform);
                btnGroupExtend.RenderTransform = transGroup;
                // The window stays topmost while the group popup is open.
                this.Topmost = true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("新建资源群组popup打开失败。" + ex);
            }
        }

        //创建群组点击事件
        void UcGroupInfo_CreateGroupClick(object sender, EventArgs e)
        {
            if (this.CreateGroupDataCallBack != null)
            {
                // The window passes itself to the callback, which is only called when one is set.
                this.CreateGroupDataCallBack(this);
            }
        }
        //铃铛图标鼠标单击事件
        private void lblInfo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.popInfo.IsOpen = true;
            // Marking the event handled stops it from reaching handlers on parent elements.
            e.Handled = true;
        }

        //oo平台账号用户协议打开
        private void lblUserAgreement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opens the agreement address with the system's default handler; any failure is
                // only logged.
                Process.Start(SdkConstants.UserAgreementUrl);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        //用户隐私协议打开
        private void lblPrivacyAgreement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Process.Start(SdkConstants.PrivacyAgreementUrl);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        //接收toast消息
        private void ReceiveToastInfo(ToastInfo info)
        {
            // Toasts must be shown on the UI thread; from another thread the call is requeued on
            // the dispatcher and repeats this check there.
            if (Dispatcher.CheckAccess())
            {
                ToastWin.GetToaster(txtTargetTip, true).ShowInfo(info);
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(() => ReceiveToastInfo(info)), new object[0]);
            }
        }
        /// <summary>
        /// Passed to the view model in the Loaded handler as its UploadDataCallback.
        /// </summary>
        public System.Action<string, string, string,string> UploadDataCallback { get; set; }
        /// <summary>
        /// Invoked with this window when the group control asks to create a group.
        /// </summary>
        public CreateGroupData CreateGroupDataCallBack { get; set; }
		/// <summary>
		/// Raised only on the plain success path, with the saved model.
		/// </summary>
		public event Action<UserResourceModel> CreatedUserResourceEvent;
        /// <summary>
        /// Invoked asynchronously on success, with the saved model and DataInfo.
        /// </summary>
        public Action<UserResourceModel, Object> FinishCallback { get; set; }
        /// <summary>
        /// Opaque value handed back to FinishCallback as its second argument.
        /// </summary>
        public Object DataInfo { get; set; }
        /// <summary>
        /// Invoked after a book selection has been applied and its chapters reloaded.
        /// </summary>
        public System.Action SetBookRefershCallback { get; set; }
        /// <summary>
        /// Written into FromPos of both upload tracking events.
        /// </summary>
        public String SourceName { get; set; }
    }
}
