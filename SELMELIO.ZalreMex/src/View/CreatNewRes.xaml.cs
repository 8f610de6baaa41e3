/*
 * Drives a window where the user describes a new user resource (file, textbook chapter, keywords,
 * sharing scope) and saves it. The view model built on load holds the form data, and the handlers
 * here push keyword text, chapter picks and share flags into it. Saving runs on a
 * BackgroundWorker: the submit handler validates, DoWork calls the view model's save and then
 * waits on a ManualResetEvent that the view model toggles through SetReset, and the completion
 * handler reports the result, records an analytics event and raises CreatedUserResourceEvent
 * before closing. The network state found at load limits the share options and is passed to the
 * save.
 */
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Windows;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SELMELIO.DataAnalytics;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Enums;
using SELMELIO.ZalreMex.Common;
namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// CreatNewRes.xaml 的交互逻辑
    /// </summary>
    public partial class CreatNewRes : Window
    {
        #region  委托事件
        /// <summary>
        /// Raised from the save completion handler with the view model's resource, and only when
        /// the save finished with no error, no result text and no cancellation.
        /// </summary>
        public delegate void CreatedUserResourceHandle(UserResourceModel newUserResMdl);
        public event CreatedUserResourceHandle CreatedUserResourceEvent;
        #endregion

        #region 属性

        /// <summary>
        /// Created in Window_Loaded, not in the constructor, so every handler here assumes the
        /// window has loaded; it is also the DataContext for the XAML bindings.
        /// </summary>
        private CreateResViewModel mCreateResVM;
        private CreateNewResParamter mBookInfo;
        /// <summary>
        /// Holds the open chapter picker, or null. btnSelectBook_Click uses it to tell whether a
        /// picker is open, and Window_LocationChanged uses it to keep the picker aligned.
        /// </summary>
        private TextBookSelectChapter mSelectChapterWin = null;
        /// <summary>
        /// Effective network state computed once in Window_Loaded: true only if IsOnline is true
        /// and the shared CommonParamter state also reports a connection. It is later handed to
        /// SaveRes.
        /// </summary>
        private bool mInternetState=false;
        /// <summary>
        /// When false, the save handlers still log errors but show no message boxes, including the
        /// success notice.
        /// </summary>
        private bool isShowMessageWindow = true;
        public bool IsShowMessageWindow
        {
            get { return isShowMessageWindow; }
            set { isShowMessageWindow = value; }
        }
        /// <summary>
        /// 后台工作线程 是否可以保存，
        /// mReset.WaitOne会使线程阻塞
        /// </summary>
        private ManualResetEvent mReset = new ManualResetEvent(true);
        /// <summary>
        /// 是否能连网状态
        /// </summary>
        private bool mIsOnline = true;
        /// <summary>
        /// Must be set before the window loads, because Window_Loaded reads it only once; setting
        /// it to false keeps the window offline even if a connection exists.
        /// </summary>
        public bool IsOnline
        {
            get { return mIsOnline; }
            set { mIsOnline = value; }
        }
        #endregion
        /// <summary>
        /// Only stores the parameter; the view model that uses it is built when the Loaded event
        /// fires.
        /// </summary>
        public CreatNewRes(CreateNewResParamter _bookInfo)
        {
            InitializeComponent();
            mBookInfo = _bookInfo;
        }

        #region 事件注册
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                mCreateResVM = new CreateResViewModel(mBookInfo);
                this.DataContext = mCreateResVM;
                // The view model calls this callback to pause or release the save worker; see
                // SetReset and MSaveWorker_DoWork.
                mCreateResVM.NotifyResetCallBack = new NotifyReset(SetReset);
                mCreateResVM.Init();

                mInternetState = IsOnline;
                // CommonParamter is queried only when the caller allows online use, so an offline
                // caller skips the check.
                if (mInternetState)
                {
                    mInternetState = CommonParamter.Instance.GetInternetState;
                }
                if (!mInternetState) //没网处理
                {
                    // Offline, every option that shares the resource with others is disabled,
                    // along with the group expander. The not-share choice stays available.
                    chAll.IsEnabled = false;
                    chSameSchool.IsEnabled = false;
                    chGroup.IsEnabled = false;
                    btnGroupExtend.IsEnabled = false;
                }
                else
                {
                    // Loads the login user's groups and marks those already in the resource's
                    // GroupIds, so an edited resource reopens with its groups ticked.
                    this.ucGroupInfo.InitGroupList(CommonParamter.Instance.LoginUserId, mCreateResVM.UserResModel.GroupIds); //初始化小组
                }
                // Closes the rules popup whenever the window loses activation, so it does not
                // float over other windows.
                this.Deactivated += new EventHandler(CreatNewRes_Deactivated);

                ucGroupInfo.SingleCheckBoxChecked += new View.UserControls.CheckBoxChecked(UcGroupInfo_SingleCheckBoxChecked);
                ucGroupInfo.SingleUnCheckBoxChecked += new View.UserControls.CheckBoxUnChecked(UcGroupInfo_SingleUnCheckBoxChecked);
                // The worker is created here, so btnClose_Click and btnCommint_Click depend on
                // Window_Loaded having succeeded before mSaveWorker is touched.
                mSaveWorker = new BackgroundWorker();
                mSaveWorker.WorkerSupportsCancellation = true;
                mSaveWorker.DoWork += new DoWorkEventHandler(MSaveWorker_DoWork);
                mSaveWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(MSaveWorker_RunWorkerCompleted);
                // Pre-ticks the agreement box for a user the view model reports as having created
                // resources before.
                if (mCreateResVM.CheckUserIsCreated(CommonParamter.Instance.LoginUserId))
                {
                    chAgree.IsChecked = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure during setup logs the error, tells the user, and closes the window,
                // since the handlers cannot work without the view model.
                LogHelper.Instance.Error(ex.ToString());
                CustomMessageBox.Info("初始化失败", "提示", "", this);
                this.Close();
            }
        }

        #region  关闭窗口事件
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
                // A save still running is asked to stop. The completion handler then skips the
                // success path because CancellationPending is set.
                if(mSaveWorker.IsBusy)
                {
                    mSaveWorker.CancelAsync();
                }

            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }
        #endregion

        #region 拖动窗口事件
        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is down, so the handler checks the button
            // state before starting the drag.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        #endregion

        #region 选择文件窗口
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The view model opens the file dialog and returns message strings. An empty or
                // null array means nothing to report, one entry is shown as is, and several
                // entries trigger the hint that keywords must be separated by ASCII commas.
                var dlgInfoArr = mCreateResVM.SelectResFile();
                if (dlgInfoArr == null || dlgInfoArr.Length == 0)
                {
                    return;
                }
                else if (dlgInfoArr.Length == 1)
                {
                    CustomMessageBox.Info(dlgInfoArr[0], "提示", "", this);
                }
                else
                {
                    WatermarkMessageBox.Info("温馨提示:", "关键词统一使用英文状态下的逗号分割！", "提示", "", this);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }
        #endregion

        #region 设置关键字事件
        private void txtKeyword_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the typed keyword at once. Empty text is ignored, so pressing Enter in
            // an empty box adds nothing.
            if (e.Key == Key.Enter)
            {
                if (string.IsNullOrEmpty(this.txtKeyword.Text))
                {
                    return;
                }
                mCreateResVM.Keyword = this.txtKeyword.Text;
                mCreateResVM.SetKeyword();
            }
        }

        private void txtKeyword_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the box commits the same way as Enter, so the typed text is not lost when
            // focus moves to another field.
            if (string.IsNullOrEmpty(this.txtKeyword.Text))
            {
                return;
            }
            mCreateResVM.Keyword = this.txtKeyword.Text;
            mCreateResVM.SetKeyword();
        }


        private void btnClearKeyword_Click(object sender, RoutedEventArgs e)
        {
            // The button's Name tells the view model which keyword to clear, so each clear button
            // in the XAML needs a name the view model recognizes. Focus then returns to the
            // keyword box for further typing.
            Button _btn = sender as Button;
            if (_btn == null)
            {
                return;
            }
            mCreateResVM.ClrarKeyworld(_btn.Name);
            this.txtKeyword.Focus();
        }
        #endregion

        #region 发布规则事件
        private void lblInfo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            InitUploadRules();
            // Closing before reopening makes the popup show again even when it is already open.
            this.popInfo.IsOpen = false;
            this.popInfo.IsOpen = true;
            // Stops the click from bubbling on to ancestor handlers. root_MouseLeftButtonDown
            // closes the popup, and it would undo this if it got the same click.
            e.Handled = true;
        }

        private void InitUploadRules()
        {
            // The text is built only once; later clicks find it non-empty and reuse it.
            if (!string.IsNullOrEmpty(this.tBlkUploadRules.Text))
                return;
            StringBuilder sb = new StringBuilder();
            sb.Append("可发布的素材包括：在培优平台上录制的微课（单视频课件）、手机mp3、PEP课件，");
            sb.Append("课件素材上传后后台会自动将其转成文件包（多文件为一个包，文件不嵌套，课件下嵌套其他类型素材资源除外）。");
            sb.Append("三个教师版面微课，需要拆分成素材单独上传，并标注英文关键词。");
            sb.Append("视频:mp4、flv、f4v、avi、；");
            sb.Append(Environment.NewLine);
            sb.Append("音频:mp3、wav、wma、");
            sb.Append(Environment.NewLine);
            sb.Append("文本:txt");
            sb.Append(Environment.NewLine);
            sb.Append("课件包、word、ppt、gsp、ftl、gws、wfp、zip");
            tBlkUploadRules.Text = sb.ToString();
        }

        private void root_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking anywhere that reaches the root closes the rules popup.
            this.popInfo.IsOpen = false;
        }

        #endregion


        #region 发布输出选择



        /// <summary>
        /// Sharing with everyone excludes every other choice: group, same-school and not-share
        /// flags are cleared and every group box is unticked.
        /// </summary>
        private void chAll_Checked(object sender, RoutedEventArgs e)
        {
            mCreateResVM.ShareAllRes = true;
            mCreateResVM.ShareGroupRes = false;
            ucGroupInfo.SetAllGroupList(false);
            mCreateResVM.ShareSameSchoolRes = false;
            mCreateResVM.NotShareRes = false;
        }

        private void chAll_Unchecked(object sender, RoutedEventArgs e)
        {
            mCreateResVM.ShareAllRes = false;
            // 全不选
            if (!mCreateResVM.ShareGroupRes && !ucGroupInfo.GetGroupSelected() && !mCreateResVM.ShareSameSchoolRes)
            {
                mCreateResVM.NotShareRes = true;
            }
        }

        /// <summary>
        /// Same-school sharing clears the share-all and not-share flags but leaves group sharing as
        /// it is, so school and group can be chosen together.
        /// </summary>
        private void chSameSchool_Checked(object sender, RoutedEventArgs e)
        {
            mCreateResVM.ShareSameSchoolRes = true;
            mCreateResVM.ShareAllRes = false;
            mCreateResVM.NotShareRes = false;
        }

        private void chSameSchool_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same fallback as chAll_Unchecked: not sharing is set only when no group, group box
            // or share-all flag remains.
            if (!mCreateResVM.ShareGroupRes && !ucGroupInfo.GetGroupSelected() && !mCreateResVM.ShareAllRes)
            {
                mCreateResVM.NotShareRes = true;
            }
        }

        private void chGroup_Checked(object sender, RoutedEventArgs e)
        {
            mCreateResVM.ShareGroupRes = true;
            // Ticking the group option ticks every listed group, and unticking it clears them all.
            ucGroupInfo.SetAllGroupList(true);
            mCreateResVM.ShareAllRes = false;
            mCreateResVM.NotShareRes = false;
        }

        private void chGroup_Unchecked(object sender, RoutedEventArgs e)
        {
            mCreateResVM.ShareGroupRes = false;
            ucGroupInfo.SetAllGroupList(false);
            // Individual group ticks are not rechecked here because SetAllGroupList(false) has
            // just cleared them.
            if (!mCreateResVM.ShareSameSchoolRes && !mCreateResVM.ShareAllRes)
            {
                mCreateResVM.NotShareRes = true;
            }
        }

        /// <summary>
        /// Not sharing clears every share scope and every group tick.
        /// </summary>
        private void chNotShare_Checked(object sender, RoutedEventArgs e)
        {
            mCreateResVM.NotShareRes = true;
            mCreateResVM.ShareGroupRes = false;
            ucGroupInfo.SetAllGroupList(false);
            mCreateResVM.ShareSameSchoolRes = false;
            mCreateResVM.ShareAllRes = false;
        }

        private void chNotShare_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unticking not-share with nothing else chosen sets the flag straight back to true, so
            // "no scope" cannot happen.
            if (!mCreateResVM.ShareGroupRes && !ucGroupInfo.GetGroupSelected() && !mCreateResVM.ShareSameSchoolRes && !mCreateResVM.ShareAllRes)
            {
                mCreateResVM.NotShareRes = true;
            }
        }

        private void btnGroupExtend_Click(object sender, RoutedEventArgs e)
        {
            // Tag records the current state. "unExtend" means the group list is open, so this
            // branch collapses it and turns the arrow 270 degrees. Any other Tag, including null
            // at start, expands it.
            if ((this.btnGroupExtend.Tag != null) && (this.btnGroupExtend.Tag.ToString() == "unExtend"))
            {
                this.gridGroupInnfo.Visibility = Visibility.Collapsed;
                this.btnGroupExtend.Tag = "Extend";//展开
                TransformGroup transformGroup = new TransformGroup();
                RotateTransform rotateTransform = new RotateTransform(270);
                transformGroup.Children.Add(rotateTransform);
                this.btnGroupExtend.RenderTransform = transformGroup;
            }
            else
            {
                // Expands only when the group control reports that its groups are available;
                // otherwise the list stays collapsed and Tag is unchanged.
                if (!ucGroupInfo.GetGroups())
                {
                    return;
                }
                this.gridGroupInnfo.Visibility = Visibility.Visible;
                this.btnGroupExtend.Tag = "unExtend";//收起
                TransformGroup transformGroup = new TransformGroup();
                RotateTransform rotateTransform = new RotateTransform(0);
                transformGroup.Children.Add(rotateTransform);
                this.btnGroupExtend.RenderTransform = transformGroup;
            }
        }
        /// <summary>
        /// 只要选中任意一个小组时动作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcGroupInfo_SingleCheckBoxChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // chGroup_Checked is detached while ShareGroupRes is set. If setting the flag
                // ticks chGroup through a binding, that handler would run SetAllGroupList(true)
                // and tick every group instead of only the one the user picked. The finally block
                // always re-attaches it.
                this.chGroup.Checked -= new RoutedEventHandler(this.chGroup_Checked);
                mCreateResVM.ShareGroupRes = true;
                mCreateResVM.ShareAllRes = false;
                mCreateResVM.NotShareRes = false;
            }
            finally
            {
                this.chGroup.Checked += new RoutedEventHandler(this.chGroup_Checked);
            }
        }


        private void UcGroupInfo_SingleUnCheckBoxChecked(object sender, RoutedEventArgs e)
        {
            // Group sharing is dropped only when the last group box is unticked. If no other scope
            // is then chosen, the not-share flag is set.
            if (!ucGroupInfo.GetGroupSelected())
            {
                mCreateResVM.ShareGroupRes = false;
                if (!mCreateResVM.ShareAllRes && !mCreateResVM.ShareSameSchoolRes)
                {
                    mCreateResVM.NotShareRes = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Created in Window_Loaded. The submit, close and completion handlers all use its IsBusy
        /// and CancellationPending state.
        /// </summary>
        private BackgroundWorker mSaveWorker;
        /// <summary>
        /// 检查信息
        /// 提交审核
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCommint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ignores repeated clicks while a save runs, so one window never runs two saves at
                // once.
                if (mSaveWorker.IsBusy)
                {
                    return;
                }
                // The view model returns an error message, or null or empty when the form is
                // valid; any message blocks the save.
                string Eresult = mCreateResVM.CheckResInfo();
                if (!string.IsNullOrEmpty(Eresult))
                {
                    CustomMessageBox.Info(Eresult, "提示", "", this);
                    return;
                }
                // Catches the case where the group scope is the only choice but no group box is
                // ticked, for example after the user ticked the group option and then cleared each
                // group by hand.
                if (mCreateResVM.ShareGroupRes && !mCreateResVM.ShareAllRes && !mCreateResVM.ShareSameSchoolRes && !mCreateResVM.NotShareRes && !ucGroupInfo.GetGroupSelected())
                {
                    CustomMessageBox.Info("请选择小组", "提示", "", this);
                    return;
                }
                // The waiting overlay is hidden again only in MSaveWorker_RunWorkerCompleted.
                gridWaiting.Visibility = Visibility.Visible;
                mSaveWorker.RunWorkerAsync();

            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                if (IsShowMessageWindow)
                {
                    CustomMessageBox.Info("保存失败！", "提示", "", this);
                }
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MSaveWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            // The view model gets the DoWorkEventArgs so it can set e.Result or e.Cancel. A
            // non-null Result counts as a message or failure in the completion handler.
            mCreateResVM.DoWorkAgrs = e;
            // Selected group ids are copied into the model just before saving, so GroupIds
            // reflects the ticks at submit time.
            mCreateResVM.UserResModel.GroupIds = ucGroupInfo.GetSelectedGroupIds();
            mCreateResVM.SaveRes(mInternetState);
            // mReset starts signaled, so this returns at once unless the view model called
            // SetReset(true) during SaveRes. In that case the worker, and so the completion
            // handler, waits until SetReset(false) is called.
            mReset.WaitOne();
        }

        private void MSaveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                gridWaiting.Visibility = Visibility.Hidden;

                // Exceptions thrown in DoWork arrive here as e.Error and are reported as a failed
                // save.
                if (e.Error != null)
                {
                    LogHelper.Instance.Error(e.Error.ToString());
                    if (IsShowMessageWindow)
                    {
                        CustomMessageBox.Info("保存失败！", "提示", "", this);
                    }
                    return;
                }

                if (e.Result != null)
                {
                    // "-1" is shown as a generic failure. Any other result text is shown to the
                    // user as is, and neither case closes the window.
                    if (e.Result.ToString() == "-1")
                    {
                        if (IsShowMessageWindow)
                        {
                            CustomMessageBox.Info("保存失败！", "提示", "", this);
                        }
                    }
                    else
                    {
                        if (IsShowMessageWindow)
                        {
                            CustomMessageBox.Info(e.Result.ToString(), "提示", "", this);
                        }
                    }
                    return;
                }

                // A cancelled run, or one the close button asked to stop, ends quietly with no
                // tracking or success notice.
                if (e.Cancelled || mSaveWorker.CancellationPending)
                {
                    return;
                }

                var pTracker = TrackerManager.Tracker;

                var EAct = new EventActivity();
                EAct.ActionId = ActionId.UserResourceCreate;
                // Passive is null when the view model has no resource model, and the ?. in the
                // params also yields an empty res_id then.
                EAct.Passive = (mCreateResVM.UserResModel?.Tbid);
                EAct.FromPos = Refer.ResourceSquare;
                // Doubled braces escape the JSON braces in the interpolated string. For resource
                // ID 42 this gives {"action":"添加","res_id":"42"}.
                EAct.Params = $"{{\"action\":\"添加\",\"res_id\":\"{mCreateResVM.UserResModel?.ID}\"}}";

                pTracker.OnEvent(EAct);

                if (IsShowMessageWindow)
                {
                    CustomMessageBox.Info("保存成功！", "提示", "", this);
                }

                // Subscribers get the saved model before the window closes, so they can update
                // their lists with the new resource.
                if (mCreateResVM != null && CreatedUserResourceEvent != null)
                {
                    CreatedUserResourceEvent(mCreateResVM.UserResModel);
                }
                this.Close();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                if (IsShowMessageWindow)
                {
                    CustomMessageBox.Info("保存失败！", "提示", "", this);
                }
            }


        }


        /// <summary>
        /// true resets the event so the next WaitOne in DoWork blocks; false sets it and releases a
        /// waiting worker. The view model calls this through NotifyResetCallBack.
        /// </summary>
        private void SetReset(bool bFlg)
        {
            if (bFlg)
            {
                mReset.Reset();
            }
            else
            {
                mReset.Set();
            }
        }

        /// <summary>
        /// 点击选择章节事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectBook_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A second click while a picker is open closes that picker instead of opening
                // another one.
                if (mSelectChapterWin != null)
                {
                    mSelectChapterWin.Close();
                    mSelectChapterWin = null;
                    return;
                }
                // The view model reports whether keywords were edited, and the picker gets this as
                // a flag.
                var isMesb = mCreateResVM.CheckKeywordIsChanged();
                mSelectChapterWin = new TextBookSelectChapter(mCreateResVM.UserResModel.Tbid, mCreateResVM.UserResModel.OriTreeCode, isMesb, true);
                this.mSelectChapterWin.Closed += new EventHandler(mSelectChapterWin_Closed);
                this.mSelectChapterWin.SetBookChapterInfoCallBack = new SetBookChapterInfo(SelectChapterInfo);
                this.mSelectChapterWin.Owner = this;
                // Maps the label's top-left into window coordinates offset by the window's Left
                // and Top. For a window at (100,50) and a label at (30,200) inside it, the result
                // is (130,250), so the picker opens at (120,270), just below the label.
                Point pPoint = lblBookChapterInfo.TransformToAncestor(this).Transform(new Point(this.Left, this.Top));
                mSelectChapterWin.Left = pPoint.X - 10;
                mSelectChapterWin.Top = pPoint.Y + 20;
                // ShowDialog blocks here until the picker closes. Choices arrive earlier through
                // SelectChapterInfo while the picker is open.
                mSelectChapterWin.ShowDialog();

            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                CustomMessageBox.Info("选择章节错误，请重新选择！", "提示", "", this);
            }
        }

        private void SelectChapterInfo(Tuple<string, string, string, string, string> tupleInfo)
        {
            try
            {
                string strSelectedTextBookId = tupleInfo.Item1;
                string strSelectedTextBookName = tupleInfo.Item2;
                string strSelectedOriTreeCode = tupleInfo.Item3;
                string strSelectedOriTreeName = tupleInfo.Item4;
                string strSelectedKeyWord = tupleInfo.Item5;
                // Book id, book name, tree code and tree name are all required; the keyword item
                // may be empty. When any required item is missing, the model is left as it was.
                if (string.IsNullOrEmpty(strSelectedTextBookId) || string.IsNullOrEmpty(strSelectedTextBookName) || string.IsNullOrEmpty(strSelectedOriTreeCode) || string.IsNullOrEmpty(strSelectedOriTreeName))
                {
                    CustomMessageBox.Info("选择章节错误，请重新选择！", "提示", "", this);
                    return;
                }

                mCreateResVM.UserResModel.Tbid = strSelectedTextBookId;
                mCreateResVM.UserResModel.TbName = strSelectedTextBookName;
                mCreateResVM.UserResModel.OriTreeCode = strSelectedOriTreeCode;
                mCreateResVM.UserResModel.OriTreeName = strSelectedOriTreeName;
                // The picker's keyword replaces the model's keywords outright, and SetKeywordsData
                // refreshes the view model's keyword data from it.
                mCreateResVM.UserResModel.Keywords = strSelectedKeyWord;
                mCreateResVM.SetKeywordsData(strSelectedKeyWord);

            }

            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());

            }
        }

        private void mSelectChapterWin_Closed(object sender, EventArgs e)
        {
            // Clearing the field lets the next click open a new picker and stops LocationChanged
            // from moving a closed window.
            mSelectChapterWin = null;
        }



        private void CreatNewRes_Deactivated(object sender, EventArgs e)
        {
            this.popInfo.IsOpen = false;
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                // Moves an open picker along with this window, using the same offsets of -10 and
                // +20 used when it was opened.
                if (this.mSelectChapterWin != null)
                {
                    //调整选择章节的位置
                    Point pPoint = this.txtBookChapterInfo.TransformToAncestor(this).Transform(new Point(this.Left, this.Top));
                    this.mSelectChapterWin.Left = pPoint.X - 10;
                    this.mSelectChapterWin.Top = pPoint.Y + 20;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());

            }
        }
        #endregion



        private void comBoxType_DropDownOpened(object sender, EventArgs e)
        {
            // The window stays topmost only while the type drop-down is open and goes back to
            // normal stacking when the list closes.
            this.Topmost = true;
        }

        private void comBoxType_DropDownClosed(object sender, EventArgs e)
        {
            this.Topmost = false;
        }


    }
}
