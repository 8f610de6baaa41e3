/*
 * Lets the user edit a resource's textbook chapter, keywords and sharing scope, then saves the
 * changes through a view model on a background worker. On load the window builds the view model
 * and sets its sharing flags from the model's RangeType and the group list. Only after that does
 * it wire the group check-box events, so the initial state does not trigger them. A separate
 * chapter-picker window opens below a label and writes its choice into the model through a
 * callback. Confirm validates and starts the worker, which the view model can hold open through a
 * reset callback; completion reports the outcome and closes the window, while Cancel copies the
 * chapter and keyword fields back from a clone taken at construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using SELMELIO.Models;
using SELMELIO.Enums;
using SELMELIO.Data;
using SELMELIO.LantevanUtility;
using SELMELIO.Logs;
using SELMELIO.Windows;
using SELMELIO.Utilities;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Controls;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.utility.View;
using System.Threading;
using System.Windows.Interop;
using System.Windows.Forms.Integration;
using System.Windows.Threading;
using lantevan.sdk.reader.View.UserControls;
using SELMELIO.WinAPI;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// EditUserRes.xaml 的交互逻辑
    /// </summary>
    public partial class EditUserRes : SDKBaseWindow
    {
        #region ==成员变量==

        private const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// Holds the chapter picker while it is open, or null. A non-null value makes the select
        /// button close the picker instead of opening one, and the picker's Closed handler clears
        /// it.
        /// </summary>
        private TextbookSelectChapter mSelectChapterWin = null;

        // 初始化资源信息
        private UserResourceModel mUserRes = null;
        // 克隆的资源信息
        private UserResourceModel mUserResClone = null;
        // viewModel
        private EditUserResViewModel mEditUserResVM = null;
        // 是否有网络
        private bool mInternetState = false;
        // 是否初始化分享状态
        private bool bInitShare = false;

        // 异步保存
        private BackgroundWorker mSaveWorker = null;

        // 编辑结果通知
        public event EidtResource EditResult;
        // 是否显示消息框 --默认显示
        private bool isShowMessageWindow = true;
        /// <summary>
        /// This flag governs only the save-outcome messages: the failure in Confirm's catch, the
        /// failures in completion and the success message. Load failures and validation messages
        /// are shown regardless of it.
        /// </summary>
        public bool IsShowMessageWindow
        {
            get { return isShowMessageWindow; }
            set { isShowMessageWindow = value; }
        }

        // 是否有网
        private bool mIsOnline = true;
        /// <summary>
        /// InitGUI reads this once during Loaded, so the caller must set it before the window is
        /// shown. False forces offline mode even when the global internet state reports a
        /// connection.
        /// </summary>
        public bool IsOnline
        {
            get { return mIsOnline; }
            set { mIsOnline = value; }
        }

        //用来控制等待线程的开启和结束
        private ManualResetEvent mReset = new ManualResetEvent(true);

        #endregion

        public delegate void EidtResource(string result);

        #region ==构造函数==

        /// <summary>
        /// The clone is taken here, before any editing happens, so Cancel can later restore the
        /// chapter and keyword fields from the values the dialog started with.
        /// </summary>
        public EditUserRes(UserResourceModel userRes)
        {
            InitializeComponent();
            mUserRes = userRes;
            mUserResClone = userRes.Clone();
        }

        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hides or relabels sharing controls for particular project branches; any branch
                // value not listed keeps the controls as the XAML defines them.
                switch (SdkConstants.PROJECT_BRANCH_TYPE)
                {
                    case ProjectBranchEnum.HeBei:
                        {
                            //河北版本隐藏分享范围
                            gridShare.Visibility = Visibility.Collapsed;
                            tb_share.Visibility = Visibility.Collapsed;
                        }
                        break;
                    case ProjectBranchEnum.ShaanXi:
                        {

                            //陕西分享范围没有全国
                            chAll.Visibility = Visibility.Collapsed;
                            chGroup.Content = "班级群组";

                        }
                        break;
                    case ProjectBranchEnum.HuBei:
                        {
                            chGroup.Content = "班级群组";
                            chAll.Visibility = Visibility.Visible;
                        }
                        break;
                }

                mEditUserResVM = new EditUserResViewModel();

                this.DataContext = mEditUserResVM;

                // The model and the reset callback are assigned before Init and InitGUI run,
                // because InitGUI reads UserResModel and the save path relies on SetReset being
                // registered.
                mEditUserResVM.UserResModel = mUserRes;

                // 注册Reset
                mEditUserResVM.NotifyResetCallBack = new NotifyReset(SetReset);

                // A null model ends loading here, before Init, InitGUI and the save worker are
                // created.
                if (mUserRes == null)
                {
                    CustomMessageBox.Info("资源信息为空！", "确定", "", this);

                    this.Close();
                    return;
                }

                // 初始化ViewModel
                mEditUserResVM.Init();

                // 初始化界面
                this.InitGUI();

                // 异步进行保存操作
                mSaveWorker = new BackgroundWorker();
                // Cancellation support has to be enabled, otherwise the CancelAsync call in the
                // Cancel handler would throw InvalidOperationException.
                mSaveWorker.WorkerSupportsCancellation = true;
                mSaveWorker.DoWork += MSaveWorker_DoWork;
                mSaveWorker.RunWorkerCompleted += MSaveWorker_RunWorkerCompleted;

                // 如果不设置初始化完成标记，则有时界面启动后选中全国/群组时将重复弹出设置窗口，
                // 使得跳转无法应用到该窗口，而是弹出多个窗口后第一个才是有效设置窗口。
                // 因此在Loaded优先级下再注册群组勾选相关事件。
                this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(
                    () =>
                    {
                        // chGroup_Checked ticks every group in the list, so it is attached only
                        // after InitGUI has restored ShareGroupRes from the model. If it were
                        // attached earlier, restoring that flag could run the handler and
                        // overwrite the stored group selection.
                        this.chGroup.Checked += chGroup_Checked;
                        this.chGroup.Unchecked += chGroup_Unchecked;

                        // 填充具体群组id
                        this.ucGroupInfo.SingleCheckBoxChecked += UcGroupInfo_SingleCheckBoxChecked;
                        this.ucGroupInfo.SingleUnCheckBoxChecked += UcGroupInfo_SingleUnCheckBoxChecked;
                    }
                ));
            }
            catch (System.Exception ex)
            {
                // Any exception during setup is logged and reported, and the window closes.
                LogHelper.Instance.Error(ex.ToString());
                CustomMessageBox.Info("初始化数据失败!", "确定", "", this);
                this.Close();
            }
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitGUI()
        {
            // 先判断窗口调用之前是否有网，如果窗口调用之前没有网络，设置为没网。
            mInternetState = this.IsOnline;
            // Effective connectivity requires both flags: when the caller says offline, the window
            // stays offline; otherwise the current global state decides.
            if (mInternetState)
            {
                // 如果窗口调用之前有网(this.IsOnline为true)，再判断调用过程中是否有网络。
                mInternetState = CommonParamter.Instance.GetInternetState;
            }

            // When offline, the scope controls are disabled and the share flags stay as Init left
            // them; they are not derived from RangeType.
            if (!mInternetState)
            {
                // 无网不能切换分享范围
                this.chAll.IsEnabled = false;
                this.chSameSchool.IsEnabled = false;
                this.chGroup.IsEnabled = false;
                this.btnGroupExtend.IsEnabled = false;
            }
            else
            {
                //有网状态加载具体分享的群组
                this.ucGroupInfo.InitGroupList(CommonParamter.Instance.LoginUserId, this.mEditUserResVM.UserResModel.GroupIds);

                //0仅自己 2全国 4本校
                #region === 初始化资源共享状态 ===
                if (mEditUserResVM.UserResModel.RangeType == "0")
                {
                    // RangeType "0" means only-self, so every other flag is cleared and all groups
                    // are unticked.
                    mEditUserResVM.NotShareRes = true;
                    mEditUserResVM.ShareAllRes = false;
                    mEditUserResVM.ShareSameSchoolRes = false;
                    mEditUserResVM.ShareGroupRes = false;
                    ucGroupInfo.SetAllGroupList(false);
                }
                else if (mEditUserResVM.UserResModel.RangeType == "2")
                {
                    mEditUserResVM.ShareAllRes = true;
                    mEditUserResVM.NotShareRes = false;
                    mEditUserResVM.ShareSameSchoolRes = false;
                    mEditUserResVM.ShareGroupRes = false;
                    ucGroupInfo.SetAllGroupList(false);
                }
                else
                {
                    // Any RangeType other than "0" and "2" lands here. "4" turns on same-school
                    // sharing, and group sharing turns on if the list loaded by InitGroupList
                    // already has a ticked group, so both can be on at once. Flags not assigned
                    // here keep their earlier values.
                    mEditUserResVM.NotShareRes = false;

                    if (mEditUserResVM.UserResModel.RangeType == "4")
                    {
                        mEditUserResVM.ShareSameSchoolRes = true;
                    }

                    if (ucGroupInfo.GetGroupSelected())
                    {
                        mEditUserResVM.ShareGroupRes = true;
                    }
                }
                #endregion
            }

            #region === 加密资源不允许调整共享状态 ===

            // A non-blank EcryType locks the whole share grid, whether or not the window is
            // online.
            if (!String.IsNullOrWhiteSpace(mEditUserResVM.UserResModel.EcryType))
            {
                gridShare.IsEnabled = false;
            }

            #endregion
        }

        /// <summary>
        /// 点击选择教材章节按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectBook_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A second click while the picker is open closes it. Nulling the field here makes
                // the state clear immediately rather than waiting for the Closed handler.
                if (mSelectChapterWin != null)
                {
                    mSelectChapterWin.Close();
                    mSelectChapterWin = null;
                    return;
                }

                var needUpdateKeyWord = mEditUserResVM.CheckKeywordIsChanged();

                // The picker receives the current book id, the chapter code and whether keywords
                // were edited in this dialog.
                mSelectChapterWin = new TextbookSelectChapter(mEditUserResVM.UserResModel.Tbid, mEditUserResVM.UserResModel.OriTreeCode, needUpdateKeyWord, true);
                mSelectChapterWin.Closed += mSelectChapterWin_Closed;
                // SelectChapterInfo writes the chosen chapter into the model;
                // ChaptersSelectedEvent only reactivates this window.
                mSelectChapterWin.SetBookChapterInfoCallBack = SelectChapterInfo;
                mSelectChapterWin.Owner = this;
                mSelectChapterWin.ChaptersSelectedEvent += MSelectChapterWin_ChaptersSelectedEvent;

                //设置起始位置
                mSelectChapterWin.WindowStartupLocation = WindowStartupLocation.Manual;
                // Transforming the window's own Left/Top through the label's offset gives the
                // label's on-screen corner. For example, a window at (100, 50) with the label at
                // (30, 200) inside it gives (130, 250), and the picker then opens at Top 270, just
                // below the label.
                var startUpPoint = this.lblBookChapterInfo.TransformToAncestor(this).Transform(new Point(this.Left, this.Top));
                mSelectChapterWin.Left = startUpPoint.X;
                mSelectChapterWin.Top = startUpPoint.Y + 20;
                mSelectChapterWin.Show();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                CustomMessageBox.Info("教材章节选择启动失败!", "确定", "", this);
            }
        }

        /// <summary>
        /// 点击教材选择窗口章节列表[返回、确定]按钮回调
        /// </summary>
        /// <param name="strBookId"></param>
        /// <param name="chapterIDs"></param>
        private void MSelectChapterWin_ChaptersSelectedEvent(string strBookId, List<string> chapterIDs)
        {
            // Returns focus to this dialog after the picker's return or confirm button is pressed.
            this.Activate();
        }

        /// <summary>
        /// 教材选择窗口关闭回调
        /// </summary>
        private void mSelectChapterWin_Closed(object sender, EventArgs e)
        {
            // Clearing the reference lets the next button click open a fresh picker instead of
            // taking the close branch.
            mSelectChapterWin = null;
            this.Activate();
        }

        /// <summary>
        /// 清空关键词
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClearKeyword_Click(object sender, RoutedEventArgs e)
        {
            var senderControl = sender as Button;
            // Only a Button sender is handled, and its Name is passed through to ClrarKeyword.
            if (senderControl == null)
            {
                return;
            }

            this.mEditUserResVM.ClrarKeyword(senderControl.Name);
            // Focus goes back to the input box so the user can keep typing keywords.
            txtKeyword.Focus();
        }

        /// <summary>
        /// 添加关键词
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtKeyword_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter is marked handled even when the box is empty, so the key press does not
                // travel further.
                e.Handled = true;
                if (String.IsNullOrEmpty(this.txtKeyword.Text))
                {
                    return;
                }
                this.mEditUserResVM.Keyword = this.txtKeyword.Text;
                this.mEditUserResVM.SetKeyword(); //设置关键字
            }
        }

        /// <summary>
        /// 输入关键字的鼠标离开的按键事件
        /// </summary>
        private void txtKeyword_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the box commits typed text the same way Enter does. btnConfirm relies on
            // this when it moves focus to itself before validating.
            if (String.IsNullOrEmpty(this.txtKeyword.Text))
            {
                return;
            }
            this.mEditUserResVM.Keyword = this.txtKeyword.Text;
            this.mEditUserResVM.SetKeyword(); //设置关键字
        }

        /// <summary>
        /// 教材章节选择回调
        /// </summary>
        /// <param name="tupleInfo"></param>
        private void SelectChapterInfo(Tuple<string, string, string, string, string> tupleInfo)
        {
            try
            {
                var strTbid = tupleInfo.Item1;
                var strTbName = tupleInfo.Item2;
                var strTreeCode = tupleInfo.Item3;
                var strTreeName = tupleInfo.Item4;
                var strKeywordIDs = tupleInfo.Item5;

                // The book id, book name, chapter code and chapter name must all be present. The
                // keyword ids in Item5 may be empty and are stored as they are.
                if (String.IsNullOrEmpty(strTbid) || String.IsNullOrEmpty(strTbName) || String.IsNullOrEmpty(strTreeCode) || String.IsNullOrEmpty(strTreeName))
                {
                    CustomMessageBox.Info("选择的教材章节信息为空!", "确定", "", this);
                    return;
                }
                // Only the extension is stripped, so "book.pdf" is stored as "book".
                strTbName = Path.GetFileNameWithoutExtension(strTbName);
                mEditUserResVM.UserResModel.Tbid = strTbid;
                mEditUserResVM.UserResModel.TbName = strTbName;
                mEditUserResVM.UserResModel.OriTreeCode = strTreeCode;
                mEditUserResVM.UserResModel.OriTreeName = strTreeName;
                mEditUserResVM.UserResModel.Keywords = strKeywordIDs;
                // The keyword string is also handed to SetKeywordData so the view model's keyword
                // data follows the newly chosen chapter.
                mEditUserResVM.SetKeywordData(strKeywordIDs);
            }
            catch (Exception ex)
            {
                // Failures are only logged and the dialog stays open; any fields assigned before
                // the exception remain changed.
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 点击确定按钮
        /// </summary>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clicks that arrive while a save is still running are ignored.
                if (mSaveWorker.IsBusy)
                {
                    return;
                }
                // Moving focus here fires txtKeyword's LostFocus, which commits any keyword still
                // in the box before CheckResInfo checks the data.
                this.btnConfirm.Focus();
                // A non-empty return from CheckResInfo is the error text to show; an empty return
                // means the data is valid.
                var strErrorMsg = mEditUserResVM.CheckResInfo();
                if (!String.IsNullOrEmpty(strErrorMsg))
                {
                    CustomMessageBox.Info(strErrorMsg, "确定", "", this);
                    return;
                }

                // Group-only sharing with no group ticked is rejected. For example, ShareGroupRes
                // true, the other three flags false and GetGroupSelected false shows this message,
                // and the worker does not start.
                if (this.mEditUserResVM.ShareGroupRes && !this.mEditUserResVM.ShareAllRes && !this.mEditUserResVM.ShareSameSchoolRes &&
                        !this.mEditUserResVM.NotShareRes && !this.ucGroupInfo.GetGroupSelected())
                {
                    CustomMessageBox.Info("对不起您还没有加入任何群组！", "确定", "", this);
                    return;
                }

                // 修改保存为全异步方式，第三方插件将显示等待提示，主程序控件则保留
                this.gridWaiting.Visibility = Visibility.Visible;
                this.ucWaiting.txtInfo.Text = "资源保存中，请稍候";
                mSaveWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                // A synchronous failure here closes the window; the message appears only when
                // IsShowMessageWindow is true.
                LogHelper.Instance.Error(ex.ToString());
                if (IsShowMessageWindow)
                {
                    CustomMessageBox.Info("资源信息保存失败!", "确定", "", this);
                }
                this.Close();
            }
        }

        /// <summary>
        /// 异步保存操作
        /// </summary>
        private void MSaveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The view model receives the DoWorkEventArgs so it can set the result; completion
            // treats a Result of "Error" as a failure.
            mEditUserResVM.DoWorkAgrs = e;
            // Group ids are read from the list just before saving, so the groups ticked at the
            // moment Confirm was pressed are the ones saved.
            mEditUserResVM.UserResModel.GroupIds = this.ucGroupInfo.GetSelectedGroupIds();

            // mInternetState is the value fixed by InitGUI and is not checked again here. mReset
            // starts signaled, so the wait that follows returns at once. If the view model has
            // called the reset callback with true during the save, the thread blocks until it
            // calls it with false, and completion is delayed until then.
            mEditUserResVM.SaveResInfo(mInternetState);

            //当执行完Save后，任务线程开始执行等待状态
            mReset.WaitOne();
        }

        /// <summary>
        /// 异步保存完成后处理
        /// </summary>
        private void MSaveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The overlay is hidden first so that every outcome ends with it gone.
                this.gridWaiting.Visibility = System.Windows.Visibility.Hidden;

                // Error is checked before Result because reading Result from a faulted completion
                // rethrows the worker's exception.
                if (e.Error != null)
                {
                    LogHelper.Instance.Error(e.Error.ToString());
                    if (IsShowMessageWindow)
                    {
                        CustomMessageBox.Info("资源信息保存失败!", "确定", "", this);
                    }
                    return;
                }

                // "Error" is the failure marker the view model can place in e.Result.
                if (e.Result != null && e.Result.ToString() == "Error")
                {
                    if (IsShowMessageWindow)
                    {
                        CustomMessageBox.Info("资源信息保存失败!", "确定", "", this);
                    }
                    return;
                }

                if (e.Cancelled || this.mSaveWorker.CancellationPending)
                {
                    //取消处理资源
                    return;
                }

                if (IsShowMessageWindow)
                {
                    CustomMessageBox.Info("保存成功!", "确定", "", this);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                if (IsShowMessageWindow)
                {
                    CustomMessageBox.Info("编辑资源失败!", "确定", "", this);
                }
            }
            finally
            {
                // The window closes on every path, including the early returns after failures, so
                // a failed save does not leave the dialog open for another try.
                this.Close();
            }
        }

        /// <summary>
        /// 关闭窗口重置
        /// </summary>
        /// <param name="bFlg"></param>
        private void SetReset(bool bFlg)
        {
            // The view model calls this through NotifyResetCallBack. True blocks the save thread
            // after SaveResInfo, and false releases it.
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
        /// 点击取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the chapter and keyword fields are restored from the clone; sharing flags
                // and group ids are not rolled back here.
                if (mUserResClone != null && mUserRes != null)
                {
                    // 取消保存所以保持克隆的值
                    mEditUserResVM.UserResModel.Tbid = mUserResClone.Tbid;
                    mEditUserResVM.UserResModel.TbName = mUserResClone.TbName;
                    mEditUserResVM.UserResModel.OriTreeCode = mUserResClone.OriTreeCode;
                    mEditUserResVM.UserResModel.OriTreeName = mUserResClone.OriTreeName;
                    mEditUserResVM.UserResModel.Keywords = mUserResClone.Keywords;
                }

                // The window closes before the cancel request is made. CancelAsync only sets
                // CancellationPending, so a worker blocked in WaitOne keeps waiting until the view
                // model releases mReset.
                this.Close();

                if (mSaveWorker.IsBusy)
                {
                    mSaveWorker.CancelAsync();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 移动窗口
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove throws unless the left button is down, which is why the button state is
                // checked first.
                this.DragMove();
            }
        }

        /// <summary>
        /// 窗口位置改变时，相应的改变选择章节控件的位置
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                // Keeps the picker directly below the label, using the same offset it was given
                // when it opened.
                if (mSelectChapterWin != null)
                {
                    var startUpPoint = this.lblBookChapterInfo.TransformToAncestor(this).Transform(new Point(this.Left, this.Top));
                    mSelectChapterWin.Left = startUpPoint.X;
                    mSelectChapterWin.Top = startUpPoint.Y + 20;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        #region ==不同的共享行为影响共享逻辑==

        /// <summary>
        /// 选择全部分享
        /// </summary>
        private void chAll_Checked(object sender, RoutedEventArgs e)
        {
            // Sharing everywhere excludes every other scope: group sharing goes off with all
            // groups unticked, and same-school and only-self are cleared.
            this.mEditUserResVM.ShareAllRes = true;

            this.mEditUserResVM.ShareGroupRes = false;
            this.ucGroupInfo.SetAllGroupList(false);

            this.mEditUserResVM.ShareSameSchoolRes = false;
            this.mEditUserResVM.NotShareRes = false;
        }

        /// <summary>
        /// 取消选择全部分享
        /// </summary>
        private void chAll_Unchecked(object sender, RoutedEventArgs e)
        {
            this.mEditUserResVM.ShareAllRes = false;

            // Falls back to only-self when no other scope remains. A group still ticked in the
            // list counts as a remaining scope even if ShareGroupRes is false.
            if (!this.mEditUserResVM.ShareGroupRes && !this.ucGroupInfo.GetGroupSelected() && !this.mEditUserResVM.ShareSameSchoolRes)
            {
                this.mEditUserResVM.NotShareRes = true;
            }
        }

        /// <summary>
        /// 本校可见，全部分享，群组分享互斥
        /// </summary>
        private void chSameSchool_Checked(object sender, RoutedEventArgs e)
        {
            // Same-school clears everywhere and only-self but leaves group sharing alone, so those
            // two can be on together.
            this.mEditUserResVM.ShareSameSchoolRes = true;
            this.mEditUserResVM.ShareAllRes = false;
            this.mEditUserResVM.NotShareRes = false;
        }

        /// <summary>
        /// 本校可见相关设置
        /// </summary>
        private void chSameSchool_Unchecked(object sender, RoutedEventArgs e)
        {
            // Only the fallback to only-self is decided here; it applies when neither group nor
            // everywhere sharing remains.
            if (!this.mEditUserResVM.ShareGroupRes && !this.ucGroupInfo.GetGroupSelected() && !this.mEditUserResVM.ShareAllRes)
            {
                this.mEditUserResVM.NotShareRes = true;
            }
        }

        /// <summary>
        /// 勾选群组可见，全部分享互斥
        /// </summary>
        private void chGroup_Checked(object sender, RoutedEventArgs e)
        {
            // Checking the group box ticks every group in the list. Single ticks go through
            // UcGroupInfo_SingleCheckBoxChecked instead, which detaches this handler while it
            // runs.
            this.mEditUserResVM.ShareGroupRes = true;
            this.ucGroupInfo.SetAllGroupList(true);

            this.mEditUserResVM.ShareAllRes = false;
            this.mEditUserResVM.NotShareRes = false;
        }

        /// <summary>
        /// 取消选择群组分享
        /// </summary>
        private void chGroup_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking the group box unticks every group, then falls back to only-self unless
            // same-school or everywhere sharing is still on.
            this.mEditUserResVM.ShareGroupRes = false;
            this.ucGroupInfo.SetAllGroupList(false);

            if (!this.mEditUserResVM.ShareSameSchoolRes && !this.mEditUserResVM.ShareAllRes)
            {
                this.mEditUserResVM.NotShareRes = true;
            }
        }

        /// <summary>
        /// 勾选仅自己，共享，群组分享，全部分享，本校可见互斥
        /// </summary>
        private void chNotShare_Checked(object sender, RoutedEventArgs e)
        {
            // Only-self clears every other scope and unticks all groups.
            this.mEditUserResVM.NotShareRes = true;
            this.mEditUserResVM.ShareGroupRes = false;
            this.ucGroupInfo.SetAllGroupList(false);
            this.mEditUserResVM.ShareSameSchoolRes = false;
            this.mEditUserResVM.ShareAllRes = false;
        }

        /// <summary>
        /// 取消选择自己分享
        /// </summary>
        private void chNotShare_Unchecked(object sender, RoutedEventArgs e)
        {
            // When nothing else is on, NotShareRes is set straight back to true, so the scopes can
            // never all be empty. The user leaves only-self by choosing another scope, whose
            // handler clears it.
            if (!this.mEditUserResVM.ShareGroupRes && !this.ucGroupInfo.GetGroupSelected() && !this.mEditUserResVM.ShareSameSchoolRes && !this.mEditUserResVM.ShareAllRes)
            {
                this.mEditUserResVM.NotShareRes = true;
            }
        }

        #endregion

        /// <summary>
        /// 展开/收起 群组选择Popup
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// </summary>
        private void btnGroupExtend_Click(object sender, RoutedEventArgs e)
        {
            // Tag "1" marks the popup as open, while "0" or null means closed. The arrow is
            // rotated 270 degrees when closed and 0 when open.
            if (this.btnGroupExtend.Tag != null && this.btnGroupExtend.Tag.ToString() == "1")
            {
                gridGroupInnfoPop.IsOpen = false;
                this.btnGroupExtend.Tag = "0";
                TransformGroup converter = new TransformGroup();
                RotateTransform rotation = new RotateTransform(270);
                converter.Children.Add(rotation);

                this.btnGroupExtend.RenderTransform = converter;
            }
            else
            {
                // GetGroups returning false means there is nothing to list, so the popup stays
                // shut and Tag is left unchanged.
                if (!this.ucGroupInfo.GetGroups())
                {
                    //无群组不展开群组下拉
                    return;
                }

                gridGroupInnfoPop.IsOpen = true;
                this.btnGroupExtend.Tag = "1";
                TransformGroup converter = new TransformGroup();
                RotateTransform rotation = new RotateTransform(0);
                converter.Children.Add(rotation);

                this.btnGroupExtend.RenderTransform = converter;
            }
           
        }

        /// <summary>
        /// 群组列表单选选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcGroupInfo_SingleCheckBoxChecked(object sender, EventArgs e)
        {
            try
            {
                // chGroup_Checked is detached while ShareGroupRes turns true, so if that flag
                // checks chGroup the handler will not tick every group. The finally block
                // re-attaches it even if an assignment throws.
                this.chGroup.Checked -= chGroup_Checked;

                this.mEditUserResVM.ShareGroupRes = true;
                this.mEditUserResVM.ShareAllRes = false;
                this.mEditUserResVM.NotShareRes = false;
            }
            finally
            {
                this.chGroup.Checked += chGroup_Checked;
            }
        }

        /// <summary>
        /// 群组列表单取消选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcGroupInfo_SingleUnCheckBoxChecked(object sender, EventArgs e)
        {
            // Group sharing turns off only when the last group is unticked; at that point
            // only-self takes over if neither everywhere nor same-school sharing is on.
            if (!this.ucGroupInfo.GetGroupSelected())
            {
                this.mEditUserResVM.ShareGroupRes = false;

                if (!this.mEditUserResVM.ShareAllRes && !this.mEditUserResVM.ShareSameSchoolRes)
                {
                    this.mEditUserResVM.NotShareRes = true;
                }
            }
        }

        /// <summary>
        /// comBoxType下拉框，解决弹出的下拉框被覆盖在下层
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comBoxType_DropDownOpened(object sender, EventArgs e)
        {
            // This is paired with DropDownClosed. The popup handlers also set Topmost, so
            // whichever of the two closes last turns it off.
            this.Topmost = true;
        }

        /// <summary>
        /// comBoxType下拉框，收起恢复
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comBoxType_DropDownClosed(object sender, EventArgs e)
        {
            this.Topmost = false;
        }

        /// <summary>
        /// Popup群组选择关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridGroupInnfoPop_Closed(object sender, EventArgs e)
        {
            try
            {
                // Resetting Tag here covers the popup being closed by any means other than the
                // button, so the next button click opens it rather than trying to close it.
                this.btnGroupExtend.Tag = "0";
                TransformGroup converter = new TransformGroup();
                RotateTransform rotation = new RotateTransform(270);
                converter.Children.Add(rotation);

                this.btnGroupExtend.RenderTransform = converter;
                this.Topmost = false;
            }
            catch(Exception ex)
            {
                LogHelper.Instance.Error("编辑资源群组popup关闭失败。" + ex);
            }
        }

        /// <summary>
        /// Popup群组选择打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridGroupInnfoPop_Opened(object sender, EventArgs e)
        {
            try
            {
                TransformGroup converter = new TransformGroup();
                RotateTransform rotation = new RotateTransform(0);
                converter.Children.Add(rotation);

                this.btnGroupExtend.RenderTransform = converter;

                // The window stays topmost while the popup is open, and the Closed handler resets
                // it.
                this.Topmost = true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("编辑资源群组popup打开失败。" + ex);
            }
        }
    }
}
