/*
 * Lets the user edit one of their own resources in a window, covering its textbook chapter,
 * keywords and share range, and saves the changes on a background thread. On load the window
 * builds an EditUserResViewModel around the given UserResourceModel, sets the share flags from the
 * model's RangeType and the group list, and only then attaches the group-related handlers. The
 * check-box handlers keep the view model's four share flags consistent, with not shared as the
 * fallback when nothing else is chosen. Confirm starts mSaveWorker, whose DoWork hands its args to
 * the view model and then waits on mReset, which the view model can close and open through
 * SetReset. The completion handler reports the outcome and closes the window only after a save
 * that neither failed nor was cancelled.
 */
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Networks;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.View.UserControls;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Windows;
using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// EditUserRes.xaml 的交互逻辑
    /// </summary>
    public partial class EditUserRes : Window
    {
        public delegate void EidtResource(string result);       // 修改我的资源事件 
        public event EidtResource EditResult;

        /// <summary>
        /// Non-null while a chapter picker is open; its Closed handler clears it, and
        /// Window_LocationChanged uses it to keep the picker under the chapter label.
        /// </summary>
        TextBookSelectChapter mSelectChapterWin;        //选择章节窗口
        UserResourceModel mUserRes;                     //用作编辑的用户资源
        EditUserResViewModel mEditUserResVM;
        /// <summary>
        /// Effective online state, worked out in InitGUI from IsOnline and the global internet
        /// state; it decides whether the sharing controls are enabled and is passed to SaveResInfo.
        /// </summary>
        bool mInternetState;                            //logic has internet 
        bool bInitShare;
        /// <summary>
        /// When false, save results and errors are only logged or silently passed over, with no
        /// message box; the window still closes after a successful save.
        /// </summary>
        bool isShowMessageWindow = true;
        /// <summary>
        /// Read once in InitGUI during Window_Loaded, so it must be set before the window loads;
        /// false makes the window offline without asking the global state.
        /// </summary>
        private bool mIsOnline = true;                  //是否在线
        public bool IsShowMessageWindow
		{
			get { return isShowMessageWindow; }
			set { isShowMessageWindow = value; }
		}
        public bool IsOnline
        {
            get { return mIsOnline; }
            set { mIsOnline = value; }
        }
        BackgroundWorker mSaveWorker;
        /// <summary>
        /// Starts signaled, so the WaitOne at the end of MSaveWorker_DoWork returns at once unless
        /// SetReset(true) has reset it.
        /// </summary>
        private ManualResetEvent mReset = new ManualResetEvent(true);

        /// <summary>
        /// 编辑我的资源
        /// </summary>
        /// <param name="userRes">编辑该资源</param>
        public EditUserRes(UserResourceModel userRes)
        {
            // Only stores the resource; all setup, including the null check, waits for
            // Window_Loaded.
            InitializeComponent();
            this.mUserRes = userRes;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                mEditUserResVM = new EditUserResViewModel();
                this.DataContext = mEditUserResVM;
                mEditUserResVM.UserResModel = this.mUserRes;
                // Gives the view model a way to hold or release the save worker through mReset.
                mEditUserResVM.NotifyResetCallBack = new NotifyReset(SetReset);
                // A null resource is reported and the window closed before Init and InitGUI, which
                // read the model's fields.
                if (mUserRes == null)
                {
                    CustomMessageBox.Info(ResourceHelper.GetString("EditUserRes.cs_110_1"), ResourceHelper.GetString("selmelio_remind"), "", this);
                    this.Close();
                    return;
                }
                mEditUserResVM.Init();
                
                InitGUI();

                mSaveWorker = new BackgroundWorker();
                // Cancellation is enabled so btnCancel_Click can call CancelAsync; the completion
                // handler then skips the success message.
                mSaveWorker.WorkerSupportsCancellation = true;
                mSaveWorker.DoWork += MSaveWorker_DoWork;
                mSaveWorker.RunWorkerCompleted += MSaveWorker_RunWorkerCompleted;
                // These handlers are attached only once the dispatcher reaches Loaded priority,
                // after InitGUI has written the share flags, so check-box changes caused by that
                // initial state do not run them; chGroup_Checked, for one, would tick every group.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(delegate () { chGroup.Checked += chGroup_Checked;
                chGroup.Unchecked += chGroup_Unchecked;
                ucGroupInfo.SingleCheckBoxChecked += UcGroupInfo_SingleCheckBoxChecked;
                ucGroupInfo.SingleUnCheckBoxChecked += UcGroupInfo_SingleUnCheckBoxChecked;
            }));
            }
            catch (Exception ex)
            {
                // Any failure during setup is logged and the window closed, since the edit cannot
                // go on.
                LogHelper.Instance.Error(ex.ToString());
                CustomMessageBox.Info(ResourceHelper.GetString("EditUserRes.cs_134_1"), ResourceHelper.GetString("selmelio_remind"), "", this);
                this.Close();
            }
        }

        private void InitGUI()
        {
            // Online only if the caller allows it and the global state reports a connection; the
            // global state is not read at all when IsOnline is false.
            mInternetState = IsOnline;
            if (mInternetState)
            {
                mInternetState = CommonParamter.Instance.GetInternetState;
            }

            if (!mInternetState)
            {
                // Offline, the sharing choices and the group expander are disabled, the group list
                // is never loaded, and the share flags are not set here.
                this.chAll.IsEnabled = false;
                this.chSameSchool.IsEnabled = false;
                this.chGroup.IsEnabled = false;
                this.btnGroupExtend.IsEnabled = false;
            }
            else
            {
                ucGroupInfo.InitGroupList(CommonParamter.Instance.LoginUserId, mEditUserResVM.UserResModel.GroupIds);
                // RangeType "0" sets not shared and "2" sets share with all, and both untick every
                // group. Any other value takes the last branch, where "1" adds same-school sharing
                // and a previously ticked group adds group sharing; for example, RangeType "1"
                // with a saved group sets both flags.
                if (mEditUserResVM.UserResModel.RangeType == "0")
                {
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
                    mEditUserResVM.NotShareRes = false;
                    if (mEditUserResVM.UserResModel.RangeType == "1")
                    {
                        mEditUserResVM.ShareSameSchoolRes = true;
                    }
                    if (this.ucGroupInfo.GetGroupSelected())
                    {
                        mEditUserResVM.ShareGroupRes = true;
                    }
                }
            }




            ///有源文件的情况下不让修改分享值
            if (!string.IsNullOrWhiteSpace(mEditUserResVM.UserResModel.EcryType))
            {
                // This runs whether online or not, so a non-empty EcryType locks the share
                // settings in both cases.
                this.gridShare.IsEnabled = false;
            }
        }
        
        private void btnSelectBook_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A second click while a picker is open closes it instead of opening another.
                if (mSelectChapterWin != null)
                {
                    mSelectChapterWin.Close();
                    mSelectChapterWin = null;
                    return;
                }
                // The view model's keyword-change check is passed as the picker's third
                // constructor argument.
                bool isOnline = mEditUserResVM.CheckKeywordIsChanged();
                mSelectChapterWin = new SELMELIO.ZalreMex.View.TextBookSelectChapter(mEditUserResVM.UserResModel.Tbid, mEditUserResVM.UserResModel.OriTreeCode, isOnline, true);
                mSelectChapterWin.Closed += new EventHandler(mSelectChapterWin_Closed);
                mSelectChapterWin.SetBookChapterInfoCallBack = new SetBookChapterInfo(SelectChapterInfo);
                mSelectChapterWin.Owner = this;
                mSelectChapterWin.WindowStartupLocation = WindowStartupLocation.Manual;
                // Maps the window's Left/Top through the label's transform to place the picker at
                // the label, 20 units lower; Window_LocationChanged repeats this when the window
                // moves.
                Point relativePoint = this.lblBookChapterInfo.TransformToAncestor(this).Transform(new Point(this.Left, this.Top));
                mSelectChapterWin.Left = relativePoint.X;
                mSelectChapterWin.Top = relativePoint.Y + 20;
                // The chosen chapter comes back through SelectChapterInfo, set as the callback
                // above.
                mSelectChapterWin.ShowDialog();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                CustomMessageBox.Info(ResourceHelper.GetString("EditUserRes.cs_225_1"), ResourceHelper.GetString("selmelio_remind"), "", this);
            }
        }

        private void mSelectChapterWin_Closed(object sender, EventArgs e)
        {
            // Lets the next click open a fresh picker and stops Window_LocationChanged moving a
            // closed one.
            mSelectChapterWin = null;
        }

        private void btnClearKeyword_Click(object sender, RoutedEventArgs e)
        {
            Button curBtn = sender as Button;
            if (curBtn == null) return;
            // The button's Name tells the view model which keyword to remove; focus goes back to
            // the text box so typing can continue.
            mEditUserResVM.ClrarKeyword(curBtn.Name);
            this.txtKeyword.Focus();
        }

        private void txtKeyword_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the typed keyword just as losing focus does; an empty box leaves
            // Keyword unchanged.
            if (e.Key == Key.Enter)
            {
                if (string.IsNullOrEmpty(this.txtKeyword.Text))
                {
                    return;
                }
                mEditUserResVM.Keyword = this.txtKeyword.Text;
                mEditUserResVM.SetKeyword();
            }
        }

        private void txtKeyword_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same commit as on Enter; an empty box leaves the keyword unchanged rather than
            // clearing it.
            if (string.IsNullOrEmpty(this.txtKeyword.Text))
            {
                return;
            }
            mEditUserResVM.Keyword = this.txtKeyword.Text;
            mEditUserResVM.SetKeyword();
        }

        private void SelectChapterInfo(Tuple<string, string, string, string,string> tupleInfo)
        {
            try
            {
                //1.accessid 2....filename 3.treecode 4.treename 5.keywords
                string tbid = tupleInfo.Item1;
                string tbName = tupleInfo.Item2;
                string treeCode = tupleInfo.Item3;
                string treeName = tupleInfo.Item4;
                string keywords = tupleInfo.Item5;
                // Keywords may be empty, but a missing book id, name, chapter code or chapter name
                // rejects the whole choice and leaves the model unchanged.
                if (string.IsNullOrEmpty(tbid) || string.IsNullOrEmpty(tbName) || string.IsNullOrEmpty(treeCode) || string.IsNullOrEmpty(treeName))
                {
                    CustomMessageBox.Info(ResourceHelper.GetString("EditUserRes.cs_288_1"), ResourceHelper.GetString("selmelio_remind"), "", this);
                    return;
                }
                // The book name is trimmed like a file name, so "Algebra.pdf" becomes "Algebra".
                tbName = System.IO.Path.GetFileNameWithoutExtension(tbName);

                mEditUserResVM.UserResModel.Tbid = tbid;
                mEditUserResVM.UserResModel.TbName = tbName;
                mEditUserResVM.UserResModel.OriTreeCode = treeCode;
                mEditUserResVM.UserResModel.OriTreeName = treeName;
                mEditUserResVM.UserResModel.Keywords = keywords;
                // Besides storing the raw keywords on the model, the view model is asked to
                // rebuild its keyword data from them.
                mEditUserResVM.SetKeywordData(keywords);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        //修改
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ignores clicks while a save runs; RunWorkerAsync throws on a worker that is
                // still busy.
                if (mSaveWorker.IsBusy)
                {
                    return;
                }
                // Group sharing chosen on its own with no group ticked cannot be saved, so the
                // user is told and no save starts.
                if (this.mEditUserResVM.ShareGroupRes && !mEditUserResVM.ShareAllRes
                    && !mEditUserResVM.ShareSameSchoolRes && !mEditUserResVM.NotShareRes
                    && !ucGroupInfo.GetGroupSelected())
                {
                    CustomMessageBox.Info(ResourceHelper.GetString("EditUserRes.cs_324_1"), ResourceHelper.GetString("selmelio_remind"), "", this);
                    return;
                }
                // The waiting overlay stays up until MSaveWorker_RunWorkerCompleted hides it.
                this.gridWaiting.Visibility = Visibility.Visible;
                ucWaiting.txtInfo.Text = ResourceHelper.GetString("EditUserRes.cs_330_ModifyResWaiting");
                mSaveWorker.RunWorkerAsync();
                
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                if (IsShowMessageWindow)
                {
                    CustomMessageBox.Info(ResourceHelper.GetString("EditUserRes.cs_405_1"), ResourceHelper.GetString("selmelio_remind"), "", this);
                }
                this.Close();
            }
        }

        private void MSaveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The view model keeps these args, so any Result it sets on them is what the
            // completion handler reads.
            mEditUserResVM.DoWorkAgrs = e;
            // The ticked groups are copied into the model right before SaveResInfo, so the save
            // uses the current group selection.
            mEditUserResVM.UserResModel.GroupIds = ucGroupInfo.GetSelectedGroupIds();
            mEditUserResVM.SaveResInfo(mInternetState);
            // Holds the worker thread, and so delays completion, while the view model keeps mReset
            // reset through SetReset(true).
            mReset.WaitOne();
        }

        private void MSaveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The overlay is hidden first in every case, including errors and cancellation.
                this.gridWaiting.Visibility = Visibility.Hidden;
                // An exception thrown in DoWork arrives here as e.Error instead of being rethrown.
                if (e.Error != null)
                {
                    LogHelper.Instance.Error(e.Error.ToString());
                    if (IsShowMessageWindow)
                    {
                        CustomMessageBox.Info(ResourceHelper.GetString("EditUserRes.cs_405_1"), ResourceHelper.GetString("selmelio_remind"), "", this);
                    }
                }
                else if (e.Result != null && e.Result.ToString() == "4")
                {
                    if (IsShowMessageWindow)
                    {
                        CustomMessageBox.Info(ResourceHelper.GetString("EditUserRes.cs_405_1"), ResourceHelper.GetString("selmelio_remind"), "", this);
                    }   
                }
                else
                {
                    // A cancelled save shows nothing, since btnCancel_Click has already closed the
                    // window.
                    if (e.Cancelled || mSaveWorker.CancellationPending) return;
                    if (IsShowMessageWindow)
                    {
                        CustomMessageBox.Info(ResourceHelper.GetString("EditUserRes.cs_380_ModifySuccess"), ResourceHelper.GetString("selmelio_remind"), "", this);
                    }
                    
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                if (IsShowMessageWindow)
                {
                    CustomMessageBox.Info(ResourceHelper.GetString("EditUserRes.cs_394_ModifyResFailed"), ResourceHelper.GetString("selmelio_remind"), "", this);
                }
            }
        }

        /// <summary>
        /// true resets mReset so the save worker waits at WaitOne; false sets it and lets the
        /// worker finish.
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

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window closes first; a running save is then asked to stop, which only sets
                // CancellationPending for the worker to check.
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
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is only valid while the left button is down, which the check above
                // ensures.
                this.DragMove();
            }
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                if (mSelectChapterWin != null)
                {
                    Point relativePoint = this.lblBookChapterInfo.TransformToAncestor(this).Transform(new Point(this.Left, this.Top));
                    mSelectChapterWin.Left = relativePoint.X;
                    mSelectChapterWin.Top = relativePoint.Y + 20;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void chAll_Checked(object sender, RoutedEventArgs e)
        {
            // Sharing with all excludes every other choice, including any ticked groups.
            mEditUserResVM.ShareAllRes = true;
            mEditUserResVM.ShareGroupRes = false;
            ucGroupInfo.SetAllGroupList(false);
            mEditUserResVM.ShareSameSchoolRes = false;
            mEditUserResVM.NotShareRes = false;
        }

        private void chAll_Unchecked(object sender, RoutedEventArgs e)
        {
            mEditUserResVM.ShareAllRes = false;
            // Falls back to not shared only when no group flag, ticked group or same-school
            // sharing remains.
            if (!mEditUserResVM.ShareGroupRes &&
                !ucGroupInfo.GetGroupSelected() &&
                !mEditUserResVM.ShareSameSchoolRes)
            {
                mEditUserResVM.NotShareRes = true;
            }
        }

        private void chSameSchool_Checked(object sender, RoutedEventArgs e)
        {
            // Same-school sharing can combine with group sharing but not with sharing to all or
            // not shared.
            mEditUserResVM.ShareSameSchoolRes = true;
            mEditUserResVM.ShareAllRes = false;
            mEditUserResVM.NotShareRes = false;
        }

        private void chSameSchool_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!mEditUserResVM.ShareGroupRes &&
                !ucGroupInfo.GetGroupSelected() &&
                !mEditUserResVM.ShareAllRes)
            {
                mEditUserResVM.NotShareRes = true;
            }
        }

        private void chGroup_Checked(object sender, RoutedEventArgs e)
        {
            mEditUserResVM.ShareGroupRes = true;
            // Ticking the group box ticks every group in the list; unticking it clears them all.
            ucGroupInfo.SetAllGroupList(true);
            mEditUserResVM.ShareAllRes = false;
            mEditUserResVM.NotShareRes = false;
        }

        private void chGroup_Unchecked(object sender, RoutedEventArgs e)
        {
            mEditUserResVM.ShareGroupRes = false;
            ucGroupInfo.SetAllGroupList(false);
            if (!mEditUserResVM.ShareSameSchoolRes && !mEditUserResVM.ShareAllRes)
            {
                mEditUserResVM.NotShareRes = true;
            }
        }

        private void chNotShare_Checked(object sender, RoutedEventArgs e)
        {
            // Not shared clears every other choice, including ticked groups.
            mEditUserResVM.NotShareRes = true;
            //我的班级
            mEditUserResVM.ShareGroupRes = false;
            ucGroupInfo.SetAllGroupList(false);
            mEditUserResVM.ShareSameSchoolRes = false;
            mEditUserResVM.ShareAllRes = false;
        }

        private void chNotShare_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unticking not shared with nothing else chosen sets it again, so the flags never drop
            // to no choice here.
            if (!mEditUserResVM.ShareGroupRes &&
                !ucGroupInfo.GetGroupSelected()&&
                !mEditUserResVM.ShareSameSchoolRes &&
                !mEditUserResVM.ShareAllRes)
            {
                mEditUserResVM.NotShareRes = true;
            }
        }

        private void btnGroupExtend_Click(object sender, RoutedEventArgs e)
        {
            // Tag holds the arrow state: "↓" means expanded, and any other value or null counts as
            // collapsed. Collapsing hides the list and rotates the button 270 degrees.
            if (this.btnGroupExtend.Tag != null && this.btnGroupExtend.Tag.ToString() == "↓")
            {
                this.gridGroupInnfo.Visibility = Visibility.Collapsed;
                this.btnGroupExtend.Tag = "→";
                System.Windows.Media.TransformGroup transformGroup = new System.Windows.Media.TransformGroup();
                System.Windows.Media.RotateTransform rt = new System.Windows.Media.RotateTransform(270);
                transformGroup.Children.Add(rt);
                this.btnGroupExtend.RenderTransform = transformGroup;
            }
            else
            {if (!ucGroupInfo.GetGroups())
                {
                    // GetGroups must return true before the list is shown; on false the expander
                    // stays collapsed.
                    return;
                }                this.gridGroupInnfo.Visibility = Visibility.Visible;
                this.btnGroupExtend.Tag = "↓";
                System.Windows.Media.TransformGroup transformGroup = new System.Windows.Media.TransformGroup();
                System.Windows.Media.RotateTransform rt = new System.Windows.Media.RotateTransform(0);
                transformGroup.Children.Add(rt);
                this.btnGroupExtend.RenderTransform = transformGroup;
            }
        }

        private void UcGroupInfo_SingleCheckBoxChecked(object sender, RoutedEventArgs e)
        {
            
            try
            {
                // chGroup_Checked is detached while the flag is set, so if that ticks chGroup it
                // does not call SetAllGroupList(true) and tick every group; the finally block
                // attaches it again even after an exception.
                chGroup.Checked -= chGroup_Checked;
                mEditUserResVM.ShareGroupRes = true;
                mEditUserResVM.ShareAllRes = false;
                mEditUserResVM.NotShareRes = false;
            }
            finally
            {
                chGroup.Checked += chGroup_Checked;
            }          
        }

        private void UcGroupInfo_SingleUnCheckBoxChecked(object sender, RoutedEventArgs e)
        {
            // Group sharing is dropped only when the last ticked group is cleared; not shared is
            // then restored if no other choice is left.
            if (!ucGroupInfo.GetGroupSelected())
            {
                mEditUserResVM.ShareGroupRes = false;
                if (!mEditUserResVM.ShareAllRes &&
                    !mEditUserResVM.ShareSameSchoolRes)
                {
                    mEditUserResVM.NotShareRes = true;
                }
            }
        }

        private void comBoxType_DropDownOpened(object sender, EventArgs e)
        {
            // The window stays topmost while the type drop-down is open and returns to normal when
            // it closes.
            this.Topmost = true;
        }

        private void comBoxType_DropDownClosed(object sender, EventArgs e)
        {
            this.Topmost = false;
        }
    }
}
