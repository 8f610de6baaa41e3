/*
 * Drives the main window's startup and page switching. InitMainBrowser stores the embedded CEF
 * browser in a static field, records in IsOnline whether the internet is reachable, and hands off
 * to BeforeLogin. BeforeLogin uses the stored user record and the CommonParamter flags to choose
 * between the login view, an offline home page and the online home page. Menu clicks, the new-book
 * button and ClientNavigateTo all go through MenuNavigateTo, which either shows the login view or
 * calls MenuNavigate to change which content control is visible. SetUserInfo copies the first
 * stored user into shared settings, so pages that read them depend on it running first.
 * ShowMainBrowser and ShowResBrowser swap the reader area with the web browser and create, place
 * and close a separate inner reader window owned by this one.
 */
using IxlaNia;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Utils;
using SELMELIO.Enums;
using SELMELIO.HttpProxy;
using SELMELIO.Models;
using SELMELIO.OsInfo;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.ApplyCenter;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.DataAccess;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.PackPorts;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.TextbookUtils;
using SELMELIO.ZalreMex.View;
using SELMELIO.ZalreMex.View.PDFPageTurn;
using SELMELIO.ZalreMex.View.UserControls;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.ZalreMex.ViewModel.BRecite;
using SELMELIO.ZalreMex.ViewModel.Player;
using SELMELIO.ZaldeNix;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Xceed.Wpf.Toolkit;
using Xilium.CefGlue.WindowsForms;
using FPoint = System.Windows.Point;
using Window = System.Windows.Window;
using FSize = System.Windows.Size;
using SELMELIO.Cef;
using System.Diagnostics.Eventing.Reader;
using SELMELIO.Networks;
using SELMELIO.CaptureLib;
using SELMELIO.Data;
using System.Net.Http;
using SELMELIO.ZalreMex.Enums;

namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private View.ResMarkWindow mResMarkViewer = null;

        private System.Timers.Timer dispatcherTimer = null;

        private WebResPreviewWin mResPreviewWebBrowser = null;
        private bool mShowErrInfo = false;

        private BackgroundWorker mOpenTextBook = null; //打开教材线程
        private int mOpenFlg = 0;
        private int InitZoomLevel;
        private BackgroundWorker mSyncUserResWorker;
        private bool mStateFlag;
        private PDFAnnot mAnnotDragInstance;
        private AnnotContentModel mAnnotContentDragInstance;
        private string mCurNoteContent;
        private System.Timers.Timer PageTurnTimer;
        private bool PageTurnRight;
        private Storyboard storyResNotDownload;
        private View.TextBookThumbWin mBookThumbWin;
        private bool mIsFullScreen;
        private System.Threading.Thread mFullScreenThread;
        private BackgroundWorker mHotZoneSwitch;
        private BackgroundWorker mSysncBookWorker;
        private BackgroundWorker mImportResWorker;
        private ImportUserResesManager mPortBookOper;
        private View.ProgressBox mPrgBox;
        private List<UserResourceModel> mlstFinishedUpload;
        private YResourcesModel mYsResLeft1;
        private YResourcesModel mYsResLeft2;
        private YResourcesModel mYsResLeft3;
        private YResourcesModel mYsResLeft4;
        private YResourcesModel mYsResLeft5;
        private YResourcesModel mYsResLeft6;
        private YResourcesModel mYsResRight1;
        private YResourcesModel mYsResRight2;
        private YResourcesModel mYsResRight3;
        private YResourcesModel mYsResRight4;
        private YResourcesModel mYsResRight5;
        private YResourcesModel mYsResRight6;
        /// <summary>
        /// Public, and used by BeforeLogin for the CD login path, which returns before any user
        /// info or menu selection is set here.
        /// </summary>
        public Common.LoginHelper mLoginOper = new Common.LoginHelper();
        private Common.HttpHelper mHttpOper = new Common.HttpHelper();
        private SELMELIO.Utilities.JsonHelper mJsonOper = new SELMELIO.Utilities.JsonHelper();
        private MainWindowViewModel mMainVM;
        /// <summary>
        /// Local user store; GetFirstUser on it is the only source of the signed-in user in this
        /// window, read by both SetUserInfo and the identity-change check.
        /// </summary>
        private SELMELIO.Data.UserDataAccess mUserDataOper = new SELMELIO.Data.UserDataAccess();
        private UserResourceDataAccess mUserResourceDA = new UserResourceDataAccess();
        private ResourcesDataAccess mResDA = new ResourcesDataAccess();
        private SELMELIO.Data.TextBookCatalogDataAccess mTextBookCatalogDA = new SELMELIO.Data.TextBookCatalogDataAccess();
        private Common.OperateRecordHelper mRecordOper = new Common.OperateRecordHelper();
        /// <summary>
        /// Static, so the one browser reference assigned in InitMainBrowser is shared by every
        /// MainWindow instance rather than held per window.
        /// </summary>
        private static CefWebBrowser mMainBrowser;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        /// <summary>
        /// Assigned in MenuNavigateTo when a page needs login, pointing at LoginFinished so the
        /// requested page can be opened once login completes.
        /// </summary>
        public LoginFinish LoginFinishedCallback;
        private SELMELIO.Utilities.EventHandler<object> mObjectEventHandler;
        /// <summary>
        /// Set to true the first time the login view is shown from MenuNavigateTo, so the login
        /// view model's InitData runs only once while ResetData runs on every showing.
        /// </summary>
        internal bool mLoadConstant;
        private string mFirstText;
        private string mSecondText;
        private bool mSecondStateFlag;

        /// <summary>
        /// Win32 functions from User32 for bringing a window to the front, restoring it and finding
        /// monitor bounds, declared so they can be called from managed code.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindow(IntPtr handle);

        [DllImport("User32.dll", EntryPoint = "ShowWindow")]
        private static extern bool ShowWindow(IntPtr handle, int nCmdShow);

        [DllImport("User32.dll", EntryPoint = "FindWindowEx", SetLastError = true)]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("User32.dll", EntryPoint = "IsIconic")]
        private static extern bool IsIconic(IntPtr handle);

        [DllImport("user32", EntryPoint = "GetMonitorInfo")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

        [DllImport("user32", EntryPoint = "MonitorFromWindow")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        [DllImport("user32", EntryPoint = "BringWindowToTop")]
        public static extern int BringWindowToTop(IntPtr hWnd);

        /// <summary>
        /// Must run before BeforeLogin's online branch can reach SetUserAuthority, because it sets
        /// IsOnline and then calls BeforeLogin itself as its last step.
        /// </summary>
        private void InitMainBrowser()
        {
            // Keeps the title control's current photo image as the shared default user photo
            // before any user data is loaded.
            CommonParamter.Instance.UserDefaultPhoto = ucTeacherTitle.imgBtnUserPhoto.ImageSource;
            MainWindow.mMainBrowser = this.cefBrowser;

            // IsOnline is set from the network state here and then recomputed in BeforeLogin, so
            // the value read later comes from the second check.
            if (!CommonParamter.Instance.GetInternetState)
            {
                IsOnline = false;
            }
            else
            {
                IsOnline = true;
            }

            BeforeLogin();
        }

        //Register MainWindow.xaml form click event handling
        private void RegisterMainMenu()
        {
            // Both the personal menu and the centre menu use the same handler, which reads the
            // target page from the clicked item rather than from the sender's menu.
            this.ucMainMenu.MyMenuMouseLeftButtonDownEvent += UcMainMenu_MenuMouseLeftButtonDownEvent;
            this.ucMainMenu.CentreMenuMouseLeftButtonDownEvent += UcMainMenu_MenuMouseLeftButtonDownEvent;
            //跳转新建教材
            this.ucMyTextBooks.btnNewTextBook.Click += BtnNewTextBook_Click;
        }

        private void BtnNewTextBook_Click(object sender, RoutedEventArgs e)
        {
            // When offline the user only gets a restart message; no tracking event is sent and no
            // navigation happens.
            if (!IsOnline)
            {
                CustomMessageBox.Info("提示", "您已经改变当前网络状态，请重启补充材料！", "", null);
                return;
            }
            TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "1003_010001", Passive = "控制显示我的补充材料-我的补充材料", FromPos = "左侧菜单栏" });
            // Goes through ClientNavigateTo so the menu selection and the visible page change
            // together.
            ClientNavigateTo(MainMenuEnums.NewTextBook);  //跳转教材创建页面
        }

        /// <summary>
        /// 菜单点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcMainMenu_MenuMouseLeftButtonDownEvent(object sender, RoutedEventArgs e)
        {
            // Clicks on anything other than a ListBoxItem bound to a MenuItemModel are ignored
            // with no navigation.
            if (!(sender is ListBoxItem listItem)) return;
            if (!(listItem.DataContext is MenuItemModel menu)) return;
            MenuNavigateTo(menu.PageIndex);
        }

        /// <summary>
        /// Decides the first page after startup in a fixed order: CD login, local test mode, then
        /// the online or offline branch; each branch returns early once it has chosen a view.
        /// </summary>
        private async void BeforeLogin()
        {
            // The usage-time event is sent on every call, before any branch, so it fires even when
            // the login view is shown.
            SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity()
            {
                ActionId = "1000_000003",
                Passive = "",
                FromPos = "使用时长统计",
            });

            // The CD login path returns at once, so IsOnline is not refreshed and no user info,
            // menu selection or login view is set here.
            if (CommonParamter.Instance.IfByCd)
            {
                mLoginOper.LoginByCdInner();
                return;
            }

            // Local test mode skips the network and identity checks and loads the text book
            // control with whatever IsOnline InitMainBrowser set.
            if (CommonParamter.Instance.IsLocalTest)  //本地调试默认显示我的补充材料页面
            {
                SetUserInfo();
                //首页我的补充材料显示本地资源
                ucMainMenu.SetSelectedItemByIndex(MainMenuEnums.MyRecite);
                ucMyTextBooks.InitData(IsOnline);
                return;
            }
            //检查网络连接
            if (!CommonParamter.Instance.GetInternetState)
            {
                IsOnline = false;
            }
            else
            {
                IsOnline = true;
            }
            //加载主页面数据
            if (IsOnline)
            {
                // Clears any pending back navigation before the first online page is chosen.
                CommonParamter.Instance.IsBackNavigating = false;
                CommonParamter.Instance.BackControlName = "";

                //检查用户是否已经登录
                if (SetUserInfo())
                {
                    // SetUserInfo already found a user; the record is read again to check its
                    // verify flag, and a read failure falls back to the login view.
                    try
                    {
                        //身份切换验证
                        var ld = mUserDataOper.GetFirstUser();
                        // A stored user flagged with an identity change must sign in again on
                        // the login view, even though a user record exists.
                        if (ld != null && ld.IsVerify == ((int)LoginVerifyEnums.IDChange).ToString())
                        {
                            loginControl.Visibility = Visibility.Visible;
                            ((LoginViewModel)loginControl.DataContext).ResetData();
                            return;
                        }
                    }
                    catch (Exception exUser)
                    {
                        // On failure the login view is shown and the method returns, so no menu
                        // item is selected and the extra menu is not added.
                        SELMELIO.Logs.LogHelper.Instance.Error("Err:检查用户是否已经登录异常：" + exUser.Message);
                        loginControl.Visibility = Visibility.Visible;
                        return;
                    }
                    // In safe-test mode only the login view is switched to password recovery. The
                    // menu selection and SetUserAuthority are skipped.
                    if (CommonParamter.Instance.IsTestSafe)
                    {
                        var safeTestVm = (LoginViewModel)loginControl.DataContext;
                        safeTestVm.LoginVisibility = Visibility.Hidden;
                        safeTestVm.GetTestCodeVisibility = Visibility.Visible;
                        return;
                    }
                    else
                    {
                        //已经登录，跳转至首页
                        ucMainMenu.SetSelectedItemByIndex(MainMenuEnums.MyRecite);
                        // Adds the extra centre menu item only for a signed-in online user; the
                        // offline and local test paths never call this.
                        SetUserAuthority();
                    }
                }
                else
                {
                    //未登录，显示登录界面
                    loginControl.Visibility = Visibility.Visible;                    
                    // Returns without selecting any menu, so the home page stays empty until
                    // login.
                    return;
                }
            }
            else
            {
                //离线状态自动登录，跳转至首页
                if (SetUserInfo())
                {
                    // Menus are disabled before MyRecite is selected, so the offline user can
                    // reach only the pages left enabled.
                    SetOfflineMainMenueEnable();
                    //首页我的补充材料显示本地资源
                    ucMainMenu.SetSelectedItemByIndex(MainMenuEnums.MyRecite);
                    ucMyTextBooks.InitData(IsOnline);
                }
                else
                {
                    //未登录，显示登录界面
                    loginControl.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Adds the WindowAndDoor item to the centre menu once; a second call finds it and returns,
        /// so repeated logins never add duplicates.
        /// </summary>
        private void SetUserAuthority()
        {
            var mModel = ucMainMenu.DataContext as MainMenuViewModel;
            if(mModel != null)
            {
                if (mModel.CentreMenuLst.FirstOrDefault(c => c.PageIndex == MainMenuEnums.WindowAndDoor) != null) return;
                // Insert at index 4 needs at least four existing items, otherwise it throws; with
                // six items the new one becomes the fifth and the old fifth and sixth move down.
                mModel.CentreMenuLst.Insert(4, new MenuItemModel("窗口与门", @"pack://application:,,,/Images/window.png", MainMenuEnums.WindowAndDoor, 20));
            }
        }

        /// <summary>
        /// Each of the five pages is disabled only if its item exists in the personal menu; missing
        /// items are skipped without error.
        /// </summary>
        private void SetOfflineMainMenueEnable()
        {
            //离线状态禁用以下五个菜单
            MenuItemModel mOfflineEnnableItem;
            mOfflineEnnableItem = ucMainMenu.MyMenuLst.FirstOrDefault(c => c.PageIndex == MainMenuEnums.MyTextBook);
            if (mOfflineEnnableItem != null)
            {
                mOfflineEnnableItem.IsMenuEnnabled = false;
            }
            mOfflineEnnableItem = ucMainMenu.MyMenuLst.FirstOrDefault(c => c.PageIndex == MainMenuEnums.MyResources);
            if (mOfflineEnnableItem != null)
            {
                mOfflineEnnableItem.IsMenuEnnabled = false;
            }
            mOfflineEnnableItem = ucMainMenu.MyMenuLst.FirstOrDefault(c => c.PageIndex == MainMenuEnums.SchoolRegion);
            if (mOfflineEnnableItem != null)
            {
                mOfflineEnnableItem.IsMenuEnnabled = false;
            }
            mOfflineEnnableItem = ucMainMenu.MyMenuLst.FirstOrDefault(c => c.PageIndex == MainMenuEnums.BeautifulRecite);
            if (mOfflineEnnableItem != null)
            {
                mOfflineEnnableItem.IsMenuEnnabled = false;
            }
            mOfflineEnnableItem = ucMainMenu.MyMenuLst.FirstOrDefault(c => c.PageIndex == MainMenuEnums.Subscribe);
            if (mOfflineEnnableItem != null)
            {
                mOfflineEnnableItem.IsMenuEnnabled = false;
            }
            //禁用右下角列表菜单
            ucMainMenu.lsbCentreMenu.IsEnabled = false;
        }

        /// <summary>
        /// Returns true only when a stored user exists and its values have been copied into shared
        /// settings; with no user, or if an assignment before that throws, it logs and returns
        /// false.
        /// </summary>
        private bool SetUserInfo()
        {
            bool bRlt = false;
            try
            {
                var user = mUserDataOper.GetFirstUser();
                if (user != null)
                {
                    // The tracker is tagged with the user and organization before any later
                    // tracking events are sent.
                    TrackerManager.Tracker.ProductInfoProvider.ActiveUser = user.UserId;//激活用户
                    TrackerManager.Tracker.ProductInfoProvider.Organization = user.OrgId;//所属机构
                    CommonParamter.Instance.LoginUserId = user.UserId;
                    CommonParamter.Instance.LoginUserName = user.RegName;
                    CommonParamter.Instance.CurrentUserId = user.UserId;
                    CommonParamter.Instance.UserShowName = user.Name;
                    // Only the user type string "2" marks a teacher; any other value, including
                    // null, gives false.
                    CommonParamter.Instance.IsTeacher = user.UserType == "2" ? true : false;

                    var strpath = String.Empty;
                    // Turns a slash path into a comma list and drops one leading comma:
                    // "/12/345/6" gives ",12,345,6" and then "12,345,6"; a trailing slash stays as
                    // a trailing comma, and an empty path gives an empty string.
                    if (!string.IsNullOrEmpty(user.OrgIDs))
                    {
                        strpath = user.OrgIDs.Replace("/", ",");
                        if (strpath.StartsWith(","))
                        {
                            strpath = strpath.Substring(1);
                        }
                    }

                    CommonParamter.Instance.OrgID = user.OrgId;
                    CommonParamter.Instance.OrgsPath = strpath; 

                    // Keys are added only when absent, which avoids the exception Add throws on a
                    // duplicate key, but it also means a later call with another user leaves the
                    // first user's id and name in place.
                    if (!Application.Current.Properties.Contains(ApplicationConsts.LOGIN_USER_ID))
                    {
                        Application.Current.Properties.Add(ApplicationConsts.LOGIN_USER_ID, user.UserId);
                    }
                   
                    if (!Application.Current.Properties.Contains(ApplicationConsts.LOGIN_USER_NAME))
                    {
                        Application.Current.Properties.Add(ApplicationConsts.LOGIN_USER_NAME, user.RegName);
                    }

                    bRlt = true;
                    // Runs after the result is set, so if reading play history throws, the catch
                    // logs it and the method still returns true.
                    PlayHistoryViewModel.Instance.ReadHistory();
                }
                else
                {
                    bRlt = false;
                }
            }
            catch (Exception e)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("Err:" + e.Message);
            }
            return bRlt;
        }

        /// <summary>
        /// Showing hides the reader area and loads the URL in the WinForms-hosted browser; hiding
        /// restores the reader area without navigating.
        /// </summary>
        public void ShowMainBrowser(bool isShow, string strUrl = "")
        {
            if (isShow)
            {
                // The notification is sent before the network check, so it goes out even when the
                // browser ends up not shown.
                MessageBus.Default.Send(new NotificationMessage<BaseModel>(null, "NOTIFICATION_PLACEHOLDER"), "TOKEN_PLACEHOLDER");
                // Offline, the message is shown and both visibilities are left as they were.
                if (!CommonParamter.Instance.GetInternetState)
                {
                    CustomMessageBox.Info("提示", "您已经改变当前网络状态，请重启补充材料！", "", null);
                    return;
                }
                HideResNotDownloadPop();
                this.mMainVM.ReaderVisible = Visibility.Collapsed;
                this.wfhMainBrowser.Visibility = Visibility.Visible;
                this.cefBrowser.NavigateTo(strUrl);
            }
            else
            {
                this.mMainVM.ReaderVisible = Visibility.Visible;
                this.wfhMainBrowser.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Showing creates the inner reader window on first use, places it, then shows it; hiding
        /// only posts the close to the dispatcher.
        /// </summary>
        public void ShowResBrowser(bool isShow, string strUrl = "")
        {
            if (isShow)
            {
                if (mInnerReaderWindow == null)
                {
                    InitInnerReaderWindow();
                }
                AutoSetInnerReaderWindowPos();
                ShowInnerReaderWindow();
            }
            else
            {
                // Posted with BeginInvoke, so the window closes after the dispatcher finishes its
                // current work rather than inside this call.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CloseInnerReaderWindow();
                }));
            }
        }
        /// <summary>
        /// Automatically set resource window position
        /// </summary>
        private void AutoSetInnerReaderWindowPos()
        {
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            if (mInnerReaderWindow != null)
            {
                double myle = this.Left;
                double tope = (this.Top + 2);
                // When maximized the window's own Left and Top do not give the visible origin, so
                // the screen bounds of the monitor holding the window are used instead, with fixed
                // offsets.
                if (this.WindowState == WindowState.Maximized)
                {
                    var screen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(this).Handle); ;
                    myle = screen.Bounds.Left - 8;
                    tope = screen.Bounds.Top - 6;
                }
                // At 930 pixels or less there is no room for the 80-pixel right margin, so the
                // reader sits 5 pixels from the left edge instead.
                if (this.ActualWidth <= 930)
                {
                    mInnerReaderWindow.Left = myle+5;
                }
                else
                {
                    mInnerReaderWindow.Left = myle + this.ActualWidth - 850 - 80;
                }
                mInnerReaderWindow.Top = tope + 45;
                // Narrower main windows get a reader 10 pixels narrower than themselves: at width
                // 800 the reader is 790 wide at Left + 5; at 900 it stays 850 wide at Left + 5.
                if (this.ActualWidth <= 850)
                {
                    mInnerReaderWindow.Width = this.ActualWidth - 10;
                }
                else
                {
                    mInnerReaderWindow.Width = 850;
                }
                // The reader is 150 pixels shorter than the main window, so at height 800 it is
                // 650 high.
                mInnerReaderWindow.Height = this.ActualHeight - 150;
            }
        }

        //InnerReaderWindow Methods
        public void ShowInnerReaderWindow()
        {
            if (mInnerReaderWindow != null)
            {
                mInnerReaderWindow.TextBookID = this.TextbookID;
                mInnerReaderWindow.ResetMenuEnabel();
                mInnerReaderWindow.Show();
                mInnerReaderWindow.Activate();
            }
        }

        /// <summary>
        /// The reference is cleared after Close because a closed WPF window cannot be shown again;
        /// the next ShowResBrowser then creates a new one.
        /// </summary>
        public void CloseInnerReaderWindow()
        {
            if (mInnerReaderWindow != null)
            {
                mInnerReaderWindow.Close();
                mInnerReaderWindow = null;
            }
        }

        /// <summary>
        /// Does nothing if a window already exists, so calling it twice keeps the first window and
        /// its settings.
        /// </summary>
        public void InitInnerReaderWindow()
        {
            if (mInnerReaderWindow != null)
            {
                return;
            }
            mInnerReaderWindow = new View.InnerReaderControl.InnerReaderWindow();
           
            mInnerReaderWindow.OnOpenSubscibeBook = new View.InnerReaderControl.OpenSubscibeBookHandler(OpenMySubscribe);
            // With this window as owner, the reader stays above it and is minimized and closed
            // with it.
            mInnerReaderWindow.Owner = this;
            mInnerReaderWindow.TextBookID = this.TextbookID;
        }

        /// <summary>
        /// Selects the menu item first and then navigates, so the menu highlight matches the page
        /// even when navigation ends on the login view.
        /// </summary>
        internal void ClientNavigateTo(MainMenuEnums menuIndex)
        {
            ucMainMenu.SetSelectedItemByIndex(menuIndex);
            MenuNavigateTo(menuIndex);
        }

        /// <summary>
        /// 显示相应页面
        /// </summary>
        /// <param name="menuIndex"></param>
        private void MenuNavigate(MainMenuEnums menuIndex)
        {
            switch (menuIndex)
            {
                // MyRecite shows and reloads the resources control, not the text book control, on
                // each selection.
                case MainMenuEnums.MyRecite:                 //我的补充材料            
                    this.wfhMainBrowser.Visibility = Visibility.Collapsed;
                    this.ucMyTextBooks.Visibility = Visibility.Collapsed;
                    this.ucMyResources.Visibility = Visibility.Visible;
                    this.ucSchollRegion.Visibility = Visibility.Collapsed;
                    this.ucBeautifulRecite.Visibility = Visibility.Collapsed;
                    this.ucMyResources.InitData(IsOnline);
                    SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity()
                    {
                        ActionId = "1002_010001",
                        Passive = "控制显示我的资源-我的资源",
                        FromPos = "左侧菜单栏",
                    });
                    break;
                case MainMenuEnums.MyTextBook:               //我的补充材料
                    this.wfhMainBrowser.Visibility = Visibility.Collapsed;
                    this.ucMyResources.Visibility = Visibility.Collapsed;
                    this.ucMyTextBooks.Visibility = Visibility.Visible;
                    this.ucSchollRegion.Visibility = Visibility.Collapsed;
                    this.ucBeautifulRecite.Visibility = Visibility.Collapsed;
                    SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity()
                    {
                        ActionId = "1003_010001",
                        Passive = "控制显示我的资源-我的资源",
                        FromPos = "左侧菜单栏",
                    });
                    break;
                case MainMenuEnums.WindowAndDoor:
                    this.ucSchollRegion.Visibility = Visibility.Visible;
                    this.ucBeautifulRecite.Visibility = Visibility.Collapsed;
                    this.wfhMainBrowser.Visibility = Visibility.Collapsed;
                    this.ucMyResources.Visibility = Visibility.Collapsed;
                    this.ucMyTextBooks.Visibility = Visibility.Collapsed;

                    //窗口与门显示本地资源
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ucSchollRegion.InitData(IsOnline);

                    }));
                    break;
                case MainMenuEnums.BeautifulRecite:
                    this.ucSchollRegion.Visibility = Visibility.Collapsed;
                    this.ucBeautifulRecite.Visibility = Visibility.Visible;
                    this.wfhMainBrowser.Visibility = Visibility.Collapsed;
                    this.ucMyResources.Visibility = Visibility.Collapsed;
                    this.ucMyTextBooks.Visibility = Visibility.Collapsed;
                    // The shared view model is assigned again on each visit, so the control always
                    // binds to the one instance.
                    ucBeautifulRecite.DataContext = BeautifulReciteViewModel.Instance;
                    break;
                default:
                    WebNavigate(menuIndex);
                    break;
            }
        }

        /// <summary>
        /// 菜单切换
        /// </summary>
        /// <param name="menuIndex"></param>
        internal void MenuNavigateTo(MainMenuEnums menuIndex)
        {
            
            if (
                !CommonParamter.Instance.IsLogin
                && menuIndex != MainMenuEnums.MyRecite
                && menuIndex != MainMenuEnums.MyTextBook
                && menuIndex != MainMenuEnums.NewTextBook
                && menuIndex != MainMenuEnums.Subscribe
                && menuIndex != MainMenuEnums.WindowAndDoor
                && menuIndex != MainMenuEnums.BeautifulRecite
                && menuIndex != MainMenuEnums.Lock
                )
            {
                loginControl.mainmenuenus = menuIndex;
                // The browser host is hidden so the login view is not covered by the WinForms
                // browser.
                wfhMainBrowser.Visibility = Visibility.Hidden; 
                LoginViewModel vNew = (LoginViewModel)loginControl.DataContext;
                vNew.ResetData();//每次显示重置数据
                if(!mLoadConstant)
                {
                    vNew.InitData();
                    mLoadConstant = true;
                }
                loginControl.Visibility = Visibility.Visible;
                // The callback lets the login flow open the page the user asked for once login
                // succeeds.
                LoginFinishedCallback = new LoginFinish(LoginFinished);
            }
            else
            {
                MenuNavigate(menuIndex);
            }
        }

        /// <summary>
        /// 登录完成后响应
        /// </summary>
        public void LoginFinished(MainMenuEnums menuIndex)
        {
            // Calls MenuNavigate directly, skipping the login check in MenuNavigateTo, since login
            // has just completed.
            MenuNavigate(menuIndex);
        }
    }
}
