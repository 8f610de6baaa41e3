/*
 * Runs the client's main shell window. It ties together the title bar, the login control, the book
 * and journal lists, the shared BaseBookReader singleton and a CEF browser, and it changes the
 * visible page by setting mMainVM.SelectMode. Startup happens in MainWindow_Loaded: it reads the
 * config, imports a course package if the configured package file is present, and otherwise tries
 * a saved login. Login success and logout then change shared CommonParamter state, the title-bar
 * buttons and the SDK session. mLoginBackSelectModel holds the page to return to after login, and
 * isGoToBindPhone blocks most navigation while the phone-binding step is showing. Minimizing and
 * closing go through the tray icon and an ExitTip prompt, an idle timer shows a LockWindow, and
 * WM_COPYDATA text from other processes is split into a function name and arguments and
 * dispatched.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using SELMELIO.Cef.Utils;
using SELMELIO.Controls;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.SelvaRa.View;
using SELMELIO.LantevanUtility;
using SELMELIO.ZalreMex.Common;
using LoginHelper = SELMELIO.LantevanLr.Common.LoginHelper;
using BaseConstants = SELMELIO.Windows.BaseConstants;
using miviTo.BooksSlider;
using miviTo.Properties;
using miviTo.UserControls;
using miviTo.View;
using miviTo.ViewModel;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.WinAPI;
using SELMELIO.Windows;
using lantevan.sdk.books.View.UserControls;
using lantevan.sdk.context;
using lantevan.sdk.core.View.TextBookReader;
using lantevan.sdk.reader.Common.Package;
using lantevan.sdk.reader.View;
using lantevan.sdk.reader.View.Textbook;
using lantevan.sdk.sdkContext;
using lantevan.sdk.utility;
using lantevan.sdk.utility.Package;

namespace miviTo
{
	/// <summary>
	/// MainWindow.xaml 的交互逻辑
	/// </summary>
	public partial class MainWindow : Window
    {

        /// <summary>
        /// Non-null while a course-package import window is open. ParsePackageData refuses a second
        /// import while it is set, and CleanImportWin clears it.
        /// </summary>
        private ImportWin mImportWin;
        /// <summary>
        /// Set from the saved local login or from the login model. UserinfoBack uses it to decide
        /// whether a changed password is written back to the saved credentials.
        /// </summary>
        private bool isUserAutoLogin = false;//用户是否自动登录
        /// <summary>
        /// Reads, saves and deletes the credentials stored on this machine. BeforeLogin,
        /// HandleLoginSuccess, UserinfoBack and ExitLogin all use this one instance.
        /// </summary>
        private LoginHelper loginHelper = new LoginHelper();
        /// <summary>
        /// The page to show after a login succeeds or the profile page is left. Every navigation
        /// that may have to pass through the login page sets it first.
        /// </summary>
        private SelectModelEnum mLoginBackSelectModel = SelectModelEnum.SelectMyBooks;
        protected static string PRODUCT_ID { get; private set; } = "161";
        /// <summary>
        /// These static switches are filled by LoadConfig from the config keys. AutoLockClient
        /// drives ProcessLock, and MinisizeToPallet chooses between minimizing to the tray and
        /// minimizing to the taskbar.
        /// </summary>
        public static bool AutoLockClient { get; set; } = false;
        public static bool IsRemindSyncRes { get; set; } = true;
        public static bool AutoStartUp { get; set; } = true;
        public static bool MinisizeToPallet { get; set; } = false;
        public static bool AutoUpdateClient { get; set; } = true;
        string ClientId = "";
        /// <summary>
        /// Win32 message id for system-menu commands. WndProc checks it to swallow the keyboard
        /// menu command.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x0112;
        protected JsonHelper mJsHelper = new JsonHelper();
        /// <summary>
        /// js前后端消息通信分割符
        /// </summary>
        const string mSepFunc = "??<*>()??";
        /// <summary>
        /// Splits the argument part of a message in SwitchMessages. For example,
        /// "TokenException??&lt;*&gt;()??501096" gives the function "TokenException" with args
        /// ["501096"].
        /// </summary>
        const string mSepParam = "&&<*>&&";
        System.Timers.Timer dispatcherTimer;
        /// <summary>
        /// Static lock that serializes WhenTokenInvalid, so simultaneous invalid-token events build
        /// at most one expiry prompt.
        /// </summary>
        private static object tipLocker = new object();
        /// <summary>
        /// Created hidden in InitNotifyIcon during Loaded. It is made visible when the window
        /// minimizes to the tray and hidden again on restore.
        /// </summary>
        public System.Windows.Forms.NotifyIcon notifyIcon;
        private bool isDockTopBar = true; //是否隐藏上方导航条
        /// <summary>
        /// Starts true, so WhenTokenInvalid ignores events before any login. LoginSuccessCallback
        /// clears it, and the handler sets it again once it fires.
        /// </summary>
        private bool isTokenInvalid = true;
        private MainWindowViewModel mMainVM;
        private ImageSource defaultUserPhoto;
        private bool isOpenBookLimit;
        protected bool mIsInited;
        /// <summary>
        /// Set by ExitLogin and by a confirmed close, and cleared on login. While it is true,
        /// WhenTokenInvalid and TokenException do nothing.
        /// </summary>
        private bool isUserLogOut;
        /// <summary>
        /// Ensures the expiry message and ExitLogin run once per login session.
        /// LoginSuccessCallback resets it.
        /// </summary>
        private bool isSendTip;
        /// <summary>
        /// Idle-lock timer. It calls LockWindowFun on each tick and is created, restarted or
        /// dropped by ProcessLock.
        /// </summary>
        private DispatcherTimer mLockDispatcherTimer;
        /// <summary>
        /// Message filter added to the WinForms application loop. Its WhenUserActivedHandler calls
        /// UnLockWindow.
        /// </summary>
        private GlobalHandler globalClick;
        /// <summary>
        /// Non-null while the lock dialog is open. UnLockWindow uses it to tell whether there is
        /// anything to close.
        /// </summary>
        private LockWindow lockWindow;
        /// <summary>
        /// The page that was showing when the lock dialog opened, restored by UnLockWindow.
        /// </summary>
        private SelectModelEnum lastShowEnum;
        private string hostServer = string.Empty;
        public MainWindow()
        {
            InitializeComponent();

            // Registering this window as the application's main window early means later code that
            // uses Application.Current.MainWindow (dialog owners, the cast in UserSetting) reaches
            // this instance.
            Application.Current.MainWindow = this;

            //为了简化xaml代码
            mMainVM = new MainWindowViewModel();
            // Page switching is data-bound. Setting SelectMode or other properties on this view
            // model changes what the XAML shows.
            DataContext = mMainVM;

            //定义事件
            Loaded += MainWindow_Loaded;
            StateChanged += MainWindow_StateChanged;
            SizeChanged += MainWindow_SizeChanged;
            Closing += MainWindow_Closing;
            // When the browser host becomes visible, the statistics page is loaded into it (see
            // MyDataStatisticsInfo).
            wfhMainBrowser.IsVisibleChanged += WfhMainBrowser_IsVisibleChanged;

            //前台主页面上方按钮区域事件
            ucTeacherTitle.btnUserName.Click += BtnUserName_Click;
            ucTeacherTitle.OnClickBookCenter += GotoBookCenter;
            ucTeacherTitle.OnClickClosed += CloseApp;
            ucTeacherTitle.OnClickMaximized += MainWindowMaximized;
            ucTeacherTitle.OnClickMinimized += MainWindowMinimized;
            ucTeacherTitle.OnClickMyBook += GotoMyBook;
            ucTeacherTitle.OnClickSetting += UserSetting;

            // The dock button toggles whether the title bar stays shown. Clicking the logo opens
            // the same user popup as the user-name button.
            ucTeacherTitle.btnDock.Click += BtnDock_Click;
            ucTeacherTitle.elpsLogo.MouseLeftButtonUp += BtnUserName_Click;
            //书架单击我的书本按钮事件
            ucTeacherTitle.radioMyBook.Click += Radio_Click;
            //书架单击教材中心按钮事件
            ucTeacherTitle.radioBookCenter.Click += Radio_Click;

            // The reader the shell hands its books to (as TALMETIA makes it).
            if (BaseBookReader.Instance == null || !(BaseBookReader.Instance is TextBookReader))
            {
                // The reader's title-bar events are hooked just below, so the singleton must
                // already be a TextBookReader. Any other reader type found here is replaced.
                BaseBookReader.Instance = new TextBookReader();
            }
            //书籍阅读窗口注册单击用户按钮事件
            lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance.TopTitleUserControl.btnUserName.Click += BtnUserName_Click2;
            //界面最小化或关闭时处理
            lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance.TopTitleUserControl.OnClickClosed += CloseApp;
            lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance.TopTitleUserControl.OnClickMaximized += MainWindowMaximized; ;
            // Minimizing from the reader goes through the shell's logic, which hides the reader
            // itself when tray mode is on.
            lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance
                .OnMinimizeClick += delegate (object s, EventArgs e)
                {
                    MainWindowMinimized();
                };
            lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance.TopTitleUserControl.OnClickSetting += UserSetting;

            //我的图书页面显示登录页面
            loginControl.LoginSuccessCallback = LoginSuccessCallback;
            //主显示教材登录失败
            loginControl.LoginFailCallback = LoginFailCallback;
            //主页登录最小化
            loginControl.OnLoginMiniClick += LoginControl_OnLoginMiniClick;
            //主页登录返回
            loginControl.OnLoginBackClick += LoginControl_OnLoginBackClick;

            //教材添加成功
            myTextBooks.PlayAddOneActionHandler += PlayAddOneActionHandlerFuc;
            // Add from the textbook list leads to the book center. Add from the journal list leads
            // to the journal center, with the same tracking event.
            myTextBooks.OnAddTextbook += BtnAddTextBook_Click;
            myJournal.OnAddTextbook += BtnAddTextBook_Click2;
            //教材中心如果未登录要按钮首先激活登录窗口；如果已经登录忽略
            textBookCenter.UserToLoginHandler += ActiveToLoginHandler;

            //未登录前直接打开阅读器
            BaseBookReader.Instance.NotifyOpenBookReusltCallBack += HideMain;

            //个人资料界面单击返回我的页面
            userinfoControl.WhenBackToMainWindowHandler += UserinfoBack;
            ////个人资料修改完成
            userinfoControl.WhenUserinfoUpdateHandler += UpdateUserInfoProcess;


            //初始化
            ucTeacherTitle.tb_dock.Text = "\ue60a";
            CommonParamter.WhenAppStyleChanagedHandler += ApplyNewStyle;
            //消息处理
            MessageBus.Default.Register<ToastInfo>(this, SdkConstants.MESSAGEBUS_TOKEN_MainWin, ShowToastInfo);
            //刊物: the journal pages ask for a journal's download and opening
            MessageBus.Default.Register<SdkMessage>(this, HandleJournalMessage);
        }

        /// <summary>
        /// When the bar is undocked it collapses. Window_PreviewMouseMove or Grid_MouseEnter shows
        /// it again, and ucTeacherTitle_MouseLeave hides it while it stays undocked.
        /// </summary>
        private void BtnDock_Click(object sender, RoutedEventArgs e)
        {
            if (isDockTopBar)
            {
                ucTeacherTitle.tb_dock.Text = "\ue64a";
                isDockTopBar = false;
                ucTeacherTitle.Visibility = Visibility.Collapsed;

            }
            else
            {
                ucTeacherTitle.tb_dock.Text = "\ue60a";
                isDockTopBar = true;
                ucTeacherTitle.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 用户设置
        /// </summary>
        private void UserSetting()
        {
            // Settings cannot be opened while the phone-binding step is pending.
            if (isGoToBindPhone)
            {
                return;
            }
            var syscfgWin = new SystemConfigWindow
            {
                Owner = Application.Current.MainWindow,
            };
            // The dialog is modal. Afterwards ProcessLock runs again, so the current
            // AutoLockClient and LockIntervalTime values start or stop the idle lock.
            syscfgWin.ShowDialog();
            (Application.Current.MainWindow as MainWindow)?.ProcessLock();
        }

        /// <summary>
        /// 跳转到我的书架
        /// </summary>
        private void GotoMyBook()
        {
            if (isGoToBindPhone)
            {
                return;
            }

            // Invoke makes the page change on the window's own thread, whichever thread raised the
            // title-bar event.
            Dispatcher.Invoke(() =>
            {
                mMainVM.SelectMode = SelectModelEnum.SelectMyBooks;
            });
        }
        /// <summary>
        /// 主窗口最小化
        /// </summary>
        internal void MainWindowMinimized()
        {
            //设置是否最小化到任务栏或托盘
            if (MinisizeToPallet)
            {
                // In tray mode an open book's reader window is hidden (the shell was already
                // hidden by HideMain). Otherwise the shell hides. Both taskbar entries then go
                // away and the tray icon appears, and NotifyIcon_MouseDoubleClick reverses this.
                if (BaseBookReader.Instance != null && BaseBookReader.Instance.BookIsOpen())
                {
                    BaseBookReader.Instance.Hide();
                }
                else
                {
                    Hide();
                }
                BaseBookReader.Instance.ShowInTaskbar = false;
                ShowInTaskbar = false;
                notifyIcon.Visible = true;
            }
            else
            {
                // Without tray mode, an open book leaves the window state as it is, and the shell
                // is minimized only when no book is open.
                if (BaseBookReader.Instance != null && BaseBookReader.Instance.BookIsOpen())
                {
                }
                else
                {
                    WindowState = WindowState.Minimized;
                }
            }
        }
        /// <summary>
        /// 主窗口最大化
        /// </summary>
        private void MainWindowMaximized()
        {
            // The toggle acts only when the shell is the active window. OnStateChanged turns a
            // Normal state straight back into Maximized.
            Dispatcher.Invoke(() =>
            {
                if (this != null)
                {
                    {
                        if (IsActive)
                        {
                            if (WindowState == WindowState.Normal)
                            {
                                WindowState = WindowState.Maximized;
                            }
                            else
                            {
                                WindowState = WindowState.Normal;
                            }
                        }
                    }
                }
            });
        }
	
        /// <summary>
        /// 关闭应用程序
        /// </summary>
        private bool isUserClickClosed = false;
        /// <summary>
        /// The flag is set before the prompt so that the Close issued by ExitWindow passes
        /// MainWindow_Closing. The ExitTip is non-modal and topmost over a mask: confirming calls
        /// ExitWindow, and cancelling resets the flag.
        /// </summary>
        private void CloseApp()
        {
            //提示用户保存
            isUserClickClosed = true;
            Dispatcher.Invoke(() =>
            {
                // Note panel size is copied from CommonParamter into user settings and saved, so
                // MainWindow_Loaded can restore it on the next start.
                Settings.Default.NoteHeight = CommonParamter.Instance.NoteHeight;
                Settings.Default.NoteWidth = CommonParamter.Instance.NoteWidth;
                Settings.Default.Save();

                var dialog = new ExitTip();
                TextbookMaskWindow.SingleInstance().ShowTextBookMask(this);
                dialog.Owner = this;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                dialog.ExitHandleCallBack = ExitWindow;
                // Clearing the flag makes any later close request go through the prompt again.
                // Mouse capture is corrected on the reader if it is showing.
                dialog.ExitCancelHandleCallBack = () =>
                {
                    isUserClickClosed = false;
                    if (BaseBookReader.Instance.Visibility == Visibility.Visible)
                    {
                        VisualHelper.CorrectMouseCapture(BaseBookReader.Instance);
                    }
                };
                dialog.Topmost = true;
                dialog.Show();
            });
        }
        /// <summary>
        /// Set after OnClosed. SetOwnerVisibilityCallBack checks it so the reader cannot show a
        /// window that is already closed.
        /// </summary>
        bool isWinClosed = false;
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            isWinClosed = true;
        }

        /// <summary>
        /// Runs queued on the dispatcher. Any open or opening book is minimized and closed with the
        /// shell shown, and Close in the finally block runs even if that fails, with its own
        /// exceptions swallowed.
        /// </summary>
        private void ExitWindow(bool bCloseInnerWin)
        {
            //异步处理退出
            Dispatcher.BeginInvoke((Action)(() =>
            {

                try
                {
                    if (BaseBookReader.Instance.BookIsOpen() || BaseBookReader.Instance.IsBookOpening)
                    {
                        BaseBookReader.Instance.TextbookOverlay_OnMinimize(null, null);
                    }
                    Show();

                    if (BaseBookReader.Instance.BookIsOpen())
                    {
                        BaseBookReader.Instance.CloseBook();
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error(ex);
                }
                finally
                {
                    try
                    {
                        Close();
                    }
                    catch
                    {

                    }
                    
                }
            }));
        }

        /// <summary>
        /// 跳转到教材中心
        /// </summary>
        private void GotoBookCenter()
        {
            if (isGoToBindPhone)
            {
                return;
            }

            Dispatcher.Invoke(() =>
            {
                mMainVM.SelectMode = SelectModelEnum.SelectBooksCenter;
            });
        }
        /// <summary>
        /// 未登录前和教材中心的交互处理
        /// </summary>
        private void ActiveToLoginHandler(object sender, EventArgs e)
        {
            if (!CommonParamter.Instance.IsLogin)
            {
                mLoginBackSelectModel = SelectModelEnum.SelectBooksCenter;
                mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                RefreshVerifyCode();
            }
        }
        /// <summary>
        /// Fetching the code is queued on the dispatcher instead of running inline, so the caller's
        /// page switch finishes first.
        /// </summary>
        private void RefreshVerifyCode()
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                loginControl.GetValidCode(true);
            }));
        }

        /// <summary>
        /// When the window becomes visible and not minimized while the data page is selected, the
        /// browser reloads so the statistics are current.
        /// </summary>
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            if (Visibility == Visibility.Visible && WindowState != WindowState.Minimized)
            {
                if (mMainVM.MyDataSelecte)
                {
                    //如果是统计数据，需要更新
                    cefBrowser.Browser?.Reload();
                }
            }
        }

        /// <summary>
        /// base.OnStateChanged at the end raises StateChanged, so this runs before
        /// MainWindow_StateChanged. A Normal state is turned into Maximized, which re-enters here,
        /// and a minimized window is made fully transparent.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            switch (WindowState)
            {
                case WindowState.Normal:
                    WindowState = WindowState.Maximized;
                    Opacity = 1;
                    break;
                case WindowState.Maximized:
                    Opacity = 1;
                    break;
                case WindowState.Minimized:
                    Opacity = 0;
                    break;
            }

            base.OnStateChanged(e);
        }

        /// <summary>
        /// 窗口加载完成事件
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Order matters. Settings are restored and the default photo is captured before any
            // login. The native hooks need the window handle, which exists once loaded. LoadConfig
            // runs before ParsePackageData, which runs before BeforeLogin.
            App.CloseSplash();

            CommonParamter.Instance.NoteHeight = Settings.Default.NoteHeight;
            CommonParamter.Instance.NoteWidth = Settings.Default.NoteWidth;

            // The built-in avatar is kept so ExitLogin can put it back after a user photo replaced
            // it.
            defaultUserPhoto = ucTeacherTitle.imgBtnUserPhoto.ImageSource;

            // Removing before adding keeps a single subscription even if Loaded runs again.
            WndProcHelper.Instance.OnMessageReceived -= Instance_OnMessageReceived;
            WndProcHelper.Instance.OnMessageReceived += Instance_OnMessageReceived;
            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(WndProc);

            if (BaseBookReader.Instance != null)
            {
                BaseBookReader.Instance.ExitReaderSaveAnswerDataCallBack = new BaseBookReader.ExitReaderSaveAnswerData(this.SaveAnswerData);
            }
            namePopup.PlacementTarget = ucTeacherTitle.elpsLogo;
            InitNotifyIcon();
            //首先显示书架
            mMainVM.SelectMode = SelectModelEnum.SelectMyBooks;
            // ParsePackageData sets CourseIsClassing when it starts an import, and BeforeLogin
            // returns early in that case, so importing a package skips the automatic login.
            LoadConfig();
            ParsePackageData();
            BeforeLogin();

            //关闭教材
            BaseBookReader.Instance.OnCloseBook += Instance_OnCloseBook;
            // The reader uses this callback to show or hide the shell when a book window opens or
            // closes.
            BaseBookReader.Instance.SetOwnerVisibilityCallBack = SetOwnerVisibilityCallBack;
        }

        /// <summary>
        /// 识别到用户token非法之后的事件处理
        /// </summary>
        private void WhenTokenInvalid(object sender, EventArgs e)
        {
            lock (tipLocker)
            {
                SDKContext.Instance.WhenTokenInvalidHandler -= WhenTokenInvalid;
                if (isUserLogOut || isTokenInvalid || isSendTip || CommonParamter.Instance.CourseIsClassing)
                {
                    return;
                }
                isTokenInvalid = true;
                try
                {
                    BaseConstants.BaseConstant.IsTokenInvalid = true;

                    // Any open book is minimized and closed, and the shell is brought to the front
                    // on the UI thread before logging out.
                    Dispatcher.Invoke(() =>
                    {
                        if (BaseBookReader.Instance.BookIsOpen() || BaseBookReader.Instance.IsBookOpening)
                        {
                            BaseBookReader.Instance.TextbookOverlay_OnMinimize(null, null);
                        }
                        Show();
                        Activate();

                        if (BaseBookReader.Instance.BookIsOpen())
                        {
                            BaseBookReader.Instance.CloseBook();
                        }
                    });
                }
                finally
                {
                    // The finally block runs even if closing the book threw. isSendTip lets
                    // ExitLogin and the queued expiry message happen once.
                    if (!isSendTip)
                    {
                        isSendTip = true;

                        ExitLogin();
                        Dispatcher.BeginInvoke((Action)(() =>
                        {
                            var result = CustomMessageBox.Info("登录已过期或在其它电脑登录，请重新登录。", "确定", "", this, WindowStartupLocation.CenterOwner);
                        }));
                    }

                }

            }
        }

        /// <summary>
        /// A maximized window gets a bottom row of 50 and a normal one 15. Minimized leaves it
        /// unchanged.
        /// </summary>
        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            switch (WindowState)
            {
                case WindowState.Normal:
                    bottom.Height = 15;
                    break;
                case WindowState.Maximized:
                    bottom.Height = 50;
                    break;
            }
        }

        /// <summary>
        /// 窗口关闭处理
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!isUserClickClosed)
            {
                e.Cancel = true;
                CloseApp();
                return;
            }
            isUserLogOut = true;
            wfhMainBrowser.IsVisibleChanged -= WfhMainBrowser_IsVisibleChanged;
            Dispatcher.Invoke(() =>
            {
                //统计
                SDKContext.Instance.DataStatisticHelper.AddOnlineTime();
            });
        }

        /// <summary>
        /// DragMove throws if the left button is no longer down when it runs, so its exceptions are
        /// swallowed.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                    this.DragMove();
            }
            catch { }
        }

        /// <summary>
        /// Minimizing from the login page hides the window to the tray when tray mode is on, and
        /// minimizes to the taskbar otherwise.
        /// </summary>
        private void LoginControl_OnLoginMiniClick(object sender, EventArgs e)
        {
            if (MinisizeToPallet)
            {
                Visibility = Visibility.Collapsed;
                ShowInTaskbar = false;
                notifyIcon.Visible = true;
            }
            else
                WindowState = WindowState.Minimized;
        }

        private void LoginControl_OnLoginBackClick(object sender, EventArgs e)
        {
            mMainVM.IsLoginSelected = false;
        }
        #region 按钮事件处理
        #region 共用按钮

        /// <summary>
        /// Records the tracking event, then switches to the textbook center.
        /// </summary>
        private void BtnAddTextBook_Click(object sender, EventArgs e)
        {
            EventActivity eventActivity = new EventActivity()
            {
                ActionId = "jx200168",
                Passive = "我的教材",
                FromPos = "MiviTo.MainWindow.BtnNewTextBook_Click"
            };
            TrackerManager.Tracker.OnEvent(eventActivity);
            mMainVM.SelectMode = SelectModelEnum.SelectBooksCenter;
        }

        /// <summary>
        /// Same tracking event and origin as BtnAddTextBook_Click, but it switches to the journal
        /// center.
        /// </summary>
        private void BtnAddTextBook_Click2(object sender, EventArgs e)
        {
            EventActivity eventActivity = new EventActivity()
            {
                ActionId = "jx200168",
                Passive = "我的教材",
                FromPos = "MiviTo.MainWindow.BtnNewTextBook_Click"
            };
            TrackerManager.Tracker.OnEvent(eventActivity);
            mMainVM.SelectMode = SelectModelEnum.SelectJournalCenter;
        }

        /// <summary>
        /// True while a logged-in user who has not bound a phone is held on the bind page.
        /// Settings, center, my-books and user-name actions return early, and Radio_Click sends the
        /// user back to the bind page. A successful bind through LoginControl_OnLoginReturnClick
        /// clears it.
        /// </summary>
        private bool isGoToBindPhone = false;
        /// <summary>
        /// 个人资料跳转
        /// </summary>
        private void btnPersonal_Click(object sender, RoutedEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                // Any open book is closed with the shell shown first, because the profile page
                // lives in the shell.
                if (BaseBookReader.Instance.BookIsOpen() || BaseBookReader.Instance.IsBookOpening)
                {
                    BaseBookReader.Instance.TextbookOverlay_OnMinimize(null, null);
                }
                Show();
                Activate();

                if (BaseBookReader.Instance.BookIsOpen())
                {
                    BaseBookReader.Instance.CloseBook();
                }
            });
            EventActivity eventActivity = new EventActivity()
            {
                ActionId = "jx200222",
                Passive = "客户端",
                FromPos = "selmelio_Dtc.btnPersonal_Click"
            };
            TrackerManager.Tracker.OnEvent(eventActivity);
            // An editable, non-visitor account without a bound phone goes to the bind page
            // instead. LoginControl_OnLoginReturnClick handles the result.
            if (!CommonParamter.Instance.IsBindPhone  && !loginControl.isVisitorLogin && (AppConstants.IsEditable))
            {
                isGoToBindPhone = true;
                mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                loginControl.OnLoginReturnClick = LoginControl_OnLoginReturnClick;
                loginControl.LoginViewModel.SelectMode = LoginSelectModelEnum.SelectBindPhone;
                return;
            }
            namePopup.IsOpen = false;
            mMainVM.SelectMode = SelectModelEnum.SelectMyInfo;
            userinfoControl.SetUserInfoValue();
        }

        #endregion

        #region 教材阅读窗口按钮
        #region 按钮事件处理

        /// <summary>
        /// 单击用户名下拉显示
        /// </summary>
        private void BtnUserName_Click(object sender, RoutedEventArgs e)
        {
            // A click while logged out opens login with my books as the return page. A click while
            // logged in opens the user popup with the note entry hidden.
            if (!CommonParamter.Instance.IsLogin)
            {
                mLoginBackSelectModel = SelectModelEnum.SelectMyBooks;
                mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                RefreshVerifyCode();
            }
            else
            {
                if (isGoToBindPhone)
                {
                    return;
                }
                mMainVM.MyNoteVisibility = Visibility.Collapsed;
                namePopup.IsOpen = true;
            }
        }
        /// <summary>
        /// Same as BtnUserName_Click but raised from the reader's title bar, where the popup shows
        /// the note entry.
        /// </summary>
        private void BtnUserName_Click2(object sender, RoutedEventArgs e)
        {
            if (!CommonParamter.Instance.IsLogin)
            {
                mLoginBackSelectModel = SelectModelEnum.SelectMyBooks;
                mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                RefreshVerifyCode();
            }
            else
            {
                if (isGoToBindPhone)
                {
                    return;
                }
                mMainVM.MyNoteVisibility = Visibility.Visible;
                namePopup.IsOpen = true;
            }
        }
        /// <summary>
        /// 退出登录
        /// </summary>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Logout is a no-op while logged out, and it needs a confirmation. Any open book
                // is closed before ExitLogin, and errors are logged.
                if (!CommonParamter.Instance.IsLogin)
                {
                    return;
                }
                var result = CustomMessageBox.Question("请确认是否退出", "确定", "取消");
                if (!result)
                {
                    return;
                }
                Dispatcher.Invoke(() =>
                {
                    if (BaseBookReader.Instance.BookIsOpen() || BaseBookReader.Instance.IsBookOpening)
                    {
                        BaseBookReader.Instance.TextbookOverlay_OnMinimize(null, null);
                    }
                    Show();
                    Activate();

                    if (BaseBookReader.Instance.BookIsOpen())
                    {
                        BaseBookReader.Instance.CloseBook();
                    }
                });

                ExitLogin();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("退出登录出错：" + ex.ToString());
            }


        }

        /// <summary>
        /// Single-digit tags choose a section's title page ("0" books, "1" journals, "2" my info).
        /// Two-digit tags choose a page within it. Each branch records the return page, so for
        /// example tag "11" while logged out stores SelectMyJournal, shows login, and after login
        /// HandleLoginSuccess maps it to SelectJournalTitle.
        /// </summary>
        private void Radio_Click(object sender, RoutedEventArgs e)
        {
            if (isGoToBindPhone)
            {
                mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                loginControl.LoginViewModel.SelectMode = LoginSelectModelEnum.SelectBindPhone;
                return;
            }
            var rb = sender as System.Windows.Controls.RadioButton;
            if (rb == null || rb.Tag == null)
            {
                return;
            }

            switch (rb.Tag.ToString())
            {
                case "0":
                    mMainVM.SelectMode = SelectModelEnum.SelectBookTitle;
                    // From the books title page the return page is my books when logged in, or the
                    // book slider when logged out.
                    mLoginBackSelectModel = CommonParamter.Instance.IsLogin ? SelectModelEnum.SelectMyBooks : SelectModelEnum.SelectBooksSlider;
                    break;
                case "1":
                    mMainVM.SelectMode = SelectModelEnum.SelectJournalTitle;
                    mLoginBackSelectModel = CommonParamter.Instance.IsLogin ? SelectModelEnum.SelectMyJournal : SelectModelEnum.SelectJournalSlider;
                    break;
                case "2":
                    if (!CommonParamter.Instance.IsLogin)
                    {
                        mLoginBackSelectModel = SelectModelEnum.SelectMyInfoTitle;
                        mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                        RefreshVerifyCode();
                        break;
                    }
                    mMainVM.SelectMode = SelectModelEnum.SelectMyInfoTitle;
                    mLoginBackSelectModel = SelectModelEnum.SelectMyData;
                    break;
                case "01"://我的教材
                    mLoginBackSelectModel = SelectModelEnum.SelectMyBooks;
                    if (!CommonParamter.Instance.IsLogin)
                    {
                        mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                        RefreshVerifyCode();
                        break;
                    }
                    mMainVM.SelectMode = SelectModelEnum.SelectMyBooks;
                    break;
                case "02"://教材中心
                    mLoginBackSelectModel = SelectModelEnum.SelectBooksCenter;
                    mMainVM.SelectMode = SelectModelEnum.SelectBooksCenter;
                    // The center lists reload their data each time the tab is clicked.
                    textBookCenter.InitTextbookData(true);
                    break;
                case "11"://我的期刊
                    mLoginBackSelectModel = SelectModelEnum.SelectMyJournal;
                    if (!CommonParamter.Instance.IsLogin)
                    {
                        mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                        RefreshVerifyCode();
                        break;
                    }
                    mMainVM.SelectMode = SelectModelEnum.SelectMyJournal;
                    break;
                case "12"://期刊中心
                    mLoginBackSelectModel = SelectModelEnum.SelectJournalCenter;
                    mMainVM.SelectMode = SelectModelEnum.SelectJournalCenter;
                    journalList.InitTextbookData(true);
                    break;
                case "21"://我的统计
                    mLoginBackSelectModel = SelectModelEnum.SelectMyData;

                    if (!CommonParamter.Instance.IsLogin)
                    {
                        mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                        RefreshVerifyCode();
                        break;
                    }
                    mMainVM.SelectMode = SelectModelEnum.SelectMyData;
                    break;
            }
        }

        /// <summary>
        /// 书籍阅读窗口关闭事件
        /// </summary>
        private void Instance_OnCloseBook(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke((Action)(() =>
                {

                }));
        }
        #endregion

        #endregion

        #endregion

        #region 方法和回调函数
        /// <summary>
        /// Item1 equal to 0 means success, and a null result falls to the failure branch. On
        /// success after a phone bind, the profile's change-password view opens instead of the
        /// return page. On failure the user is logged out and sent back to the login form.
        /// </summary>
        private void LoginControl_OnLoginReturnClick(Tuple<int, DemoLoginModel> result)
        {
            if (result?.Item1 == 0)
            {
                HandleLoginSuccess(result.Item2);
                if (isGoToBindPhone)
                {
                    isGoToBindPhone = false;
                    mMainVM.SelectMode = SelectModelEnum.SelectMyInfo;
                    userinfoControl.GoToChangePW();
                    return;
                }
                mMainVM.SelectMode = mLoginBackSelectModel;
            }
            else
            {
                ExitLogin();
                mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                RefreshVerifyCode();
                loginControl.LoginViewModel.SelectMode = LoginSelectModelEnum.SelectLogin;
            }
        }

        internal bool DownloadUserPhoto()
        {
            bool result = false;
            try
            {
                var photoName = CommonParamter.Instance.UserPhoto;
                if (string.IsNullOrEmpty(photoName))
                {
                    return false;
                }
                if (photoName.StartsWith("/") || photoName.StartsWith("\\"))
                {
                    photoName = photoName.Substring(1);
                }

                string userPhotoPath = System.IO.Path.Combine(SdkConstants.SdkDirectory, "Data", "Users", CommonParamter.Instance.CurrentUserId);
                var photoSaveFullName = System.IO.Path.Combine(userPhotoPath, System.IO.Path.GetFileName(photoName));
                if (System.IO.File.Exists(photoSaveFullName))
                {
                    ExplorerHelper.LocalPhotoFullName = photoSaveFullName;
                    Dispatcher.BeginInvoke((Action)(() =>
                    {
                        var thumBitmap = ImageHelper.CreateBitmapImage(photoSaveFullName);//这么写是为了防止图片被删除,图片会丢失
                        if (thumBitmap != null)
                        {
                            ucTeacherTitle.imgBtnUserPhoto.ImageSource = thumBitmap;
                        }
                        // The reader's title bar shows the same picture as the shell's title bar.
                        BaseBookReader.Instance.TopTitleUserControl.imgBtnUserPhoto.ImageSource = ucTeacherTitle.imgBtnUserPhoto.ImageSource;
                    }));
                    ExplorerHelper.LocalPhotoFullName = photoSaveFullName;
                    return true;
                }


                var transFileModel = new TransferFileModel();
                transFileModel.NewName = System.IO.Path.GetFileName(photoName);
                transFileModel.DestPath = System.IO.Path.GetDirectoryName(photoSaveFullName);
                transFileModel.IsOverride = false;
                transFileModel.TransType = TransferType.Download;
                transFileModel.DeviceFlag = DeviceFlags.MyVideo;

                transFileModel.FileName = System.IO.Path.GetFileName(photoName);
                transFileModel.UrlPathName = photoName;
                TransFileCommonHelper transFileCommonHelper = new TransFileCommonHelper();
                result = transFileCommonHelper.DownloadFile(transFileModel);
                if (result)
                {
                    ExplorerHelper.LocalPhotoFullName = photoSaveFullName;
                    // UserPhoto is stored without the leading slash from here on.
                    CommonParamter.Instance.UserPhoto = photoName;
                    Dispatcher.BeginInvoke((Action)(() =>
                    {
                        ucTeacherTitle.imgBtnUserPhoto.ImageSource = ImageHelper.CreateBitmapImage(photoSaveFullName);
                        BaseBookReader.Instance.TopTitleUserControl.imgBtnUserPhoto.ImageSource = ucTeacherTitle.imgBtnUserPhoto.ImageSource;
                    }));
                }
                return result;
            }
            catch
            {
                return false;
            }
        }

        private void ApplyNewStyle(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 更新用户资料处理
        /// </summary>
        private void UpdateUserInfoProcess(object sender, EventArgs e)
        {
            // After a profile update the textbook center reloads, the photo is refetched, and the
            // statistics page is refreshed if it is showing.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                textBookCenter?.InitTextbookData(true);
            }));
            DownloadUserPhoto();
            if (mMainVM.SelectMode == SelectModelEnum.SelectMyData || mMainVM.SelectMode == SelectModelEnum.SelectMyInfoTitle)
            {
                GetStatisticsData();
            }
        }

        /// <summary>
        /// The section title page for the return page is selected first, then the style is
        /// reinitialized and the return page itself is selected.
        /// </summary>
        private void UserinfoBack(object sender, EventArgs e)
        {
            switch (mLoginBackSelectModel)
            {
                case SelectModelEnum.SelectMyBooks:
                    mMainVM.SelectMode = SelectModelEnum.SelectBookTitle;
                    break;
                case SelectModelEnum.SelectBooksCenter:
                    mMainVM.SelectMode = SelectModelEnum.SelectBookTitle;
                    break;
                case SelectModelEnum.SelectMyJournal:
                    mMainVM.SelectMode = SelectModelEnum.SelectJournalTitle;
                    break;
                case SelectModelEnum.SelectJournalCenter:
                    mMainVM.SelectMode = SelectModelEnum.SelectJournalTitle;
                    break;
                case SelectModelEnum.SelectMyData:
                    mMainVM.SelectMode = SelectModelEnum.SelectMyInfoTitle;
                    break;
            }
            Dispatcher.Invoke(() =>
            {
                SDKContext.Instance.IniStyle();
                mMainVM.SelectMode = mLoginBackSelectModel;
            });
            // With auto-login on, a password changed on the profile page replaces the saved one,
            // so the next automatic login uses it.
            if (isUserAutoLogin)
            {
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (userinfoControl.IsUserModifyPw)
                    {
                        loginHelper.SaveLoginInfo(CommonParamter.Instance.LoginUserId, userinfoControl.UserPassword, true);
                    }
                }));
            }

        }

        private void HideMain(bool result,string bookid,string msg)
        {
            if (result)
            {
                Hide();
            }
        }

        /// <summary>
        /// Ignored once the window has closed. Making the shell visible also restores its taskbar
        /// entry and activates it.
        /// </summary>
        private void SetOwnerVisibilityCallBack(Visibility state)
        {
            if (isWinClosed)
            {
                return;
            }

            Visibility = state;
            if (state == Visibility.Visible)
            {
                ShowInTaskbar = true;
                Show();
                Activate();
            }
        }


        private void SaveAnswerData(string bookid, bool fdfFlg)
        {
            Dispatcher.Invoke(() => 
            {
                //电子书不保存作业信息
                if (CommonParamter.Instance.IsSeeMyBook == false)
                {
                    return;
                }
                if (BaseBookReader.Instance.DicAnswerData.Count == 0 && fdfFlg == false) //作业为空
                {
                    return;
                }
                if (CommonParamter.Instance.GetInternetState == false)
                {
                    return;
                }
            });            
        }

        /// <summary>
        /// The background-erase message is marked handled, so the non-zero result tells Windows
        /// erasing is done. The system keyboard-menu command (Alt or F10) is swallowed with a zero
        /// result. Other messages stay unhandled, so their return value is not used.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            const int SC_KEYMENU = 0xF100;
            if (msg == 0x0014) //WM_ERASEBKGND
                handled = true;
            if (msg == WM_SYSCOMMAND && wParam.ToInt32() == SC_KEYMENU)
            {
                handled = true;
                return IntPtr.Zero;//屏蔽掉系统菜单键
            }
            return hwnd;
        }


        private void PlayAddOneActionHandlerFuc(object o, EventArgs e)
        {
            TextbookDownloadAddOne();
        }

        /// <summary>
        /// The Storyboard1 resource is retargeted to the title bar's text block before each run of
        /// the add-one animation.
        /// </summary>
        private void TextbookDownloadAddOne()
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                var toPosition = new System.Windows.Point(0, 0);
                Storyboard sb = (Storyboard)FindResource("Storyboard1");
                foreach (Timeline childTimeline in sb.Children)
                {
                    Storyboard.SetTarget(childTimeline, ucTeacherTitle.textBlock);
                }

                sb.Begin();
            }));
        }
        /// <summary>
        /// The tray icon starts hidden, with its icon loaded from Resources\Images under the
        /// application directory. Open and double-click both restore through
        /// NotifyIcon_MouseDoubleClick, and Exit asks through ExitTip.
        /// </summary>
        private void InitNotifyIcon()
        {
            notifyIcon = new System.Windows.Forms.NotifyIcon();
            notifyIcon.BalloonTipText = "数字教材客户端";
            notifyIcon.Text = "数字教材客户端";
            notifyIcon.Icon = new Icon(AppDomain.CurrentDomain.BaseDirectory + "\\Resources\\Images\\czpt.ico");
            //默认隐藏
            notifyIcon.Visible = false;
            //初始化菜单
            System.Windows.Forms.ContextMenuStrip contextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            System.Windows.Forms.ToolStripMenuItem mnuItemOpen = new System.Windows.Forms.ToolStripMenuItem { Text = "打开" };
            mnuItemOpen.Click += new EventHandler(this.toolStripMenuItemOpen_Click);
            System.Windows.Forms.ToolStripMenuItem mnuItemClose = new System.Windows.Forms.ToolStripMenuItem { Text = "退出" };
            mnuItemClose.Click += new EventHandler(this.toolStripMenuItemClose_Click);
            contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { mnuItemOpen, mnuItemClose });
            //关联托盘控件
            notifyIcon.ContextMenuStrip = contextMenuStrip;
            notifyIcon.MouseDoubleClick += NotifyIcon_MouseDoubleClick;
            notifyIcon.ShowBalloonTip(500);
        }

        /// <summary>
        /// 托盘鼠标双击
        /// </summary>
        internal void NotifyIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A window that is still in the taskbar has not been sent to the tray, so there is
            // nothing to restore.
            if (ShowInTaskbar)
            {
                return;
            }
            ShowInTaskbar = true;

            if (notifyIcon == null)
            {
                return;
            }
            notifyIcon.Visible = false;

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                // If a book is open, its reader is restored maximized in place of the shell.
                // Otherwise the shell is made visible, un-minimized and activated.
                if (BaseBookReader.Instance != null && BaseBookReader.Instance.BookIsOpen())
                {
                    BaseBookReader.Instance.ShowInTaskbar = true;
                    BaseBookReader.Instance.WindowState = WindowState.Maximized;
                    BaseBookReader.Instance.Show();
                    BaseBookReader.Instance.Activate();
                    Hide();
                }
                else
                {
                    if (Visibility != Visibility.Visible)
                    {
                        Visibility = Visibility.Visible;
                    }
                    if (WindowState == WindowState.Minimized)
                    {
                        WindowState = WindowState.Maximized;
                    }
                    Activate();
                }
            }));

        }

        /// <summary>
        /// 托盘菜单退出按钮
        /// </summary>
        private void toolStripMenuItemClose_Click(object sender, System.EventArgs e)
        {
            // The prompt is modal here. Confirming sets the close flag and closes the window
            // directly, without the book handling in ExitWindow.
            new ExitTip()
            {
                Owner = this,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ExitHandleCallBack = (bool a) => 
                {
                    Dispatcher.BeginInvoke((Action)(() => {
                        isUserClickClosed = true;
                        Close();
                    }));                    
                },
                Topmost = true
            }.ShowDialog();
        }
        /// <summary>
        /// 托盘菜单打开按钮
        /// </summary>
        private void toolStripMenuItemOpen_Click(object sender, System.EventArgs e)
        {
            NotifyIcon_MouseDoubleClick(null, null);
        }

        /// <summary>
        /// 按配置处理自动锁屏
        /// </summary>
        public void ProcessLock()
        {
            // When AutoLockClient is on, LockIntervalTime is read as seconds, and a missing,
            // unparsable or non-positive value falls back to 1500; for example "600" gives a
            // 600-second timer and "abc" gives 1500. When it is off, the timer is dropped and the
            // message filter removed.
            var lockInterval = ConfigHelper.GetKeyValue("LockIntervalTime");
            if (AutoLockClient)
            {
                int intervalTime = 1500;
                if (!int.TryParse(lockInterval, out intervalTime) || intervalTime <= 0)
                {
                    intervalTime = 1500;
                }
                DispatcherKeyBord7Mous(intervalTime);
                return;
            }
            if (mLockDispatcherTimer != null)
            {
                mLockDispatcherTimer.Stop();
                mLockDispatcherTimer.IsEnabled = false;
                mLockDispatcherTimer = null;
            }
            if (globalClick != null)
            {
                System.Windows.Forms.Application.RemoveMessageFilter(globalClick);
                globalClick.WhenUserActivedHandler -= UnLockWindow;
                globalClick = null;
            }
        }

        /// <summary>
        /// 启动键盘鼠标空闲计时
        /// </summary>
        private void DispatcherKeyBord7Mous(int intervalTime)
        {
            // An existing timer is stopped and given the new interval. The filter is added only
            // once, and the timer then starts counting afresh.
            if (mLockDispatcherTimer != null)
            {
                mLockDispatcherTimer.Stop();
                mLockDispatcherTimer.IsEnabled = false;
                mLockDispatcherTimer.Interval = TimeSpan.FromSeconds(intervalTime);
            }
            else
            {
                mLockDispatcherTimer = new DispatcherTimer(TimeSpan.FromSeconds(intervalTime), DispatcherPriority.Normal, LockWindowFun, Dispatcher);
            }
            if (globalClick == null)
            {
                globalClick = new GlobalHandler();
                System.Windows.Forms.Application.AddMessageFilter(globalClick);
                globalClick.WhenUserActivedHandler += UnLockWindow;
            }
            mLockDispatcherTimer.IsEnabled = true;
            mLockDispatcherTimer.Start();
        }

        /// <summary>
        /// Called on user input through the filter and when the lock window closes. With no lock
        /// window open it does nothing; otherwise it closes the lock, restores the saved page and
        /// restarts timing through ProcessLock. The Closed event raised by lockWindow.Close() calls
        /// back in, but that queued call finds lockWindow null.
        /// </summary>
        private void UnLockWindow(object sender, EventArgs e)
        {
            Console.WriteLine("unlock:收到消息");
            Dispatcher.BeginInvoke((Action)(() =>
            {
                if (lockWindow == null)
                {
                    return;
                }
                lockWindow.Close();
                lockWindow = null;
                mMainVM.SelectMode = lastShowEnum;
                mLockDispatcherTimer.IsEnabled = true;
                ProcessLock();
            }));
        }

        private void LockWindowFun(object sender, EventArgs e)
        {
            // The current page is saved before locking so UnLockWindow can restore it.
            lastShowEnum = mMainVM.SelectMode;
            Dispatcher.BeginInvoke((Action)(() =>
            {
                // No lock is shown over a minimized or collapsed window. In that case the timer
                // keeps running and the next tick tries again.
                if (WindowState == WindowState.Minimized || Visibility == Visibility.Collapsed)
                {
                    return;
                }
                lockWindow = new LockWindow();
                lockWindow.Closed -= LockWindow_Closed;
                lockWindow.Closed += LockWindow_Closed;
                // The timer is paused while locked. Removing and re-adding the handler keeps
                // exactly one subscription before the modal lock dialog opens.
                mLockDispatcherTimer.IsEnabled = false;
                globalClick.WhenUserActivedHandler -= UnLockWindow;
                globalClick.WhenUserActivedHandler += UnLockWindow;
                lockWindow.ShowDialog();
            }));
        }

        private void LockWindow_Closed(object sender, EventArgs e)
        {
            UnLockWindow(null, null);
        }

       
        #endregion

        #region 事件处理

        private void WfhMainBrowser_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((Boolean)e.NewValue)
            {
                //统计
                MyDataStatisticsInfo();
            }
        }


        //Cef web
        private void LoginFailCallback(string result)
        {
            // A failed login keeps or returns the user on the login page in plain login mode,
            // refreshing the code only when switching pages.
            if (mMainVM.SelectMode != SelectModelEnum.SelectLoginWindow)
            {
                mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                RefreshVerifyCode();
            }
            if (loginControl.LoginViewModel.SelectMode != LoginSelectModelEnum.SelectLogin)
            {
                loginControl.LoginViewModel.SelectMode = LoginSelectModelEnum.SelectLogin;
            }
        }

        private void LoginSuccessCallback(DemoLoginModel loginmodel)
        {

            // The SDK session is opened with the returned code and user id, and any non-zero
            // result is treated as failure.
            int ret = SDKContext.Instance.Login(loginmodel.Code, loginmodel.UserId);
            if (ret != 0)
            {
                CustomMessageBox.Info("登录失败");
                mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                RefreshVerifyCode();
                return;
            }

            isGoToBindPhone = false;
            isSendTip = false;
            isUserLogOut = false;
            isTokenInvalid = false;
            BaseConstants.BaseConstant.IsTokenInvalid = false;
            // Removing before adding keeps exactly one subscription, since WhenTokenInvalid
            // unsubscribes itself each time it runs.
            SDKContext.Instance.WhenTokenInvalidHandler -= WhenTokenInvalid;
            SDKContext.Instance.WhenTokenInvalidHandler += WhenTokenInvalid;
            isUserAutoLogin = loginmodel.AutoLogin;

            // 刊物的按钮: teachers see the journal pages when appSettings IsJournalEnable is true.
            // The account's user_type: "2" is a teacher (as the profile saves it).
            CommonParamter.Instance.IsTeacher = loginmodel.User?.UserType == "2";
            if (CommonParamter.Instance.IsJournalEnable && CommonParamter.Instance.IsTeacher && !loginControl.isVisitorLogin)
            {
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    mMainVM.ShowJournalTitleButtonVisibility = System.Windows.Visibility.Visible;
                }));
            }

            // Non-visitors get the my-data button enabled, while visitors have it hidden.
            if (!CommonParamter.Instance.IsVisitorLogin)
            {
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    mMainVM.IsMyDataEnabled = true;
                }));
            }
            else
            {
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    mMainVM.ShowMyDataTitleButtonVisibility = System.Windows.Visibility.Collapsed;
                }));

            }
            // An editable non-visitor account without a bound phone stops at the bind page.
            // HandleLoginSuccess then runs later from LoginControl_OnLoginReturnClick. Visitors go
            // to the book title page, and everyone else goes to the return page.
            if (!CommonParamter.Instance.IsBindPhone)
            {
                if ((!loginControl.isVisitorLogin) && AppConstants.IsEditable)
                {
                    isGoToBindPhone = true;
                    mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                    loginControl.OnLoginReturnClick = LoginControl_OnLoginReturnClick;
                    loginControl.LoginViewModel.SelectMode = LoginSelectModelEnum.SelectBindPhone;
                    return;
                }
                else if (CommonParamter.Instance.IsVisitorLogin)
                {
                    mMainVM.SelectMode = SelectModelEnum.SelectBookTitle;
                }
                else
                {
                    mMainVM.SelectMode = mLoginBackSelectModel;
                }
            }
            else
            {
                mMainVM.SelectMode = mLoginBackSelectModel;
            }

            HandleLoginSuccess(loginmodel);
        }

        /// <summary>
        /// 用户登录
        /// </summary>
        private void HandleLoginSuccess(DemoLoginModel loginmodel)
        {
            //向每日推送封面页发送登陆成消息
            MessageBus.Default.Send(new SdkMessage() { Command = SdkCommand.LogUser, AccToken = CommonParamter.Instance.AccToken });

            //统计
            SDKContext.Instance.DataStatisticHelper.UserOnlineTime = DateTime.Now;

            //主界面显示控件
            Dispatcher.Invoke(() =>
            {
                // Visitors are shown with a fixed visitor name and no profile button. Named users
                // get the logo and their display name. The reader's title bar copies the shell's
                // name.
                ucTeacherTitle.radioMyBook.Visibility = ucTeacherTitle.radioBookCenter.Visibility = Visibility.Visible;
                //先处理完资料再设置用户名
                userinfoControl.UserPassword = loginmodel.Password;
                userinfoControl.SetUserInfoValue();
                if (loginControl.isVisitorLogin)
                {
                    ucTeacherTitle.txtName.Text = "游客";
                    txt_MyName.Text = ucTeacherTitle.txtName.Text;
                    btnPersonal.Visibility = Visibility.Collapsed;
                }
                else
                {
                    ucTeacherTitle.btnUserName.Visibility = Visibility.Collapsed;
                    ucTeacherTitle.elpsLogo.Visibility = Visibility.Visible;
                    ucTeacherTitle.txtName.Text = CommonParamter.Instance.UserShowName;
                    txt_MyName.Text = CommonParamter.Instance.UserShowName;
                    btnPersonal.Visibility = Visibility.Visible;
                }
                BaseBookReader.Instance.TopTitleUserControl.txtName.Text = ucTeacherTitle.txtName.Text;

            });

            //登录信息本地保存
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                if (!loginControl.isVisitorLogin)
                {
                    loginHelper.SaveLoginInfo(loginmodel.UserId, loginmodel.Password, loginmodel.AutoLogin);
                }
            });
            IniConstData();
            // Center pages map to their section title page, and my books stays as is. Any other
            // return page leaves the mode set by the caller unchanged.
            switch (mLoginBackSelectModel)
            {
                case SelectModelEnum.SelectMyBooks:
                    mMainVM.SelectMode = SelectModelEnum.SelectMyBooks;
                    break;
                case SelectModelEnum.SelectBooksCenter:
                    mMainVM.SelectMode = SelectModelEnum.SelectBookTitle;
                    break;
                case SelectModelEnum.SelectMyJournal:
                    mMainVM.SelectMode = SelectModelEnum.SelectJournalTitle;
                    break;
                case SelectModelEnum.SelectJournalCenter:
                    mMainVM.SelectMode = SelectModelEnum.SelectJournalTitle;
                    break;
                case SelectModelEnum.SelectMyData:
                    mMainVM.SelectMode = SelectModelEnum.SelectMyInfoTitle;
                    break;
            }
            // The photo download runs off the UI thread. DownloadUserPhoto queues its own UI
            // updates.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                DownloadUserPhoto();
            });
        }

        private void IniConstData()
        {
            // Constant data and the device list are fetched off the UI thread, and any failure is
            // swallowed.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    ConstDatasHelper constHelper = new ConstDatasHelper();
                    constHelper.UpdateConstsAsync();
                    constHelper.GetDeviceList(CommonParamter.Instance.ClientId);
                }
                catch { }

            });
        }

        /// <summary>
        /// 尝试用本地缓存信息登录
        /// </summary>
        private void BeforeLogin()
        {
            try
            {
                // Nothing happens when already logged in or when a package class is running.
                if (CommonParamter.Instance.IsLogin || CommonParamter.Instance.CourseIsClassing)
                {
                    return;
                }

                var loginInfo = loginHelper.GetLoginInfoFromLocal();
                // Saved login data is read by position: [0] user name, [1] password, [2]
                // auto-login flag. Fewer than three entries or a false flag leaves the user logged
                // out on the book slider with my books as the return page.
                if (loginInfo == null || loginInfo.Count < 3)
                {
                    mLoginBackSelectModel = SelectModelEnum.SelectMyBooks;
                    mMainVM.SelectMode = SelectModelEnum.SelectBooksSlider;
                    return;
                }

                var regName = loginInfo[0];
                var psw = loginInfo[1];
                CommonParamter.Instance.LoginPsw = psw;

                // Convert.ToBoolean throws on text other than true/false, which the outer catch
                // logs.
                bool iFAutoLogin = Convert.ToBoolean(loginInfo[2]);
                isUserAutoLogin = iFAutoLogin;
                if (!iFAutoLogin)
                {
                    mLoginBackSelectModel = SelectModelEnum.SelectMyBooks;
                    mMainVM.SelectMode = SelectModelEnum.SelectBooksSlider;
                    return;
                }

                loginControl.LoginViewModel.UserId = regName;
                loginControl.LoginViewModel.Password = psw;
                loginControl.LoginViewModel.AutoLogin = iFAutoLogin;
                try
                {
                    // The verification code must come back with the status code checked here.
                    // Otherwise the user is told to retry and no login is attempted.
                    var vcRoot = PersonalInfoBaseViewModel.GetVerifyCode("");
                    if (vcRoot == null || vcRoot.statusCode != "500110")
                    {
                        CustomMessageBox.Info("获取验证码失败，请稍候重试", "确定", "", this, WindowStartupLocation.CenterOwner);
                        return;
                    }
                    Dispatcher.Invoke(() =>
                    {
                        loginControl.LoginViewModel.GetUserInfoAsync(regName, psw, vcRoot.dataMap.verifyCode, vcRoot.dataMap.v);
                    });
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("登录失败:" + ex);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("BeforeLogin出错！" + ex.ToString());
            }
        }


        private void LoadConfig()
        {
            // Each key is parsed in its own try block, so one unreadable value is logged and keeps
            // its default without stopping the others. ProcessLock then applies the lock setting
            // that was read.
            try
            {
                var result = ConfigHelper.GetKeyValue(ConfigHelper.RemindSyncResKeyName);//云同步
                if (!string.IsNullOrEmpty(result))
                {
                    IsRemindSyncRes = Convert.ToBoolean(result);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("初始化配置信息出错：" + ex.Message);
            }

            try
            {
                var result = ConfigHelper.GetKeyValue("IsAutoLock");//锁屏
                if (!string.IsNullOrEmpty(result))
                {
                    AutoLockClient = Convert.ToBoolean(result);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("初始化配置信息[AutoLockClient]出错：" + ex.Message);
            }

            try
            {
                var result = ConfigHelper.GetKeyValue("MiniSizeToPallet");//最小化至托盘
                if (!string.IsNullOrEmpty(result))
                {
                    MinisizeToPallet = Convert.ToBoolean(result);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("初始化配置信息[MinisizeToPallet]出错：" + ex.Message);
            }

            try
            {
                var result = ConfigHelper.GetKeyValue("AutoUpdate");//自动升级
                if (!string.IsNullOrEmpty(result))
                {
                    AutoUpdateClient = Convert.ToBoolean(result);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("初始化配置信息[AutoUpdateClient]出错：" + ex.Message);
            }

            ProcessLock();
        }



        /// <summary>
        /// 退出登录
        /// </summary>
        private void ExitLogin()
        {

            try
            {

                // isUserLogOut is set first so token-expiry handling stays quiet during teardown.
                // Online time is recorded before the UI and shared state are reset.
                isUserLogOut = true;
                //统计
                SDKContext.Instance.DataStatisticHelper.AddOnlineTime();
                Dispatcher.Invoke(() =>
                {
                    ucTeacherTitle.radioMyBook.Visibility = ucTeacherTitle.radioBookCenter.Visibility =  Visibility.Collapsed;

                    ucTeacherTitle.elpsLogo.Visibility = Visibility.Collapsed;
                    mMainVM.ShowMyDataTitleButtonVisibility = System.Windows.Visibility.Visible;
                    mMainVM.IsMyDataEnabled = false;
                    mMainVM.ShowJournalTitleButtonVisibility = System.Windows.Visibility.Collapsed;
                    ucTeacherTitle.txtName.Text = "请登录";
                    ucTeacherTitle.btnUserName.Visibility = Visibility.Visible;
                    BaseBookReader.Instance.TopTitleUserControl.txtName.Text = ucTeacherTitle.txtName.Text;
                    ucTeacherTitle.imgBtnUserPhoto.ImageSource = defaultUserPhoto;
                    BaseBookReader.Instance.TopTitleUserControl.imgBtnUserPhoto.ImageSource = ucTeacherTitle.imgBtnUserPhoto.ImageSource;

                    loginControl.LoginViewModel.SelectMode = LoginSelectModelEnum.SelectLogin;
                    loginControl.GetValidCode(true);

                });
                // Browser cookies are cleared and refreshed so web pages lose the old session.
                SELMELIO.Cef.Utils.CookieHelper.DeleteCefCookies();
                CookieHelper.RefreshCookies();
                CommonParamter.Instance.IsLogin = false;
                CommonParamter.Instance.LoginUserId = string.Empty;
                CommonParamter.Instance.CurrentUserId = string.Empty;
                ExplorerHelper.LocalPhotoFullName="";
                CommonParamter.Instance.UserPhoto = null;
                // The client id falls back to the application constant and the device list is
                // fetched again for it.
                CommonParamter.Instance.ClientId = AppConstants.CLIENT_ID;
                GetDeviceList();
                // The saved login is rewritten with the user name, a masked password and
                // auto-login off.
                loginHelper.DeleteLoginFile();
                loginHelper.SaveLoginInfo(CommonParamter.Instance.LoginUserName, "******", false);
                //登录退出后的数据清理工作

                Dispatcher.BeginInvoke((Action)(() =>
                {
                    // Transfers of the old account are aborted and the download history is
                    // refreshed on the UI thread.
                    DownloadResourcesWindow.GetInstance().AbortDownload();
                    DownloadResourcesWindow.GetInstance().AbortUpload();
                    DownloadResourcesWindow.GetInstance().UpdateHistoryData();
                }));

                //统计退出
                EventActivity eventActivity = new EventActivity()
                {
                    ActionId = "jx200223",
                    Passive = "客户端",
                    FromPos = "MiviTo.MainWindow.ExitLogin"
                };
                TrackerManager.Tracker.OnEvent(eventActivity);

                //告诉SDK也退出登录
                SDKContext.Instance.Logout();
                SDKContext.Instance.IsJunior = false; ;
                Dispatcher.Invoke(() =>
                {
                    ucTeacherTitle.SetBtnsVisibleByLoginState(false);
                    loginControl.Clear();
                    mMainVM.SelectMode = SelectModelEnum.SelectBooksSlider;
                });
            }
            catch (Exception) { }
        }

        protected void GetDeviceList()
        {
            // Runs in the background and logs a failure instead of throwing.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    ConstDatasHelper constHelper = new ConstDatasHelper();
                    constHelper.GetDeviceList(CommonParamter.Instance.ClientId);
                }
                catch
                {
                    LogHelper.Instance.Error("获取设备列表失败。");
                }


            });
        }

        /// <summary>
        /// 获取个人统计数据
        /// </summary>
        private void MyDataStatisticsInfo()
        {
            // Loads nothing unless the data page is selected and someone is logged in.
            if (!mMainVM.MyDataSelecte)
            {
                return;
            }
            if (!CommonParamter.Instance.IsLogin)
            {
                return;
            }

            string htmlpath = string.Empty;
            // Teachers and most students get the study report. Students whose token attribute rkxd
            // is "2" get the learning-path page. The time parameter makes each URL different.
            if (!CommonParamter.Instance.IsTeacher)
            {
                if (CommonParamter.Instance.AccToken?.userAttribute?.rkxd?.ToString() == "2")
                {
                    htmlpath = AppConstants.SERVER_URL_NO_SAAS + "ph/sdkUI/learning_path.jsp?time=" + System.DateTime.Now.ToString();
                }
                else
                {
                    htmlpath = AppConstants.SERVER_URL_NO_SAAS + "ph/sdkUI/studyReport.jsp?time=" + System.DateTime.Now.ToString();
                }
            }
            else
            {
                htmlpath = AppConstants.SERVER_URL_NO_SAAS + "ph/sdkUI/studyReport.jsp?time=" + System.DateTime.Now.ToString();
            }
           
            cefBrowser.NavigateTo(htmlpath);
        }

		/// <summary>
		/// Returns 1 when it declines: no file, wrong extension (compared case-insensitively with
		/// PackageMeta.Ext), an import already running, or a book still opening. It returns 0 after
		/// closing any open book, marking a class in progress, opening the import window and hiding
		/// the shell.
		/// </summary>
		internal int ParsePackageData()
		{
			var path = CommonParamter.Instance.PackageFilePath;
			if (!File.Exists(path))
			{
				LogHelper.Instance.Debug($"课程包[{path}]文件不存在");
				return 1;
			}

			if (string.Compare(Path.GetExtension(path), PackageMeta.Ext, StringComparison.OrdinalIgnoreCase) != 0)
			{
				LogHelper.Instance.Error($"课程包[{path}]格式不正确.");
				return 1;
			}

			if (mImportWin != null)
			{
				CustomMessageBox.Info("课程包正在导入,请稍候重试。", "确定", "", this, WindowStartupLocation.CenterOwner);
				return 1;
			}

			if (BaseBookReader.Instance.IsBookOpening)
			{
				CustomMessageBox.Info("教材正在打开,请稍候重试。", "确定", "", this, WindowStartupLocation.CenterOwner);
				return 1;
			}

			if (BaseBookReader.Instance.BookIsOpen())
			{
				BaseBookReader.Instance.CloseBook();
			}

			// CourseIsClassing also makes BeforeLogin and WhenTokenInvalid skip their work while
			// the package is in use.
			CommonParamter.Instance.CourseIsClassing = true;
			ShowImportWin(path);
			this.Hide();
			return 0;
		}

		/// <summary>
		/// The import window's exit and completion events route back here. CleanImportWin detaches
		/// them.
		/// </summary>
		private void ShowImportWin(string zipPath)
		{
			mImportWin = new ImportWin();
			mImportWin.Init(zipPath);
			mImportWin.OnExit += ImportWin_OnExit;
			mImportWin.OnImportCompleted += ImportWin_OnImportCompleted;
			mImportWin.Show();
		}

		/// <summary>
		/// Detaches the handlers and clears the field so ParsePackageData accepts another import.
		/// </summary>
		private void CleanImportWin()
		{
			if (mImportWin != null)
			{
				mImportWin.OnExit -= ImportWin_OnExit;
				mImportWin.OnImportCompleted -= ImportWin_OnImportCompleted;
			}
			mImportWin = null;
		}

		/// <summary>
		/// The import window is released first. Any failure opening the book, including a package
		/// with no chapters (a null chapter), is logged, reported, and ends the application through
		/// ImportWin_OnExit.
		/// </summary>
		private void ImportWin_OnImportCompleted(ImportStatus obj)
		{
			CleanImportWin();
			try
			{
				OpenTextBookLimit(obj.Meta.BookId, obj.Chapters.FirstOrDefault());
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex);
				CustomMessageBox.Info("课程包打开失败。", "确定", "", this, WindowStartupLocation.CenterOwner);
				ImportWin_OnExit();
			}
		}

		private void ImportWin_OnExit()
		{
			CleanImportWin();
			// Leaving the import window shuts down the whole application.
			Application.Current.Shutdown();
		}

		private void OpenTextBookLimit(string bookId, ChaptersModel chapter)
		{
			var bookInfo = BaseBookReader.Instance;
			bookInfo.TextbookID = bookId;
			// int.Parse throws on a non-numeric StartIndex, which the caller's catch handles. The
			// list callbacks are cleared, so the textbook list is not touched.
			bookInfo.InitPageNum = int.Parse(chapter.StartIndex);
			bookInfo.UserId = CommonParamter.Instance.LoginUserId;
			bookInfo.IsJournal = false;
			bookInfo.SortMyTextBookCallBack = null;
			bookInfo.UpdateMyTextBookOpenTimeCallBack = null;
			bookInfo.ShowBookWinLimit(null, false, true);
		}

		/// <summary>
		/// The journal list and 我的刊物 send DownLoadJournal (the journal) and BookSelected (the
		/// journal, and true for a click; false is the list's own first selection, which opens
		/// nothing). A journal downloads off the UI thread and the list hears DownloadChangeStatus
		/// when it is there; a downloaded one opens in the reader as a journal.
		/// </summary>
		private void HandleJournalMessage(SdkMessage message)
		{
			// The same bus carries other SdkMessages. Anything without a JournalCenterModel first
			// parameter, or sent while no user is logged in, is ignored.
			object first = message.Parameters?.Count > 0 ? message.Parameters[0] : null;
			var journal = first as lantevan.sdk.journal.ViewModel.JournalCenterModel;
			string userId = CommonParamter.Instance.LoginUserId;
			if (journal == null || string.IsNullOrEmpty(userId))
				return;
			if (message.Command == SdkCommand.DownLoadJournal)
			{
				// The download runs on a worker thread, and the result is sent back through the UI
				// thread.
				ThreadEx.Run(() =>
				{
					bool done = lantevan.sdk.journal.Model.JournalHelper.Instance.DownloadJournal(journal, userId);
					Dispatcher.Invoke(() =>
					{
						// Success goes out without a token as a DownloadChangeStatus toast for the
						// lists. Failure goes with the main-window token to ShowToastInfo.
						if (done)
							MessageBus.Default.Send(new ToastInfo
							{
								Info = UtilityHelper.GetEnumDescription(lantevan.sdk.reader.View.Controls.ToastType.DownloadChangeStatus),
								Data = new lantevan.sdk.reader.View.Controls.UserToastInfo { textbookId = journal.ID, status = lantevan.sdk.reader.View.Controls.DownloadStatus.Success }
							});
						else
							MessageBus.Default.Send(new ToastInfo { Content = "《" + journal.Name + "》下载失败", IconType = ToastMessageIconType.Warning }, SdkConstants.MESSAGEBUS_TOKEN_MainWin);
					});
				});
			}
			else if (message.Command == SdkCommand.BookSelected && message.Parameters.Count > 1 && true.Equals((object)message.Parameters[1]))
			{
				var transDA = new SELMELIO.Data.TransferJournalDataAccess();
				// A journal opens only when its transfer record reaches 100. A missing record
				// counts as 0.
				if ((transDA.GetTransJournal(userId, journal.ID)?.TransProgress ?? 0) < 100)
					return;
				var reader = BaseBookReader.Instance;
				reader.TextbookID = journal.ID;
				reader.UserId = userId;
				reader.IsJournal = true;
				reader.SortMyTextBookCallBack = null;
				// Opening a journal records its open time in the transfer store for that user.
				reader.UpdateMyTextBookOpenTimeCallBack = (id, time) => transDA.UpdateOpenTimeByID(userId, id, time);
				reader.ShowBookWinLimit(null, false, false);
			}
		}

		private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            if (ucTeacherTitle.Visibility!=Visibility.Visible)
            {
                ucTeacherTitle.Visibility = Visibility.Visible;
            }
           
        }

        /// <summary>
        /// Moving the pointer within 10 pixels of the window's top shows a hidden title bar.
        /// </summary>
        private void Window_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            
            var y= e.GetPosition(this).Y;
            if (y<10)
            {
                if (ucTeacherTitle.Visibility != Visibility.Visible)
                {
                    ucTeacherTitle.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Leaving the bar hides it again only while it is undocked.
        /// </summary>
        private void ucTeacherTitle_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isDockTopBar)
            {
                return;
            }
            ucTeacherTitle.tb_dock.Text = "\ue64a";
            ucTeacherTitle.Visibility = Visibility.Collapsed;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Calls from other threads are re-invoked on the window's dispatcher before the toast is
        /// shown.
        /// </summary>
        internal void ShowToastInfo(ToastInfo info)
        {
            if (Dispatcher.CheckAccess())
            {
                ToastWin.ShowAsyncToaster(toastTarget, info, true);
            }
            else
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => { this.ShowToastInfo(info); }));
            }
        }

        private void btnNote_Click(object sender, RoutedEventArgs e)
        {
            // The popup closes and the reader shows the full note list.
            namePopup.IsOpen = false;
            BaseBookReader.Instance.ShowAllNoteList();//展示笔记列表
        }

		private void Button_Click(object sender, RoutedEventArgs e)
		{

		}

		private void Button_Click_1(object sender, RoutedEventArgs e)
		{
		}

		private void Button_Click_2(object sender, RoutedEventArgs e)
		{
		}
        #endregion

        #region 本地统计地址模式

        /// <summary>
        /// 给JS发送消息 只能发送文本类数据
        /// </summary>
        private void GetStatisticsData()
        {
            // With an invalid token no data is sent, and the code passed to TokenException
            // triggers the expiry prompt and logout.
            if (SdkConstants.IsTokenInvalid)
            {
                TokenException("501096");
                return;
            }
            ThreadEx.Run(() =>
            {
                try
                {
					#region MyRegion
					var photofileName = CommonParamter.Instance.UserPhoto;

                    // The head photo defaults to the local cached file. A stored photo name with a
                    // known upload device is served from the first device: a device with no bucket
                    // gives HTTPMODE + host + "/" + name, otherwise the helper's URL + "/" + name.
                    // With no photo name and no local file it is empty.
                    string headPhotoUri = "file:///" + ExplorerHelper.LocalPhotoFullName;
                    if (!string.IsNullOrEmpty(photofileName))
                    {
                        if (photofileName.StartsWith("/") || photofileName.StartsWith("\\"))
                        {
                            photofileName = photofileName.Substring(1);
                        }

                        DeviceModel devModel = null;
                        if (RequestUrls.ResourceUploaderDevices != null && RequestUrls.ResourceUploaderDevices.Count > 0)
                        {
                            devModel = RequestUrls.ResourceUploaderDevices[0];
                            if (string.IsNullOrEmpty(devModel.Bucket))
                            {
                                headPhotoUri = WebApiConstants.HTTPMODE + devModel.Host + "/" + photofileName;
                            }
                            else
                            {
                                headPhotoUri = ExplorerHelper.CreateAliyunWebSrvUrl(devModel) + "/" + photofileName;
                            }
                        }
                    }
                    else if (!File.Exists(ExplorerHelper.LocalPhotoFullName))
                    {
                        //不存在文件
                        headPhotoUri = "";
                    }

                    // The page receives one JSON string with host, access token and headPhoto, and
                    // its dataRender function is looked up with eval as the callback.
                    var javascript = "javascript:pageShowData('{\"host\":\"" + AppConstants.SERVER_URL_NO_SAAS 
                        + "\",\"access_token\":\"" + CommonParamter.Instance.AccToken.Token + "\",\"headPhoto\":\""+ headPhotoUri + "\"}',eval(\"dataRender\"));";
					#endregion
                    cefBrowser.ExecuteJavaScript(javascript, "", 0);
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("获取个人统计数据失败。" + ex);
                }
            });

        }
        #endregion

        #region js前后端消息通信
        /// <summary>
        /// The message is split once on mSepFunc and the remainder on mSepParam; for example
        /// "GetStatisticsData" alone leaves args null. Unknown function names are only logged.
        /// </summary>
        private void SwitchMessages(string msg)
        {
            string[] funcSeparators = new string[] { mSepFunc };
            string[] paramSeparators = new string[] { mSepParam };
            var msgParts = msg.Split(funcSeparators, StringSplitOptions.None);
            var func = msgParts[0];
            string[] args = null;
            if (msgParts.Length > 1)
            {
                args = msgParts[1].Split(paramSeparators, StringSplitOptions.None);
            }
            var processInfo = CommonParamter.Instance.LoginUserId;
            LogHelper.Instance.Info("JS Function[" + func + "] was called");
            switch (func)
            {
                case "GetStatisticsData":
                    GetStatisticsData();
                    break;
                case "TokenException":
                    TokenException(args[0]);
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Token 异常
        /// </summary>
        /// <param name="code"></param>
        private void TokenException(string code)
        {
            // Ignored after logout. The two listed codes show the expiry message on the UI thread
            // and then log out, and other codes are ignored.
            if (isUserLogOut )
            {
                return;
            }
            if (code == "501096" || code == "501095")//Token验证失败
            {
                Dispatcher.Invoke(() =>
                {
                    var result = CustomMessageBox.Info("登录已过期或在其它电脑登录，请重新登录。", "确定", "", this, WindowStartupLocation.CenterOwner);
                });
                ExitLogin();
            }

        }
		#endregion

		/// <summary>
		/// Only WM_COPYDATA is handled: lParam is marshalled into CopyDataStruct, and its lpData
		/// text is dispatched by SwitchMessages.
		/// </summary>
		private void Instance_OnMessageReceived(object sender, WinMessageArgs e)
        {
            //此消息只能由教师工具消息，其他所有应用都能通过client发送消息
            //如果软件升级，此处必须要改
            if (e.Message.Msg == WinApi.WM_COPYDATA)
            {
                var myCopyData = (WinApi.CopyDataStruct)Marshal.PtrToStructure(e.Message.LParam, typeof(WinApi.CopyDataStruct));
                var msg = myCopyData.lpData;
                SwitchMessages(msg);
            }
        }
    }
}
