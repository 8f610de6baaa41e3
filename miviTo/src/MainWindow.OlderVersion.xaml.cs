/*
 * A WPF main window that moves between pages by setting the view model's SelectMode. Pages that
 * need a signed-in user send the user to a login control, and mLoginBackSelectModel remembers
 * where to return afterwards. Loading the window hooks window messages, reads config flags and
 * builds the tray icon, then tries to log in automatically from stored credentials. Login success
 * clears isUserLogOut and isTokenInvalid, and ExitLogin sets isUserLogOut; these flags decide
 * whether token-expiry events prompt. An idle timer shows a lock window, and WM_COPYDATA text is
 * parsed into commands that feed the embedded browser or force a logout.
 */
using SELMELIO.Attributes;
using SELMELIO.Cef.Utils;
using SELMELIO.Controls;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.OsInfo;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.SelvaRa.View;
using SELMELIO.LantevanUtility;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.WinAPI;
using SELMELIO.Windows;
using miviTo.UserControls;
using miviTo.View;
using miviTo.ViewModel;
using Newtonsoft.Json;
using lantevan.sdk.books.View;
using lantevan.sdk.books.View.UserControls;
using lantevan.sdk.context;
using lantevan.sdk.core;
using lantevan.sdk.core.View.TextBookReader;
using lantevan.sdk.journal.UserControls;
using lantevan.sdk.reader.View.Textbook;
using lantevan.sdk.sdkContext;
using lantevan.sdk.utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;
using Application = System.Windows.Application;
using Message = System.Windows.Forms.Message;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;
using Point = System.Windows.Point;
using ProgressBar = System.Windows.Controls.ProgressBar;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace miviTo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 自动锁屏开关
        /// </summary>
        public static bool AutoLockClient { get; set; } = false;
        /// <summary>
        /// 提示教材在资源管理中更新 可106
        /// </summary>
        public static bool IsRemindSyncRes { get; set; } = true;
        /// <summary>
        /// 开机启动 可107
        /// </summary>
        public static bool AutoStartUp { get; set; } = true;
        /// <summary>
        /// 最小化到托盘 可108
        /// </summary>
        public static bool MinisizeToPallet { get; set; } = false;

        /// <summary>
        /// 教学端是否可自动升级
        /// </summary>
        public static bool AutoUpdateClient { get; set; } = true;        const int WM_SYSCOMMAND = 0x0112;
        /// <summary>
        /// Shared helper that BeforeLogin reads stored credentials from, that login success and
        /// password changes write to, and that ExitLogin deletes and overwrites.
        /// </summary>
        LoginHelper loginHelper = new LoginHelper();
        /// <summary>
        /// 当前登录token是否无效 弹出提示之后 此变量为true 登录成功之后变成false
        /// </summary>
        private bool isTokenInvalid = true;
        /// <summary>
        /// Static lock taken by WhenTokenInvalid, so that token-invalid notifications raised close
        /// together are handled one at a time and lead to a single prompt and logout.
        /// </summary>
        static object tipLocker = new object();
        /// <summary>
        /// 自动登录
        /// </summary>
        private bool isUserAutoLogin = false;
        /// <summary>
        /// 分割符
        /// </summary>
        private const string mSepFunc = "??<*>()??";
        /// <summary>
        /// SwitchMessages splits incoming text on mSepFunc into a function name and a parameter
        /// block, then splits the block on mSepParam. For example, "TokenException" + mSepFunc +
        /// "501096" gives the function "TokenException" with the parameters ["501096"].
        /// </summary>
        private const string mSepParam = "&&<*>&&";

        /// <summary>
        /// 用于多次读取本地升学考数据
        /// </summary>
        System.Timers.Timer dispatcherTimer;
        /// <summary>
        /// 系统托盘图标
        /// </summary>
        public System.Windows.Forms.NotifyIcon notifyIcon = null;
        /// <summary>
        /// View model used as DataContext; its SelectMode decides which page is visible, and almost
        /// every navigation step in this class writes to it.
        /// </summary>
        MainWindowViewModel mMainVM;
        /// <summary>
        /// 默认用户头像
        /// </summary>
        ImageSource defaultUserPhoto;
        string hostServer = string.Empty;
        /// <summary>
        /// 获取登录页返回之后到那个区域的变量
        /// </summary>
        SelectModelEnum mLoginBackSelectModel = SelectModelEnum.SelectMyBooks;
        /// <summary>
        /// 是否用户登出
        /// </summary>
        private bool isUserLogOut = false;
        /// <summary>
        /// Idle timer created by DispatcherKeyBord7Mous whose tick runs LockWindowFun; ProcessLock
        /// stops it and sets it to null when auto lock is off.
        /// </summary>
        DispatcherTimer mLockDispatcherTimer;
        /// <summary>
        /// Application-wide message filter registered through AddMessageFilter; its
        /// WhenUserActivedHandler calls UnLockWindow, and ProcessLock removes it when auto lock is
        /// turned off.
        /// </summary>
        GlobalHandler globalClick;
        /// <summary>
        /// The lock window currently on screen, or null; UnLockWindow uses the null check to ignore
        /// user activity when nothing is locked.
        /// </summary>
        LockWindow lockWindow;
        /// <summary>
        /// Page mode captured when the lock timer fires, so UnLockWindow can return to the same
        /// page.
        /// </summary>
        SelectModelEnum lastShowEnum;
        /// <summary>
        /// 绑定手机号 跳转修改密码页
        /// </summary>
        bool isGoToBindPhone = false;
        /// <summary>
        /// The constructor only wires the view model and event handlers and makes this the
        /// application's main window. Work that needs the window handle or loaded template parts
        /// waits for MainWindow_Loaded.
        /// </summary>
        public MainWindow()
        {
            this.InitializeComponent();
            Application.Current.MainWindow = this;
            mMainVM = new MainWindowViewModel();
            this.DataContext = mMainVM;
            this.Loaded += MainWindow_Loaded;
            this.StateChanged += MainWindow_StateChanged;
            this.SizeChanged += MainWindow_SizeChanged;
            this.Closing += MainWindow_Closing;
            wfhMainBrowser.IsVisibleChanged += WfhMainBrowser_IsVisibleChanged;
            this.ucTeacherTitle.btnUserName.Click += BtnUserName_Click;
            // Plain assignment rather than +=, so this replaces any callback the login control
            // already held.
            loginControl.LoginSuccessCallback = this.LoginSuccessCallback;
            loginControl.OnLoginMiniClick += LoginControl_OnLoginMiniClick;
            loginControl.OnLoginBackClick += LoginControl_OnLoginBackClick;
            myTextBooks.PlayAddOneActionHandler += this.PlayAddOneActionHandlerFuc;
            myTextBooks.OnAddTextbook += BtnAddTextBook_Click;
            this.textBookCenter.UserToLoginHandler += this.ActiveToLoginHandler;
            myJournal.OnAddTextbook += BtnAddTextBook_Click2;
            // The reader reports each open attempt here; HideMain hides the main window only when
            // the open succeeded.
            BaseBookReader.Instance.NotifyOpenBookReusltCallBack += this.HideMain;
            this.userinfoControl.WhenBackToMainWindowHandler += this.UserinfoBack;
            this.userinfoControl.WhenUserinfoUpdateHandler += this.UpdateUserInfoProcess;
            CommonParamter.WhenAppStyleChanagedHandler += this.ApplyNewStyle;
        }
        /// <summary>
        /// 界面激活需要登录区域 未登录 跳转到登录界面
        /// </summary>
        private void ActiveToLoginHandler(object sender, EventArgs e)
        {
            // When the user is not logged in, the books center becomes the return target, the
            // login page is shown and a fresh verify code is requested. A logged-in user sees no
            // change.
            if (!CommonParamter.Instance.IsLogin)
            {
                this.mLoginBackSelectModel = SelectModelEnum.SelectBooksCenter;
                this.mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                RefreshVerifyCode();
            }
        }

        /// <summary>
        /// 刷新登录页面验证码
        /// </summary>
        private void RefreshVerifyCode()
        {
            // The request is queued on the dispatcher instead of called inline, so it runs after
            // the caller has finished switching SelectMode to the login page.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.loginControl.GetValidCode(true);
            }));
        }

        /// <summary>
        /// Sets the maximize/restore button glyph to one of two strings according to the new window
        /// state, and refreshes the data page browser when it becomes visible again.
        /// </summary>
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            if (this.WindowState == WindowState.Maximized)
            {
                this.mMainVM.MaximizedNormalImage = "\xe62b";
            }
            else
            {
                this.mMainVM.MaximizedNormalImage = "\xe60f";
            }

            // 在窗口显示的状态下进行刷新数据
            if (this.Visibility == Visibility.Visible && this.WindowState != WindowState.Minimized && mMainVM.MyDataSelecte)
            {
                // The reload runs only when the window is visible, not minimized, and on the data
                // page (MyDataSelecte). Restoring a minimized window on that page therefore
                // reloads its content.
                this.cefBrowser.Browser?.Reload();
            }
        }

        /// <summary>
        /// Sets opacity to 0 while minimized and to 1 otherwise. This runs before
        /// base.OnStateChanged, which raises the StateChanged event that MainWindow_StateChanged
        /// handles.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            switch (this.WindowState)
            {
                case WindowState.Normal:
                    this.Opacity = 1;
                    break;
                case WindowState.Maximized:
                    this.Opacity = 1;
                    break;
                case WindowState.Minimized:
                    this.Opacity = 0;
                    break;
            }

            base.OnStateChanged(e);
        }

        /// <summary>
        /// Startup sequence: capture the default photo, hook messages, read config (which also
        /// starts the lock timer), build the tray icon and try an automatic login. The order
        /// matters, because BeforeLogin relies on the login control and config already being set
        /// up.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The title bar's original photo is kept so that ExitLogin can put it back after a
            // user photo has been shown.
            this.defaultUserPhoto = this.ucTeacherTitle.imgBtnUserPhoto.ImageSource;
            this.Hide();
            this.Show();

            // Removing before adding keeps one subscription on the singleton WndProcHelper if
            // Loaded is raised more than once.
            WndProcHelper.Instance.OnMessageReceived -= Instance_OnMessageReceived;
            WndProcHelper.Instance.OnMessageReceived += Instance_OnMessageReceived;

            //挂系统消息处理
            HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            // The hook needs the native handle, which WindowInteropHelper can supply here because
            // the window has been loaded and shown.
            source.AddHook(WndProc);

            // Only a TextBookReader exposes ExitReaderSyncDataCallBack, so the type test guards
            // the cast; other reader types get no sync-on-close callback.
            if (BaseBookReader.Instance is TextBookReader)
            {
                ((TextBookReader)BaseBookReader.Instance).ExitReaderSyncDataCallBack = this.ExitReaderSysData;
            }

            this.namePopup.PlacementTarget = this.ucTeacherTitle.txtName;

            //初始化系统托盘
            InitNotifyIcon();
            // Starts on the books title page; later navigation is driven by login state and
            // mLoginBackSelectModel.
            this.mMainVM.SelectMode = SelectModelEnum.SelectBookTitle;

            LoadConfig();

            // BeforeLogin runs after LoadConfig and the tray setup, and may start an asynchronous
            // auto login.
            BeforeLogin();
            BaseBookReader.Instance.OnCloseBook += Instance_OnCloseBook;
            BaseBookReader.Instance.SetOwnerVisibilityCallBack = this.SetOwnerVisibilityCallBack;

            // The static SdkConstants event is detached first so repeated loads do not attach
            // WhenTokenInvalid twice.
            SdkConstants.WhenTokenInvalidHandler -= WhenTokenInvalid;
            SdkConstants.WhenTokenInvalidHandler += WhenTokenInvalid;
        }
        /// <summary>
        /// Handles the SDK's token-invalid event at most once per session. isTokenInvalid starts
        /// true and is cleared only by LoginSuccessCallback, so events before the first login are
        /// ignored; ExitLogin sets isUserLogOut, so later events return early. The handler detaches
        /// itself while working so nested raises cannot stack, and the finally block reattaches it.
        /// </summary>
        private void WhenTokenInvalid(object sender, EventArgs e)
        {
            // Cheap check outside the lock; it is repeated inside the lock because another caller
            // may have handled the event while this one waited.
            if (isUserLogOut || isTokenInvalid)
            {
                return;
            }
            lock (tipLocker)
            {
                bool expired = false;
                try
                {
                    // 弹出提示 标识为 token已失效
                    SdkConstants.WhenTokenInvalidHandler -= WhenTokenInvalid;
                    // The second check handles a racing caller that already set isTokenInvalid;
                    // returning here still passes through finally, with expired false, so the
                    // handler is only reattached.
                    if (isUserLogOut || isTokenInvalid)
                    {
                        return;
                    }

                    isTokenInvalid = true;
                    expired = true;
                    // Queued UI work: minimize the reader overlay if a book is open or opening,
                    // bring the main window forward, then close any open book.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        if (BaseBookReader.Instance.BookIsOpen() || BaseBookReader.Instance.IsBookOpening)
                        {
                            BaseBookReader.Instance.TextbookOverlay_OnMinimize(null, null);
                        }
                        this.Show();
                        this.Activate();

                        if (BaseBookReader.Instance.BookIsOpen())
                        {
                            BaseBookReader.Instance.CloseBook(true);
                        }
                    }));
                }
                catch
                {

                }
                finally
                {
                    // The finally block runs right after the UI work is queued, not after it
                    // finishes. ExitLogin and the expiry message are shown only when this call is
                    // the one that set isTokenInvalid.
                    if (expired)
                    {
                        this.ExitLogin();
                        CustomMessageBox.Info("登录已过期或在其它电脑登录，请重新登录。", "确定", "", this, System.Windows.WindowStartupLocation.CenterOwner);
                    }
                    SdkConstants.WhenTokenInvalidHandler -= WhenTokenInvalid;
                    SdkConstants.WhenTokenInvalidHandler += WhenTokenInvalid;
                }
            }
        }

        /// <summary>
        /// Bottom row height is 15 in the normal state and 50 when maximized; minimizing leaves it
        /// unchanged.
        /// </summary>
        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            switch (this.WindowState)
            {
                case WindowState.Normal:
                    this.bottom.Height = 15;
                    break;
                case WindowState.Maximized:
                    this.bottom.Height = 50;
                    break;
            }
        }

        /// <summary>
        /// Setting isUserLogOut makes WhenTokenInvalid and TokenException ignore events during
        /// shutdown, and detaching the visibility handler stops statistics navigation while
        /// closing.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            this.isUserLogOut = true;
            this.wfhMainBrowser.IsVisibleChanged -= WfhMainBrowser_IsVisibleChanged;

            // Invoke rather than BeginInvoke, so the online time is recorded before closing
            // continues.
            this.Dispatcher.Invoke(new Action(() =>
            {
                SDKContext.Instance.DataStatisticHelper.AddOnlineTime();
            }));

        }

        /// <summary>
        /// Drags the borderless window while the left button is held; any exception from DragMove
        /// is swallowed so a failed drag does not affect the window.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    this.DragMove();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 登录界面最小化
        /// </summary>
        private void LoginControl_OnLoginMiniClick(object sender, EventArgs e)
        {
            // With minimize-to-tray on, the window is hidden, removed from the taskbar and the
            // tray icon is shown; NotifyIcon_MouseDoubleClick or the tray's Open item reverses
            // this. Otherwise it is an ordinary minimize.
            if (MinisizeToPallet)
            {
                this.Visibility = Visibility.Hidden;
                ShowInTaskbar = false;
                notifyIcon.Visible = true;
                return;
            }
            this.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// 登录界面返回
        /// </summary>
        private void LoginControl_OnLoginBackClick(object sender, EventArgs e)
        {
            // Leaving the login page always returns to the books title page, whatever
            // mLoginBackSelectModel holds.
            this.mMainVM.SelectMode = SelectModelEnum.SelectBookTitle;
        }

        /// <summary>
        /// 我的教材界面新增按钮
        /// </summary>
        private void BtnAddTextBook_Click(object sender, EventArgs e)
        {
            // Both add-textbook handlers log the same tracker event; this one opens the books
            // center and BtnAddTextBook_Click2 opens the journal center.
            SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "jx200168", Passive = "我的教材", FromPos = "MiviTo.MainWindow.BtnNewTextBook_Click" });
            this.mMainVM.SelectMode = SelectModelEnum.SelectBooksCenter;
        }
        private void BtnAddTextBook_Click2(object sender, EventArgs e)
        {
            SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "jx200168", Passive = "我的教材", FromPos = "MiviTo.MainWindow.BtnNewTextBook_Click" });
            this.mMainVM.SelectMode = SelectModelEnum.SelectJournalCenter;
        }

        /// <summary>
        /// 个人设置
        /// </summary>
        private void btnPersonal_Click(object sender, RoutedEventArgs e)
        {
            SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "jx200222", Passive = "客户端", FromPos = "melsaLin.btnPersonal_Click" });

            // A non-visitor without a bound phone, in editable mode, is sent to the bind-phone
            // subpage instead of personal info. isGoToBindPhone makes the next plain return from
            // the login control open password change. Removing before adding the return handler
            // keeps it attached once.
            if (!CommonParamter.Instance.IsBindPhone && !this.loginControl.isVisitorLogin && AppConstants.IsEditable)
            {
                CustomMessageBox.Info("请先绑定手机号", "确定", "", this, System.Windows.WindowStartupLocation.CenterOwner);
                this.isGoToBindPhone = true;
                this.mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                // Removing before adding keeps LoginControl_OnLoginReturnClick attached once
                // even when this branch runs repeatedly.
                this.loginControl.OnLoginReturnClick -= LoginControl_OnLoginReturnClick;
                this.loginControl.OnLoginReturnClick += LoginControl_OnLoginReturnClick;
                //跳到绑定手机号页面
                this.loginControl.LoginViewModel.SelectMode = LoginSelectModelEnum.SelectBindPhone;
                return;
            }

            // Normal path: close the name popup, show personal info and fill its fields from the
            // current user.
            this.namePopup.IsOpen = false;
            this.mMainVM.SelectMode = SelectModelEnum.SelectMyInfo;
            this.userinfoControl.SetUserInfoValue();
        }

        /// <summary>
        /// 点击了用户名
        /// </summary>
        private void BtnUserName_Click(object sender, RoutedEventArgs e)
        {
            // A click while logged out opens login, with my books as the return target; a click
            // while logged in opens the name popup instead.
            if (!CommonParamter.Instance.IsLogin)
            {
                this.mLoginBackSelectModel = SelectModelEnum.SelectMyBooks;
                this.mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                RefreshVerifyCode();
                return;
            }
            this.namePopup.IsOpen = true;
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Logout continues only while logged in and only when CustomMessageBox.Question
                // returns true; a false result leaves the session untouched.
                if (!CommonParamter.Instance.IsLogin)
                {
                    return;
                }
                bool cancel = CustomMessageBox.Question("请确认是否退出", "确定", "取消", null, System.Windows.WindowStartupLocation.CenterOwner);
                if (!cancel)
                {
                    return;
                }

                this.ExitLogin();
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("退出登录出错：" + ex.ToString());
            }
        }

        /// <summary>
        /// The radio button's Tag chooses the target. One-digit tags pick top-level title pages (0
        /// books, 1 journals, 2 my info) and two-digit tags pick subpages. Each case also sets
        /// mLoginBackSelectModel, so login can return to it. For example, "11" while logged out
        /// stores MyJournal and shows login; after login, LoginSuccessCallback goes to that journal
        /// page.
        /// </summary>
        private void Radio_Click(object sender, RoutedEventArgs e)
        {
            // we need to verify login, if not login , just to login, but pay attention to return info.
            RadioButton menu = sender as RadioButton;
            // Buttons without a Tag, and senders that are not RadioButtons, are ignored; unknown
            // tags fall through the switch and do nothing.
            if (menu == null || menu.Tag == null)
            {
                return;
            }
            switch (menu.Tag.ToString())
            {
                case "0":
                    this.mMainVM.SelectMode = SelectModelEnum.SelectBookTitle;
                    // Tags 0 and 1 always show the title page; only the later return target
                    // depends on login state.
                    mLoginBackSelectModel = CommonParamter.Instance.IsLogin ? SelectModelEnum.SelectBooksCenter : SelectModelEnum.SelectMyBooks;
                    break;
                case "1":
                    this.mMainVM.SelectMode = SelectModelEnum.SelectJournalTitle;
                    mLoginBackSelectModel = CommonParamter.Instance.IsLogin ? SelectModelEnum.SelectMyJournal : SelectModelEnum.SelectJournalCenter;
                    break;
                case "2":
                    if (!CommonParamter.Instance.IsLogin)
                    {
                        this.mLoginBackSelectModel = SelectModelEnum.SelectMyInfoTitle;
                        this.mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                        RefreshVerifyCode();
                    }
                    else
                    {
                        this.mMainVM.SelectMode = SelectModelEnum.SelectMyInfoTitle;
                        mLoginBackSelectModel = SelectModelEnum.SelectMyData;
                    }
                    break;
                // Subpage tags 01, 11 and 21 need login: the return target is set first, so a
                // logged-out click lands on that page after a successful login.
                case "01":
                    mLoginBackSelectModel = SelectModelEnum.SelectMyBooks;
                    if (!CommonParamter.Instance.IsLogin)
                    {
                        this.mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                        RefreshVerifyCode();
                    }
                    else
                    {
                        this.mMainVM.SelectMode = SelectModelEnum.SelectMyBooks;
                    }
                    break;
                case "02":
                    // Tags 02 and 12 open the public centers without a login check; 02 also
                    // reloads textbook data.
                    mLoginBackSelectModel = SelectModelEnum.SelectBooksCenter;
                    this.mMainVM.SelectMode = SelectModelEnum.SelectBooksCenter;
                    this.textBookCenter.InitTextbookData(true);
                    break;
                case "11":
                    mLoginBackSelectModel = SelectModelEnum.SelectMyJournal;
                    if (!CommonParamter.Instance.IsLogin)
                    {
                        this.mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                        RefreshVerifyCode();
                    }
                    else
                    {
                        this.mMainVM.SelectMode = SelectModelEnum.SelectMyJournal;
                    }
                    break;
                case "12":
                    mLoginBackSelectModel = SelectModelEnum.SelectJournalCenter;
                    this.mMainVM.SelectMode = SelectModelEnum.SelectJournalCenter;
                    break;
                case "21":
                    mLoginBackSelectModel = SelectModelEnum.SelectMyData;
                    if (!CommonParamter.Instance.IsLogin)
                    {
                        this.mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                        RefreshVerifyCode();
                    }
                    else
                    {
                        this.mMainVM.SelectMode = SelectModelEnum.SelectMyData;
                    }
                    break;
            }
        }

        /// <summary>
        /// Raised when the reader closes a book: the main window goes back to the taskbar and gets
        /// focus. If the SDK has flagged the token as invalid meanwhile, the user is logged out.
        /// </summary>
        private void Instance_OnCloseBook(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ShowInTaskbar = true;
                this.Show();
                this.Activate();
                if (SdkConstants.IsTokenInvalid)
                {
                    ExitLogin();
                }
            }));
        }

        /// <summary>
        /// 登录界面6个返回
        /// </summary>
        private void LoginControl_OnLoginReturnClick(object sender, EventArgs e)
        {
            // A null sender means a plain return: go to password change if the bind-phone path set
            // isGoToBindPhone, otherwise go to the remembered page. Any other sender logs the user
            // out and shows a fresh login page with a new verify code.
            if (sender == null)
            {
                if (this.isGoToBindPhone)
                {
                    this.isGoToBindPhone = false;
                    this.mMainVM.SelectMode = SelectModelEnum.SelectMyInfo;
                    this.userinfoControl.GoToChangePW();
                }
                else
                {
                    this.mMainVM.SelectMode = mLoginBackSelectModel;
                }
                return;
            }
            this.ExitLogin();
            this.mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
            RefreshVerifyCode();
        }

        /// <summary>
        /// 下载 并保存更新头像
        /// </summary>
        internal bool DownloadUserPhoto()
        {
            string photoSaveFullName;
            bool result = false;
            try
            {
                //调用接口头像文件的子文件夹+文件名
                string photoRelativeName = CommonParamter.Instance.UserPhoto;

                if (string.IsNullOrEmpty(photoRelativeName))
                {
                    return false;
                }
                // Only one leading separator is removed: "/photo/a.png" becomes "photo/a.png", and
                // the local file name is "a.png".
                if (photoRelativeName.StartsWith("/") || photoRelativeName.StartsWith("\\"))
                {
                    photoRelativeName = photoRelativeName.Substring(1);
                }

                //本地
                string localDir = Path.Combine(SdkConstants.SdkDirectory, "Data", "Users", CommonParamter.Instance.CurrentUserId);
                // Only the file name is kept locally, so two server paths ending in the same file
                // name share one local file.
                photoSaveFullName = Path.Combine(localDir, Path.GetFileName(photoRelativeName));//本地全路径，供转换图片直接使用
                //本地存在
                if (File.Exists(photoSaveFullName))
                {
                    //赋值本地用户头像地址
                    ExplorerHelper.LocalPhotoFullName = photoSaveFullName;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.ucTeacherTitle.imgBtnUserPhoto.ImageSource = ImageHelper.CreateBitmapImage(photoSaveFullName);
                    }));
                    //赋值本地用户头像地址
                    ExplorerHelper.LocalPhotoFullName = photoSaveFullName;
                    return true;
                }
                else
                {
                    //本地不存在且不为空  //下载到本地
                    TransferFileModel transModel = new TransferFileModel();
                    transModel.NewName = Path.GetFileName(photoRelativeName);
                    transModel.DestPath = Path.GetDirectoryName(photoSaveFullName);
                    // IsOverride is false, so the download targets the same folder and name as the
                    // cache check above.
                    transModel.IsOverride = false;
                    transModel.TransType = TransferType.Download;
                    transModel.DeviceFlag = DeviceFlags.File;
                    transModel.FileName = Path.GetFileName(photoRelativeName);
                    transModel.UrlPathName = photoRelativeName;
                    result = new TransFileCommonHelper().DownloadFile(transModel);

                    //更新ui
                    if (result)
                    {
                        //赋值本地用户头像地址
                        ExplorerHelper.LocalPhotoFullName = photoSaveFullName;
                        // After a successful download, the trimmed relative name is written back
                        // into CommonParamter.Instance.UserPhoto.
                        CommonParamter.Instance.UserPhoto = photoRelativeName;
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.ucTeacherTitle.imgBtnUserPhoto.ImageSource = ImageHelper.CreateBitmapImage(photoSaveFullName);
                        }));
                    }
                    return result;
                }
            }
            catch
            {
                // Any failure, including path or IO errors, reports false without logging.
                return false;
            }
        }

        /// <summary>
        /// 皮肤切换
        /// </summary>
        private void ApplyNewStyle(object sender, EventArgs e)
        {
            // Exactly one of the two header grids is visible: the normal grid for the default
            // style, the junior grid otherwise.
            if (this.ucTeacherTitle != null)
            {
                this.mMainVM.GridNormalVisibility = this.ucTeacherTitle.IsDefaultStyle ? Visibility.Visible : Visibility.Collapsed;
                this.mMainVM.GridJuniorVisibility = !this.ucTeacherTitle.IsDefaultStyle ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 修改个人信息后刷新界面.
        /// </summary>
        private void UpdateUserInfoProcess(object sender, EventArgs e)
        {
            // Reloads the textbook center on the UI thread, then downloads the photo on the
            // calling thread. Statistics are refreshed only when the data or my-info page is
            // showing.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.textBookCenter?.InitTextbookData(true);
            }));

            DownloadUserPhoto();

            if (mMainVM.SelectMode == SelectModelEnum.SelectMyData || mMainVM.SelectMode == SelectModelEnum.SelectMyInfoTitle)
            {
                GetStatisticsData();
            }
        }
        /// <summary>
        /// 返回主窗口
        /// </summary>
        private void UserinfoBack(object sender, EventArgs e)
        {
            // 返回之前在那个页面
            switch (mLoginBackSelectModel)
            {
                // The first switch moves to the title page of the remembered area; targets not
                // listed leave SelectMode unchanged.
                case SelectModelEnum.SelectMyBooks:
                    this.mMainVM.SelectMode = SelectModelEnum.SelectBookTitle;
                    break;
                case SelectModelEnum.SelectBooksCenter:
                    this.mMainVM.SelectMode = SelectModelEnum.SelectBookTitle;
                    break;
                case SelectModelEnum.SelectMyJournal:
                    this.mMainVM.SelectMode = SelectModelEnum.SelectJournalTitle;
                    break;
                case SelectModelEnum.SelectJournalCenter:
                    this.mMainVM.SelectMode = SelectModelEnum.SelectJournalTitle;
                    break;
                case SelectModelEnum.SelectMyData:
                    this.mMainVM.SelectMode = SelectModelEnum.SelectMyInfoTitle;
                    break;
            }

            // Invoke runs synchronously, so the style is reapplied and SelectMode ends on
            // mLoginBackSelectModel itself before the method returns.
            this.Dispatcher.Invoke(new Action(() =>
            {
                SDKContext.Instance.IniStyle();
                this.mMainVM.SelectMode = this.mLoginBackSelectModel;
            }));
            // For auto-login users who changed their password, the stored credentials are
            // rewritten with the new password so the next startup login still works.
            if (this.isUserAutoLogin)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (this.userinfoControl.IsUserModifyPw)
                    {

                        loginHelper.SaveLoginInfo(CommonParamter.Instance.LoginUserId, this.userinfoControl.UserPassword, true);
                    }
                }));
            }

        }

        /// <summary>
        /// 打开课本之后隐藏
        /// </summary>
        private void HideMain(bool result, string bookid, string msg)
        {
            // Only a successful open hides the window; a failed open leaves it visible.
            if (result)
            {
                this.Hide();
            }
        }
        /// <summary>
        /// Fades window opacity from `from` to `to` over 100 ms. HoldEnd keeps the final value
        /// after the animation ends. Invoke lets callers on any thread start it.
        /// </summary>
        private void StoryStart(double from, double to)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                DoubleAnimation doubleAnimation = new DoubleAnimation(from, to, new Duration(TimeSpan.FromMilliseconds(100)));
                doubleAnimation.AutoReverse = false;
                doubleAnimation.FillBehavior = FillBehavior.HoldEnd;
                System.Windows.Media.Animation.Storyboard storyboard = new System.Windows.Media.Animation.Storyboard();
                storyboard.Children.Add(doubleAnimation);

                System.Windows.Media.Animation.Storyboard.SetTarget(doubleAnimation, this);
                System.Windows.Media.Animation.Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(Window.OpacityProperty));
                storyboard.Begin();
            }));
        }

        /// <summary>
        /// 设置油页面的可视状态
        /// </summary>
        private void SetOwnerVisibilityCallBack(System.Windows.Visibility state)
        {
            // The reader asks for the owner's visibility: Hidden fades out 1→0, Visible fades in
            // 0→1, and Collapsed is ignored.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (state == System.Windows.Visibility.Hidden)
                {
                    StoryStart(1, 0);
                }
                else if (state == System.Windows.Visibility.Visible)
                {
                    StoryStart(0, 1);
                }
            }));
        }

        /// <summary>
        /// 教材关闭同步资源状态，更新封面图
        /// </summary>
        /// <param name="bookid">小黑板课本编码</param>
        private void ExitReaderSysData(string bookid)
        {
            // TryParse leaves rsr false when the config value is missing or not a boolean, which
            // turns the sync reminder off.
            bool.TryParse(SELMELIO.SelvaRa.Common.ConfigHelper.GetKeyValue(SELMELIO.SelvaRa.Common.ConfigHelper.RemindSyncResKeyName), out var rsr);

            if (CommonParamter.Instance.IsSeeMyBook && CommonParamter.Instance.GetInternetState && rsr)
            {
                // The sync check runs only when the my-books page is shown, the machine is online
                // and reminders are on.
                var syncResult = BaseBookReader.Instance.GettSyncRes(bookid);

                if (syncResult != null && syncResult.Item1)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // The name passed on is the text after the last '/' in BContent, so
                        // "a/b/c.zip" gives "c.zip"; the last argument is true when Item5 is not
                        // null.
                        myTextBooks?.AddOrUpdateDownLoadInfo("探索试", "修改资源", syncResult.Item6.BContent.Split('/').LastOrDefault(), syncResult.Item6, syncResult.Item5, syncResult.Item5 != null);
                    }));
                }
            }
        }

        #region 最小化至系统托盘
        /// <summary>
        /// 钩子处理系统消息
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {

            // The background-erase message is marked handled, so the default erase does not run.
            if (msg == 0x14)//WM_ERASEBKGND:
            {
                //背景擦除全屏擦除    
                handled = true;
            }
            // This one system command code is swallowed by returning zero with handled set; every
            // other message falls through with handled unchanged.
            if (msg == WM_SYSCOMMAND && wParam.ToInt32() == 0xF100)
            {
                handled = true;
                return IntPtr.Zero;
            }
            return hwnd;
        }

        /// <summary>
        /// 课本下载成功
        /// </summary>
        private void PlayAddOneActionHandlerFuc(object o, EventArgs e)
        {
            // Raised by the my-books control after a textbook download succeeds, to play the add
            // animation.
            TextbookDownloadAddOne();
        }
        /// <summary>
        /// Places an animated text block just right of the my-books button and starts its
        /// storyboard. The operation panel's origin is translated into the header grid, so a panel
        /// at x=300 with an 80-pixel-wide button gives a left margin of 380. Junior style uses the
        /// second header set and Storyboard2.
        /// </summary>
        private void TextbookDownloadAddOne()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Point point = new Point(0, 0);
                if (SDKContext.Instance.IsJunior)
                {
                    Point tranPoint = this.oprStackPanel.TranslatePoint(point, this.headGrid1);
                    this.textBlock1.Margin = new Thickness(tranPoint.X + this.radio_mybook.ActualWidth, 0, 0, 10);
                    Storyboard sb = (Storyboard)this.FindResource("Storyboard2");
                    sb.Begin();
                }
                else
                {
                    Point tranPoint = this.oprStackPanel.TranslatePoint(point, this.headGrid);
                    this.textBlock.Margin = new Thickness(tranPoint.X + this.radioMyBook.ActualWidth, 0, 0, 10);
                    Storyboard sb = (Storyboard)this.FindResource("Storyboard1");
                    sb.Begin();
                }
            }));
        }

        /// <summary>
        /// 初始化系统托盘
        /// </summary>
        private void InitNotifyIcon()
        {
            // Builds the tray icon, its Open/Exit menu and its double-click handler. The icon
            // stays hidden until minimize-to-tray shows it.
            notifyIcon = new System.Windows.Forms.NotifyIcon();
            notifyIcon.BalloonTipText = "云帆数字教材客户端";
            notifyIcon.Text = "云帆数字教材客户端";
            // The icon path is relative, so it resolves against the process's current directory; a
            // missing file throws out of InitNotifyIcon.
            notifyIcon.Icon = new System.Drawing.Icon($@"Resources\Images\czpt.ico");
            notifyIcon.Visible = false;
            //设置菜单项 
            System.Windows.Forms.ContextMenuStrip menu = new System.Windows.Forms.ContextMenuStrip();
            System.Windows.Forms.ToolStripMenuItem open = new System.Windows.Forms.ToolStripMenuItem();
            open.Text = "打开";
            open.Click += new EventHandler(toolStripMenuItemOpen_Click);
            System.Windows.Forms.ToolStripMenuItem close = new System.Windows.Forms.ToolStripMenuItem();
            close.Text = "退出";
            close.Click += new EventHandler(toolStripMenuItemClose_Click);
            //关联托盘控件 
            menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { open, close });
            notifyIcon.ContextMenuStrip = menu;
            //指定托盘双击事件 
            notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(NotifyIcon_MouseDoubleClick);
            //托盘气泡显示内容 
            notifyIcon.ShowBalloonTip(500);
        }
        #endregion

        /// <summary>
        /// 登录成功之后处理
        /// </summary>
        private void LoginSuccessCallback(DemoLoginModel loginmodel)
        {
            // A nonzero result from SDKContext.Login means failure: show a message and return to
            // login with a new verify code.
            if (SDKContext.Instance.Login(loginmodel.Code, loginmodel.UserId) != 0)
            {
                CustomMessageBox.Info("登录失败", "确定", "", null, System.Windows.WindowStartupLocation.CenterOwner);
                this.mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                RefreshVerifyCode();
                return;
            }

            // ***重要
            this.isUserLogOut = false;
            // Clearing both flags re-arms WhenTokenInvalid and TokenException for this session;
            // until this point they ignore token events.
            this.isTokenInvalid = false;

            this.isUserAutoLogin = loginmodel.AutoLogin;

            // The journal button appears only for teachers with journals enabled, and not for
            // visitor logins.
            if (    CommonParamter.Instance.IsJournalEnable && 
                    CommonParamter.Instance.IsTeacher)
            {
                // 刊物的按钮
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (!this.loginControl.isVisitorLogin)
                    {
                        this.mMainVM.ShowJournalTitleButtonVisibility = Visibility.Visible;
                    }
                }));
            }
            // Visitors get no data page; the header lines and data button are hidden, and
            // ExitLogin restores them.
            if (!CommonParamter.Instance.IsVisitorLogin)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // 数据分析的按钮
                    this.mMainVM.IsMyDataEnabled = true;
                }));
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.topLinegrid.Visibility = Visibility.Hidden;
                    this.topLinegrid1.Visibility = Visibility.Hidden;

                    this.mMainVM.ShowMyDataTitleButtonVisibility = Visibility.Collapsed;
                }));
            }

            // Marks the session start; ExitLogin and window closing call AddOnlineTime to record
            // the elapsed time.
            SDKContext.Instance.DataStatisticHelper.UserOnlineTime = DateTime.Now;//开始上线计时

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.userinfoControl.UserPassword = loginmodel.Password;
                this.userinfoControl.SetUserInfoValue();

                // The title bar shows a fixed visitor label or the user's display name; the
                // personal settings button is hidden for visitors.
                if (loginControl.isVisitorLogin)
                {
                    mMainVM.MyDataButtonVisibility = Visibility.Collapsed;
                    this.ucTeacherTitle.txtName.Text = "游客";
                    this.btnPersonal.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.ucTeacherTitle.txtName.Text = CommonParamter.Instance.UserShowName;
                    this.btnPersonal.Visibility = Visibility.Visible;
                }
            }));

            // Credentials are saved on a background task and only for non-visitors.
            Task.Factory.StartNew(() =>
            {
                if (!loginControl.isVisitorLogin)
                {
                    loginHelper.SaveLoginInfo(loginmodel.UserId, loginmodel.Password, loginmodel.AutoLogin);
                }
            });

            // Constants and the device list are refreshed in the background; GetStatisticsData
            // later reads the device list when building the photo URL.
            IniConstData();
            
            // First moves to the title page of the remembered area; visitors whose target is the
            // data page go to books instead.
            switch (mLoginBackSelectModel)
            {
                case SelectModelEnum.SelectMyBooks:
                    this.mMainVM.SelectMode = SelectModelEnum.SelectBookTitle;
                    break;
                case SelectModelEnum.SelectBooksCenter:
                    this.mMainVM.SelectMode = SelectModelEnum.SelectBookTitle;
                    break;
                case SelectModelEnum.SelectMyJournal:
                    this.mMainVM.SelectMode = SelectModelEnum.SelectJournalTitle;
                    break;
                case SelectModelEnum.SelectJournalCenter:
                    this.mMainVM.SelectMode = SelectModelEnum.SelectJournalTitle;
                    break;
                case SelectModelEnum.SelectMyData:
                    if (loginControl.isVisitorLogin)
                    {
                        this.mMainVM.SelectMode = SelectModelEnum.SelectBookTitle;
                    }
                    else
                    {
                        this.mMainVM.SelectMode = SelectModelEnum.SelectMyInfoTitle; 
                    }
                    break;
            }


            //判断是否绑定手机号
            if (CommonParamter.Instance.IsBindPhone)
            {
                //暂时显示默认的界面
                this.mMainVM.SelectMode = this.mLoginBackSelectModel;
            }
            else
            {
                //游客CommonConstVars.IsEditable判断
                if (!this.loginControl.isVisitorLogin && AppConstants.IsEditable)
                {
                    // Without a bound phone, non-visitors in editable mode are sent to bind-phone
                    // and the method returns early, so the photo download below is skipped. A
                    // later plain return goes to password change through isGoToBindPhone.
                    CustomMessageBox.Info("请先绑定手机号", "确定", "", this, System.Windows.WindowStartupLocation.CenterOwner);
                    this.isGoToBindPhone = true;
                    this.mMainVM.SelectMode = SelectModelEnum.SelectLoginWindow;
                    this.loginControl.OnLoginReturnClick -= LoginControl_OnLoginReturnClick;
                    this.loginControl.OnLoginReturnClick += LoginControl_OnLoginReturnClick;
                    //跳到绑定手机号页面
                    this.loginControl.LoginViewModel.SelectMode = LoginSelectModelEnum.SelectBindPhone;
                    return;
                }
                else
                {
                    // Visitors land on the books title page; everyone else goes to the remembered
                    // page.
                    if (CommonParamter.Instance.IsVisitorLogin)
                    {
                        this.mMainVM.SelectMode = SelectModelEnum.SelectBookTitle;
                    }
                    else
                    {
                        //否则跳转到之前页面
                        this.mMainVM.SelectMode = this.mLoginBackSelectModel;
                    }
                }
            }

            // The photo download runs in the background because DownloadUserPhoto may block on a
            // network transfer.
            Task.Factory.StartNew(() =>
            {
                DownloadUserPhoto();
            });
        }

        /// <summary>
        /// 刷新常用变量
        /// </summary>
        private void IniConstData()
        {
            // Fire-and-forget refresh: any exception is swallowed and the caller never waits on
            // it.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    ConstDatasHelper cdh = new ConstDatasHelper();
                    // UpdateConstsAsync is called without awaiting its result, so GetDeviceList
                    // may run before the constants are updated.
                    cdh.UpdateConstsAsync();

                    cdh.GetDeviceList(CommonParamter.Instance.ClientId);
                }
                catch
                {

                }
            });
        }

        /// <summary>
        /// 启动时登录
        /// </summary>
        private void BeforeLogin()
        {
            try
            {
                // Auto login is tried only when no session exists. Stored info is [0] user id, [1]
                // password, [2] auto-login flag; fewer than three entries means nothing is done.
                if (!CommonParamter.Instance.IsLogin)
                {
                    List<string> loginInfoFromLocal = loginHelper.GetLoginInfoFromLocal();
                    // After ExitLogin the stored entry holds a masked password and a false flag,
                    // so the next startup does not log in automatically.
                    if (loginInfoFromLocal == null || loginInfoFromLocal.Count < 3)
                    {
                        return;
                    }
                    //regName都等于regCode
                    string regName = loginInfoFromLocal[0];

                    string psw = loginInfoFromLocal[1];
                    CommonParamter.Instance.LoginPsw = psw;
                    // Convert.ToBoolean accepts only "True"/"False" text (case-insensitive);
                    // anything else throws, and the outer catch logs it.
                    bool autoLogin = Convert.ToBoolean(loginInfoFromLocal[2]);
                    isUserAutoLogin = autoLogin;
                    if (autoLogin)
                    {
                        loginControl.LoginViewModel.UserId = regName;
                        loginControl.LoginViewModel.Password = psw;
                        loginControl.LoginViewModel.AutoLogin = autoLogin;
                        // The verify code is fetched off the UI thread. Only status "500110"
                        // continues to GetUserInfoAsync, which runs on the UI thread; any other
                        // reply shows a retry message.
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                VerifyCodeRoot vco = PersonalInfoBaseViewModel.GetVerifyCode("");
                                if (vco != null && vco.statusCode == "500110")
                                {
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        this.loginControl.LoginViewModel.GetUserInfoAsync(regName, psw, vco.dataMap.verifyCode, vco.dataMap.v);
                                    }));
                                }
                                else
                                {
                                    CustomMessageBox.Info("获取验证码失败，请稍候重试", "确定", "", this, System.Windows.WindowStartupLocation.CenterOwner);
                                }
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Instance.Error("登录失败:" + ex?.ToString());
                            }
                        });
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("BeforeLogin出错！" + e.ToString());
            }
        }
        /// <summary>
        /// 读取config 参数
        /// </summary>
        private void LoadConfig()
        {
            try
            {
                // Each key is parsed in its own try block, so one bad value does not stop the
                // others. Missing or empty keys keep the property defaults. ProcessLock runs last
                // so it sees the AutoLockClient value just read.
                string isRemindSyncRes = ConfigHelper.GetKeyValue(ConfigHelper.RemindSyncResKeyName);
                if (!string.IsNullOrEmpty(isRemindSyncRes))
                {
                    IsRemindSyncRes = Convert.ToBoolean(isRemindSyncRes);
                }
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("初始化配置信息出错：" + e.Message);
            }
            try
            {
                string isAutoLock = ConfigHelper.GetKeyValue("IsAutoLock");
                if (!string.IsNullOrEmpty(isAutoLock))
                {
                    AutoLockClient = Convert.ToBoolean(isAutoLock);
                }
            }
            catch (Exception er)
            {
                LogHelper.Instance.Error("初始化配置信息[AutoLockClient]出错：" + er.Message);
            }

            try
            {
                string isMinisizeToPallet = ConfigHelper.GetKeyValue("MiniSizeToPallet");
                if (!string.IsNullOrEmpty(isMinisizeToPallet))
                {
                    MinisizeToPallet = Convert.ToBoolean(isMinisizeToPallet);
                }
            }
            catch (Exception er)
            {
                LogHelper.Instance.Error("初始化配置信息[MinisizeToPallet]出错：" + er.Message);
            }


            try
            {
                string autoUpdate = ConfigHelper.GetKeyValue("AutoUpdate");
                if (!string.IsNullOrEmpty(autoUpdate))
                {
                    AutoUpdateClient = Convert.ToBoolean(autoUpdate);
                }
            }
            catch (Exception er)
            {
                LogHelper.Instance.Error("初始化配置信息[AutoUpdateClient]出错：" + er.Message);
            }

            //读取配置项
            ProcessLock();
        }

        /// <summary>
        /// 登出
        /// </summary>
        private void ExitLogin()
        {
            try
            {
                // isUserLogOut is set first so token-invalid handlers stop reacting during the
                // rest of the logout.
                isUserLogOut = true;
                SDKContext.Instance.DataStatisticHelper.AddOnlineTime();
                // Title-bar and menu state is reset synchronously; the login control is set back
                // to its login subpage with a new verify code.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    
                    this.topLinegrid.Visibility = Visibility.Visible;
                    this.topLinegrid1.Visibility = Visibility.Visible;

                    this.mMainVM.ShowMyDataTitleButtonVisibility = Visibility.Visible;
                    this.mMainVM.IsMyDataEnabled = false;
                    this.mMainVM.ShowJournalTitleButtonVisibility = Visibility.Collapsed;

                    this.ucTeacherTitle.txtName.Text = "请登录";

                    this.ucTeacherTitle.imgBtnUserPhoto.ImageSource = defaultUserPhoto;
                    this.loginControl.LoginViewModel.SelectMode = LoginSelectModelEnum.SelectLogin;
                    this.loginControl.GetValidCode(true);
                }));
                // Browser cookies are cleared before the login state is reset, so the embedded
                // browser keeps no session from the old user.
                CookieHelper.DeleteCefCookies();
                CookieHelper.RefreshCookies();
                CommonParamter.Instance.IsLogin = false;
                CommonParamter.Instance.LoginUserId = string.Empty;
                CommonParamter.Instance.CurrentUserId = string.Empty;
                // The device list is refreshed in the background after the user ids are cleared.
                this.GetDeviceList();
                // The stored login is replaced by the user name with a masked password and auto
                // login off, which BeforeLogin then skips.
                this.loginHelper.DeleteLoginFile();
                this.loginHelper.SaveLoginInfo(CommonParamter.Instance.LoginUserName, "******", false);

                // Pending downloads and uploads are aborted and the transfer history is refreshed
                // on the UI thread.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    DownloadResourcesWindow.GetInstance().AbortDownload();
                    DownloadResourcesWindow.GetInstance().AbortUpload();
                    DownloadResourcesWindow.GetInstance().UpdateHistoryData();
                }));

                //数据监测记录登出
                SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "jx200223", Passive = "客户端", FromPos = "MiviTo.MainWindow.ExitLogin" });
                // The SDK logout comes after the tracker event, so the event is sent while the
                // session still exists.
                SDKContext.Instance.Logout();

                SDKContext.Instance.IsJunior = false;
                // Queued last: return to the books title page, switch the title buttons to
                // logged-out mode and clear the login form. Any exception in ExitLogin is
                // swallowed.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.mMainVM.SelectMode = SelectModelEnum.SelectBookTitle;
                    this.ucTeacherTitle.SetBtnsVisibleByLoginState(false);
                    this.loginControl.Clear();
                }));
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Background device-list refresh; failures are only logged, with no exception detail.
        /// </summary>
        protected void GetDeviceList()
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    ConstDatasHelper cdh = new ConstDatasHelper();
                    cdh.GetDeviceList(CommonParamter.Instance.ClientId);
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
            // Navigates the data browser only when the data page is selected and a user is logged
            // in.
            if (!mMainVM.MyDataSelecte || !CommonParamter.Instance.IsLogin)
            {
                return;
            }
            string url = string.Empty;
            // Students whose token attribute rkxd is "2" get the learning-path page; other
            // students and all teachers get the study report.
            if (!CommonParamter.Instance.IsTeacher)
            {
                if (CommonParamter.Instance.AccToken?.userAttribute?.rkxd?.ToString() == "2")
                {
                    // The current time is appended as a query value so each navigation uses a
                    // different URL.
                    url = AppConstants.SERVER_URL_NO_SAAS + "ph/sdkUI/learning_path.jsp?time=" + DateTime.Now.ToString();
                    
                }
                else
                {
                    url = AppConstants.SERVER_URL_NO_SAAS + "ph/sdkUI/studyReport.jsp?time=" + DateTime.Now.ToString();
                }
            }
            else
            {
                url = AppConstants.SERVER_URL_NO_SAAS + "ph/sdkUI/studyReport.jsp?time=" + DateTime.Now.ToString();
            }

            cefBrowser.NavigateTo(url);
        }

        /// <summary>
        /// Every time the browser host becomes visible, the statistics page is loaded again.
        /// </summary>
        private void WfhMainBrowser_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                this.MyDataStatisticsInfo();
            }
        }

        /// <summary>
        /// 托盘图标双击
        /// </summary>
        private void NotifyIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The taskbar entry comes back and the tray icon is hidden before deciding which
            // window to show.
            this.ShowInTaskbar = true;
            notifyIcon.Visible = false;
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                // With a book open, the reader is shown maximized and the main window stays
                // hidden; otherwise the main window is made visible.
                if (BaseBookReader.Instance != null && BaseBookReader.Instance.BookIsOpen())
                {
                    BaseBookReader.Instance.ShowInTaskbar = true;
                    BaseBookReader.Instance.WindowState = System.Windows.WindowState.Maximized;
                    BaseBookReader.Instance.Show();
                    BaseBookReader.Instance.Activate();
                    this.Hide();
                }
                else
                {
                    this.Visibility = System.Windows.Visibility.Visible;
                }
            }));

        }

        /// <summary>
        /// 托盘退出按钮事件
        /// </summary>
        private void toolStripMenuItemClose_Click(object sender, EventArgs e)
        {
            // The exit prompt is modal and topmost, owned by this window.
            lantevan.sdk.core.View.ExitTip tip = new lantevan.sdk.core.View.ExitTip();
            tip.Owner = (Window)this;
            tip.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // When ExitTip invokes the callback, the window is closed through a queued dispatcher
            // call, which raises Closing and records online time.
            tip.ExitHandleCallBack = (bool isCancel) => {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.Close();
                }));
            };
            tip.Topmost = true;
            tip.ShowDialog();
        }
        /// <summary>
        /// 托盘打开菜单按钮事件
        /// </summary>
        private void toolStripMenuItemOpen_Click(object sender, EventArgs e)
        {
            // The tray's Open item reuses the double-click path; null arguments are fine because
            // that handler does not read them.
            NotifyIcon_MouseDoubleClick(null, null);
        }

        #region 自动锁屏
        /// <summary>
        /// 自动锁屏处理
        /// </summary>
        public void ProcessLock()
        {
            // LockIntervalTime is in seconds: "600" locks after 10 minutes of timer run. When auto
            // lock is off, the timer and the message filter are both torn down and set to null.
            string strTime = SELMELIO.SelvaRa.Common.ConfigHelper.GetKeyValue("LockIntervalTime");
            if (AutoLockClient)
            {
                int intervalTime = 25 * 60;
                // A missing or invalid setting falls back to the 25-minute (1500 s) default.
                if (!int.TryParse(strTime, out intervalTime) || intervalTime <= 0)
                {
                    intervalTime = 25 * 60;
                }
                DispatcherKeyBord7Mous(intervalTime);
                return;
            }
            else
            {
                // Stopping and nulling the timer means DispatcherKeyBord7Mous creates a new one if
                // auto lock is turned on again.
                if (mLockDispatcherTimer != null)
                {
                    mLockDispatcherTimer.Stop();
                    mLockDispatcherTimer.IsEnabled = false;
                    mLockDispatcherTimer = null;
                }

                // The filter is removed from the message pump and unsubscribed, so user activity
                // no longer reaches UnLockWindow.
                if (globalClick != null)
                {
                    System.Windows.Forms.Application.RemoveMessageFilter(globalClick as System.Windows.Forms.IMessageFilter);
                    globalClick.WhenUserActivedHandler -= UnLockWindow;
                    globalClick = null;
                }
            }
        }

        /// <summary>
        /// Starts or restarts the lock countdown. An existing timer is stopped and given the new
        /// interval; otherwise a timer bound to this dispatcher is created with LockWindowFun as
        /// its tick. Restarting resets the countdown to the full interval.
        /// </summary>
        private void DispatcherKeyBord7Mous(int intervalTime)
        {
            if (mLockDispatcherTimer != null)
            {
                mLockDispatcherTimer.Stop();
                mLockDispatcherTimer.IsEnabled = false;
                mLockDispatcherTimer.Interval = TimeSpan.FromSeconds(intervalTime);
            }
            else
            {
                mLockDispatcherTimer = new DispatcherTimer(TimeSpan.FromSeconds(intervalTime),
                 DispatcherPriority.Normal, LockWindowFun, this.Dispatcher);
            }

            // The message filter is registered only once; later calls reuse it.
            if (globalClick == null)
            {
                globalClick = new GlobalHandler();
                System.Windows.Forms.Application.AddMessageFilter(globalClick as System.Windows.Forms.IMessageFilter);
                globalClick.WhenUserActivedHandler += UnLockWindow;
            }
            mLockDispatcherTimer.IsEnabled = true;
            mLockDispatcherTimer.Start();
        }
        /// <summary>
        /// 解锁窗口
        /// </summary>
        private void UnLockWindow(object sender, EventArgs e)
        {
            // Runs on each user-activity report and when the lock window closes. With no lock
            // showing it does nothing. Otherwise it closes the lock, restores the saved page and
            // restarts the countdown through ProcessLock.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (lockWindow == null)
                {
                    return;
                }
                // Close raises Closed, which calls UnLockWindow again; that queued call finds
                // lockWindow null and returns.
                lockWindow.Close();
                lockWindow = null;
                mMainVM.SelectMode = lastShowEnum;
                mLockDispatcherTimer.IsEnabled = true;
                ProcessLock();
            }));
        }
        /// <summary>
        /// 跳转到锁屏窗口
        /// </summary>
        private void LockWindowFun(object sender, EventArgs e)
        {
            // The current page is saved before the lock is queued, so unlocking can return to it.
            lastShowEnum = mMainVM.SelectMode;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // No lock is shown while the window is minimized or collapsed; the timer keeps
                // running.
                if (WindowState == WindowState.Minimized || Visibility == Visibility.Collapsed)
                {
                    return;
                }
                lockWindow = new LockWindow();
                lockWindow.Closed -= LockWindow_Closed;
                lockWindow.Closed += LockWindow_Closed;
                // Disabling the timer while locked prevents a second lock window from stacking on
                // the first.
                mLockDispatcherTimer.IsEnabled = false;             
                // Removing before adding keeps the unlock handler attached once per lock.
                globalClick.WhenUserActivedHandler -= UnLockWindow;
                globalClick.WhenUserActivedHandler += UnLockWindow;
                // ShowDialog runs a nested message loop until the lock window closes, so this
                // queued action finishes only after unlocking.
                lockWindow.ShowDialog();
            }));
        }

        /// <summary>
        /// Closing the lock window by any route goes through the same unlock path.
        /// </summary>
        private void LockWindow_Closed(object sender, EventArgs e)
        {
            UnLockWindow(null, null);
        }
        #endregion

        #region 系统单实例处理
        /// <summary>
        /// WM_COPYDATA messages sent to this window carry a command string in lpData; other
        /// messages are ignored.
        /// </summary>
        private void Instance_OnMessageReceived(object sender, WinMessageArgs e)
        {
            if (e.Message.Msg == WinApi.WmCopyData)
            {
                var copyData = (WinApi.CopyDataStruct)Marshal.PtrToStructure(e.Message.LParam, typeof(WinApi.CopyDataStruct));
                string message = copyData.lpData;

                this.SwitchMessages(message);
            }
        }

        /// <summary>
        /// 单实例消息
        /// </summary>
        /// <param name="msg"></param>
        private void SwitchMessages(string msg)
        {
            // The string is split on the separator fields. A message without mSepFunc leaves param
            // null, and unknown function names fall through the switch.
            string[] sepFunc = { mSepFunc };
            string[] sepParam = { mSepParam };
            string[] all = msg.Split(sepFunc, StringSplitOptions.None);
            string fun = all[0];
            string[] param = null;
            if (all.Length > 1)
            {
                param = all[1].Split(sepParam, StringSplitOptions.None);
            }
            string userId = SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.LoginUserId;
            SELMELIO.Logs.LogHelper.Instance.Info($"JS Function[{fun}] was called");
            switch (fun)
            {
                case "GetStatisticsData":
                    this.GetStatisticsData();
                    break;
                case "TokenException":
                    // TokenException reads param[0], so its message must include a parameter
                    // block.
                    this.TokenException(param[0]);
                    break;
            }
        }

        /// <summary>
        /// 获得用户个人统计数据
        /// </summary>
        private void GetStatisticsData()
        {
            // An invalid SDK token is treated as code "501096", which shows the expiry message and
            // logs the user out instead of sending data.
            if (SELMELIO.LantevanUtility.SdkConstants.IsTokenInvalid)
            {
                TokenException("501096");
                return;
            }
            ThreadEx.Run(() =>
            {
                try
                {
                    string photoRelativeName = CommonParamter.Instance.UserPhoto;
                    // The photo URL defaults to a file URL for the local photo. A server-relative
                    // name plus at least one uploader device switches it to a remote URL built
                    // from the first device.
                    string photoUrl = "file:///" + ExplorerHelper.LocalPhotoFullName;
                    if (!string.IsNullOrEmpty(photoRelativeName))
                    {
                        if (photoRelativeName.StartsWith("/") || photoRelativeName.StartsWith("\\"))
                        {
                            photoRelativeName = photoRelativeName.Substring(1);
                        }
                        DeviceModel deviceModel = null;
                        // With an empty Bucket the URL is HTTPMODE + host + "/" + name, so host
                        // "h" and "/p/a.png" give HTTPMODE + "h/p/a.png"; otherwise a helper
                        // builds the base URL.
                        if (RequestUrls.ResourceUploaderDevices != null && RequestUrls.ResourceUploaderDevices.Count > 0)
                        {
                            deviceModel = RequestUrls.ResourceUploaderDevices[0];
                            if (string.IsNullOrEmpty(deviceModel.Bucket))
                            {
                                photoUrl = WebApiConstants.HTTPMODE + deviceModel.Host + "/" + photoRelativeName;
                            }
                            else
                            {
                                photoUrl = ExplorerHelper.CreateAliyunWebSrvUrl(deviceModel) + "/" + photoRelativeName;
                            }
                        }
                    }
                    else
                    {
                        // With no server name and no local file, the page receives an empty photo
                        // URL.
                        if (!File.Exists(ExplorerHelper.LocalPhotoFullName))
                        {
                            photoUrl = "";
                        }
                    }

                    // Host, access token and photo URL are sent as a JSON object.
                    string pageData = JsonConvert.SerializeObject(new Dictionary<string, string>
                    {
                        { "host", AppConstants.SERVER_URL_NO_SAAS },
                        { "access_token", CommonParamter.Instance.AccToken.Token },
                        { "headPhoto", photoUrl }
                    });
                    // JsonConvert.ToString with '\'' turns the JSON into an escaped single-quoted
                    // JavaScript string, giving pageShowData('{...}', eval("dataRender")).
                    string jsFunc = "javascript:pageShowData(" + JsonConvert.ToString(pageData, '\'') + ",eval(\"dataRender\"));";
                    cefBrowser.ExecuteJavaScript(jsFunc);
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("获取个人统计数据失败。" + ex?.ToString());
                }
            });
        }

        /// <summary>
        /// token失效
        /// </summary>
        private void TokenException(string code)
        {
            // Ignored after logout; of all codes, only "501096" and "501095" trigger the expiry
            // message and logout.
            if (isUserLogOut)
            {
                return;
            }
            // 未处理之前进入处理流程
            if (code == "501096" || code == "501095")
            {
                // The message is shown synchronously on the UI thread, so logout starts only after
                // the user closes it.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    CustomMessageBox.Info("登录已过期或在其它电脑登录，请重新登录。", "确定", "", this, System.Windows.WindowStartupLocation.CenterOwner);
                }));
                ExitLogin();
            }
        }
        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            
        }


        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
        }
    }
}
