/*
 * Embeds a CEF browser in a WPF control and exchanges messages between the hosted web page and the
 * desktop application. When the control loads, it finds its parent window and hooks that window's
 * message procedure. It builds the start URL from a base address, the window handle, optional
 * module identity, agent data and the user token, then navigates to it. Messages posted from the
 * page are decoded into a tag and content and routed by tag to app actions, and results are sent
 * back by running named JavaScript functions in the focused frame. Load-state flags are exposed as
 * bindable properties, and closing can be vetoed by the page and cascades to popup windows.
 */
using System;
using SystemPlugin;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Xilium.CefGlue.WindowsForms;
using Xilium.CefGlue;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using MyMessageHub;
using Newtonsoft.Json.Linq;
using System.Windows.Threading;
using System.Threading;
using System.Collections.Concurrent;
using Rostrum.Entity;
using Rostrum.Util;
using System.ComponentModel;
using System.Windows.Interop;
using System.Windows.Forms.Integration;
using DigiBook;
using DigiBook.Entity;
using DigiBook.SDK.Context;
using WeldeRo;
using static VirtualWhiteboard.WBDataContext;
using Rostrum.Controls;
using System.Threading.Tasks;
using SELMELIO.Utilities;
using System.Windows.Forms;
using Rostrum.Base;
using Clipboard = System.Windows.Clipboard;
using Application = System.Windows.Application;
using UserControl = System.Windows.Controls.UserControl;
using Rostrum.BusinessContext;

namespace DesktopTool
{
    public partial class CefModuleBase : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by the setters of WebOnGoing, IsShowWeb and WebErr so bindings on this control
        /// (its own DataContext) refresh.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private static NLog.Logger logger = NLog.LogManager.GetLogger(typeof(CefModuleBase).FullName);
        /// <summary>
        /// 父窗体
        /// </summary>
        public Window ParetnWin;
        /// <summary>
        /// 当前候选焦点帧
        /// </summary>
        public CefFrame focusedCefFrame;

        /// <summary>
        /// Main frame from the most recent main-frame LoadEnd; until it is set, WM_SETFOCUS
        /// messages are ignored.
        /// </summary>
        protected CefFrame cefFrame;

        //HWND
        private HwndSource hWndSource;
        /// <summary>
        /// hWndSource is assigned in ParentWin_Loaded; the setHook handler and ParentWin_Closed
        /// read its Handle, so they rely on Loaded having run first.
        /// </summary>
        private HwndSourceHook hook;

        /// <summary>
        /// Starts true and only becomes false at the first LoadEnd; ReFresh sets it back to true.
        /// </summary>
        private bool m_WebOnGoing = true;
        /// <summary>
        /// web内容是否正在加载
        /// </summary>
        public bool WebOnGoing
        {
            get { return m_WebOnGoing; }
            set
            {
                m_WebOnGoing = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("WebOnGoing"));
            }
        }
        private bool m_IsShowWeb = false;
        /// <summary>
        /// web内容是否加载完成
        /// </summary>
        public bool IsShowWeb
        {
            get { return m_IsShowWeb; }
            set
            {
                m_IsShowWeb = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsShowWeb"));
            }
        }
        private bool m_WebErr = false;
        /// <summary>
        /// 是否页面加载失败
        /// </summary>
        public bool WebErr
        {
            get { return m_WebErr; }
            set
            {
                m_WebErr = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("WebErr"));
            }
        }
        /// <summary>
        /// 首页地址
        /// </summary>                
        public string Url;
        /// <summary>
        /// Start address from the constructor; ParentWin_Loaded appends the query parameters to it
        /// to build Url.
        /// </summary>
        protected string baseUrl = "";

        /// <summary>
        /// 如果是载入弹出窗口的url，则此属性不为空
        /// </summary>
        private string PopupUrl = string.Empty;

        /// <summary>
        /// Created with the control and hosted in wfhBrowser by Init; its Browser property stays
        /// null until the native browser exists, which is why most JavaScript calls check it first.
        /// </summary>
        public CefWebBrowser browser = new CefWebBrowser();
        //文件类型下载处理
        private GepCefDownloadHandler cefWebClientDownloadHandler;
        /// <summary>
        /// Set by the page tag IsNeedToClose and cleared by ConfirmClosingWindow; while true,
        /// ParetnWin_Closing cancels the close and asks the page instead.
        /// </summary>
        private bool CanNotClose;
        /// <summary>
        /// Counts open-book requests inside a one-second window so a quick repeat is dropped.
        /// </summary>
        private int ClickTimes;
        private LoadingWin loadingWin;
        /// <summary>
        /// Set in BeforePopup and consumed by the next BrowserCreated, which records that popup's
        /// window handle.
        /// </summary>
        private bool isPopingUp;
        private FrameWindow frameWindow;
        /// <summary>
        /// Derived classes may set this; a value other than None is appended to the state parameter
        /// in the start URL.
        /// </summary>
        protected enumModule ModeuleIdentity = enumModule.None;
        /// <summary>
        /// 打开的子窗体
        /// </summary>
        private List<IntPtr> listWinHandle = new List<IntPtr>();
        /// <summary>
        /// Only wiring that does not need the parent window happens here; the window lookup, hook
        /// and first navigation wait for Loaded.
        /// </summary>
        public CefModuleBase(string startUpSite)
        {
            InitializeComponent();
            DataContext = this;
            this.Loaded += ParentWin_Loaded;
            cefWebClientDownloadHandler = new GepCefDownloadHandler(browser);
            browser.DownloadHandler = cefWebClientDownloadHandler;

            baseUrl = startUpSite;

            // MessageHub handlers are registered per instance, so other modules reach this control
            // by name rather than by reference.
            MessageHub.Register("CloseParentWin", CloseParentWinEX);

            //设置PG密钥 - 授权秘钥
            MessageHub.Register("SetPGKey", o =>
            {
                // With no arguments the page function is called without parameters; otherwise the
                // first argument and GlobalData.Hwnd are passed as two quoted strings.
                string isJs = string.Format("SetPGKey()");
                if (o.Length > 0)
                {
                    string key = o[0].ToString();
                    string winHwnd = GlobalData.Hwnd;
                    isJs = string.Format("SetPGKey('{0}','{1}')", key, winHwnd);
                }
                if (browser.Browser != null)
                {
                    browser.ExecuteJavaScript(isJs, browser.Browser.GetFocusedFrame().Url, 0);
                    logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + isJs);
                }
                return true;
            });

            //是否在预览
            MessageHub.Register("winIsPreview", o =>
            {
                // Asks the page's focused frame to run winIsPreview(); nothing is returned to the
                // caller beyond true.
                string isJs = string.Format("winIsPreview()");
                if (browser.Browser != null)
                {
                    browser.ExecuteJavaScript(isJs, browser.Browser.GetFocusedFrame().Url, 0);
                    logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + isJs);
                }
                return true;
            });
        }
        /// <summary>
        /// Win32 WM_CLOSE message value, posted to a found window handle.
        /// </summary>
        const uint WM_CLOSE = 0x0010;

        /// <summary>
        /// Window hook added to the parent window in ParentWin_Loaded. It handles only two
        /// messages: page-to-host requests, routed by tag, and WM_SETFOCUS. It never sets handled,
        /// so WPF keeps processing every message, and it always returns IntPtr.Zero. Any exception
        /// in a branch is logged by the outer catch, and the remaining work for that message is
        /// skipped.
        /// </summary>
        public virtual IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                
                // lParam points to a CustomMsg structure whose lpData holds a JSON TagContent with
                // a tag naming the request and an optional content string.
                if (msg == MyMessageHub.Constant.WM_JSTOCSHARP) //收到js发来的消息
                {
                    var cm = new CustomMsg();
                    // Marshal.PtrToStructure copies the unmanaged structure into a new CustomMsg,
                    // and only its lpData string is deserialized.
                    var tagContent = JsonConvert.DeserializeObject<TagContent>(((CustomMsg)Marshal.PtrToStructure(lParam, cm.GetType())).lpData);
                    // The focused frame is fetched once per message and reused by the synchronous
                    // branches to target their JavaScript replies; an empty tag or no browser ends
                    // handling here.
                    focusedCefFrame = browser.Browser?.GetFocusedFrame();
                    if (string.IsNullOrEmpty(tagContent.tag) || focusedCefFrame == null)
                        return IntPtr.Zero;
                    // Tags are trimmed and lower-cased, and every comparison lower-cases its
                    // literal, so matching ignores case; for example " OpenBook " becomes
                    // "openbook" and matches "OpenBook".ToLower().
                    tagContent.tag = tagContent.tag.Trim().ToLower();
                    if (tagContent.tag == "getCefData".ToLower())
                    {
                        // Replies with the user's Uuid, Token and the RoleId of the first entry in
                        // UserAuths whose IsCurrentRole is true.
                        string isJs = string.Format("getCefData('{0}','{1}','{2}')", GlobalData.User.Uuid, GlobalData.User.Token, GlobalData.User.UserAuths.Find(ua => ua.IsCurrentRole).RoleId);
                        browser.ExecuteJavaScript(isJs, focusedCefFrame.Url, 0);
                        logger.Info("执行js方法：" + focusedCefFrame.Url + "-方法：" + isJs);
                    }
                    else if (tagContent.tag == "getUserBooksAll".ToLower())
                    {
                        // The callback receives an IAsyncResult from a delegate invocation;
                        // casting it to AsyncResult gives back the Func<int, string> so EndInvoke
                        // can return the book list string, which is escaped and passed to
                        // setUserBooksAll. The focused frame is read again inside the callback
                        // because the one from the outer message may have been disposed by then.
                        DigiSDKContext.GetMyTextBookListAsync(ar =>
                         {
                            try
                            {
                                    // Exceptions here, including from EndInvoke, are swallowed by
                                    // the empty catch, so the page gets no reply on failure.
                                    string s = ((ar as System.Runtime.Remoting.Messaging.AsyncResult).AsyncDelegate as Func<int, string>).EndInvoke(ar);
                                    string isJs = string.Format("setUserBooksAll('{0}')", EscapeJsString(s));
                                    if (browser.Browser != null)
                                    {
                                        focusedCefFrame = browser.Browser.GetFocusedFrame();
                                        browser.ExecuteJavaScript(isJs, focusedCefFrame.Url, 0);
                                        logger.Info("执行js方法：" + focusedCefFrame.Url + "-方法：" + isJs);
                                    }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        , 3); 
                    }
                    //查询用户所有教材（教材中心）
                    else if (tagContent.tag == "getUserBooks".ToLower())
                    {
                        DigiSDKContext.GetMyTextBookListAsync(ar =>
                        {
                            try
                            {
                            string s = ((ar as System.Runtime.Remoting.Messaging.AsyncResult).AsyncDelegate as Func<int, string>).EndInvoke(ar);
                            string isJs = string.Format("setUserBooks('{0}')", EscapeJsString(s));
                            if (browser.Browser != null)
                            {
                                focusedCefFrame = browser.Browser.GetFocusedFrame();
                                browser.ExecuteJavaScript(isJs, focusedCefFrame.Url, 0);
                                logger.Info("执行js方法：" + focusedCefFrame.Url + "-方法：" + isJs);
                            }
                            }
                            catch (Exception ex)
                            {
                                logger.Error(ex);
                            }
                        }
                        , 3);
                    }
                    else if (tagContent.tag == "OpenBook".ToLower() || tagContent.tag == "openGepBook".ToLower())
                    {
                        // Debounce. Each request increments ClickTimes and starts a new one-second
                        // timer that resets it to zero. A second request within that second sees
                        // ClickTimes 2 and returns, so two clicks 300 ms apart open the book once.
                        ClickTimes++;
                        DispatcherTimer timer = new DispatcherTimer();
                        timer.Interval = new TimeSpan(0, 0, 0, 1);
                        timer.Tick += delegate(object s, EventArgs e1)
                        {
                            timer.IsEnabled = false;
                            ClickTimes = 0;
                        };
                        timer.IsEnabled = true;

                        // This early return skips the frame disposal at the end of the message
                        // branch.
                        if (ClickTimes > 1)
                        {
                            return IntPtr.Zero;
                        }
                        logger.Info("打开教材：" + tagContent.content);
                        // content is JSON describing the book; it is passed with OpenWay.Readera
                        // to the SwitchBookShelf handler.
                        TeachInfoModel t = JsonConvert.DeserializeObject<TeachInfoModel>(tagContent.content);
                        MessageHub.Execute("SwitchBookShelf", t, OpenWay.Readera);
                    }
                    else if (tagContent.tag == "gepBook".ToLower())//教学专用：打开GEP格式教材的处理
                    {
                        MessageHub.Execute("SwitchBookShelf", BookShelfType.GEPBookShelf);
                    }
                    else if (tagContent.tag.ToLower() == "toMyBookShelf".ToLower())
                    {
                        MessageHub.Execute("SwitchBookShelf", BookShelfType.MyBookShelf);
                    }
                    else if (tagContent.tag == "InfoModified".ToLower())
                    {
                        // content "2" means the unified authorization token has expired, per the
                        // log text; only a Yes answer to the dialog triggers Relogin with false.
                        // content "1" runs the after-forgot-password handler. Other values do
                        // nothing.
                        if (tagContent.content == "2")
                        {
                            logger.Info("统一授权token失效");
                            var r = MessageBoxWindow.DgShow("用户身份信息已过期", "请重新登录", null, DialogMode.Warning, DialogSize.Normal);                            
                            if (r == Rostrum.Controls.DialogResultEx.Yes)
                                MessageHub.Execute("Relogin",false);                          
                        }
                        else if (tagContent.content == "1")
                        {
                            MessageHub.Execute("AterForgetPWD");
                        }
                    }
                    else if (tagContent.tag == "closeWindow".ToLower())
                    {
                        ParetnWin.Close();
                    }
                    else if (tagContent.tag == "OutofService".ToLower())
                    {
                        CommonHelper.MsgBoxCreate(tagContent.content);
                    }
                    else if (tagContent.tag == "OpenNewWindow".ToLower()) { MessageHub.Execute("WebForOpenNewWindow", tagContent.content); }
                    else if (tagContent.tag == "resource_center_share".ToLower()) { MessageHub.Execute("ResCenterNav", tagContent.content, "forceReloadWindow"); return IntPtr.Zero; } //打开资源中心
                    else if (tagContent.tag == "getUserAllBooks".ToLower())
                    {
                        // Same pattern as getUserBooks but through the R variant with argument 0.
                        // Here the try covers only the JavaScript call, so a failure in EndInvoke
                        // is not caught inside the callback.
                        DigiSDKContext.GetMyTextBookListAsyncR(ar =>
                        {
                            string s = ((ar as System.Runtime.Remoting.Messaging.AsyncResult).AsyncDelegate as Func<int, string>).EndInvoke(ar);
                            string isJs = string.Format("setUserAllBooks('{0}')", EscapeJsString(s));
                            if (browser.Browser != null)
                            {try
                                {
                                focusedCefFrame = browser.Browser.GetFocusedFrame();
                                browser.ExecuteJavaScript(isJs, focusedCefFrame.Url, 0);
                                logger.Info("执行js方法：" + focusedCefFrame.Url + "-方法：" + isJs);
                                }
                                catch(Exception ex)
                                {
                                logger.Error(ex);
                                }
                            }
                        }
                        , 0);
                    }
                    else if(tagContent.tag == "getMethodNameList".ToLower())
                    {
                        // Sends the list from CefMethod.GetList() to the page as JSON inside a
                        // single-quoted JavaScript string.
                        string content = JsonConvert.SerializeObject(CefMethod.GetList());
                        string isJs = string.Format("SetMethodNameList('{0}')", content);
                        if (browser.Browser != null)
                        {
                            browser.ExecuteJavaScript(isJs, focusedCefFrame.Url, 0);
                            logger.Info("执行js方法：" + focusedCefFrame.Url + "-方法：" + isJs);
                        }
                    }
                    else if (tagContent.tag == "IsNeedToClose".ToLower())
                    {
                        // Only arms the close veto; the page later releases it with
                        // ConfirmClosingWindow.
                        CanNotClose = true;
                    }
                    else if (tagContent.tag == "ConfirmClosingWindow".ToLower())
                    {
                        // The flag is cleared before Close so that ParetnWin_Closing lets this
                        // close go through; content other than "1" only releases the veto.
                        CanNotClose = false;
                        if (tagContent.content == "1")
                            ParetnWin.Close();
                    }
                    else if (tagContent.tag.ToLower() == "task_center".ToLower())
                    {
                        MessageHub.Execute("OpenTask_center", tagContent.content);
                    }
                    else if (tagContent.tag.ToLower() == "openNewWindowWithData".ToLower())
                    {
                        MessageHub.Execute("WebWithDataOpenNewWindow", tagContent.content);
                    }
                    else if (tagContent.tag.ToLower() == "SaveCase".ToLower())
                    {
                        // Resource_center and ClassPrepare first navigate to their centre with an
                        // empty argument. Every case saves the current Url through SaveParentWin
                        // and then closes the parent window.
                        if (tagContent.content.ToLower() == "Resource_center".ToLower())
                        {
                            MessageHub.Execute("ResCenterNav", "");
                            MessageHub.Execute("SaveParentWin", Url);
                        }
                        else if (tagContent.content.ToLower() == "ClassPrepare".ToLower())
                        {
                            MessageHub.Execute("LessonCenterNav", "");
                            MessageHub.Execute("SaveParentWin", Url);
                        }
                        else
                        {
                            MessageHub.Execute("SaveParentWin", Url);
                        }
                        ParetnWin.Close();
                    }
                    else if (tagContent.tag.ToLower() == "OpenCloudPreview".ToLower())
                    {
                        MessageHub.Execute("OpenCloudPreview",tagContent.content);
                    }
                    else if (tagContent.tag.ToLower() == "OpenTaskPreview".ToLower())
                    {
                        MessageHub.Execute("OpenTaskPreview", tagContent.content);
                    }
                    else if (CefMethod.IsMatch(CefMethod.CefMethods.setWindow, tagContent.tag))//资源中心窗口操作
                    {
                        // "Minimize" minimizes, "Normal" shows, activates and restores the window,
                        // and any other value, including null, closes it.
                        if (tagContent.content == "Minimize")
                        {
                            ParetnWin.WindowState = WindowState.Minimized;
                        }
                        else if (tagContent.content == "Normal")
                        {
                            ParetnWin.Show();
                            ParetnWin.Activate();
                            ParetnWin.WindowState = WindowState.Normal;
                            logger.Debug("setWindow:" + tagContent.content);
                        }
                        else
                        {
                            ParetnWin.Close();
                        }
                    }
                    else if (tagContent.tag == "OpenResPreview".ToLower())
                    {
                        MessageHub.Execute("OpenResPreview", tagContent.content);
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "CloseResPreview".ToLower())
                    {
                        MessageHub.Execute("CloseResPreview");
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "readClipboard".ToLower())
                    {
                        // Clipboard text is read through Windows Forms and embedded in a
                        // single-quoted JavaScript call.
                        string s = System.Windows.Forms.Clipboard.GetText();
                        // Backslashes are doubled first so the backslashes added by the later
                        // replacements are not doubled again; for example a\b'c becomes a\\b\'c,
                        // and a line break becomes the two characters \n.
                        s = s.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
                        string isJs = string.Format("readClipboard('{0}')", s);
                        if (browser.Browser != null)
                        {
                            browser.ExecuteJavaScript(isJs, focusedCefFrame.Url, 0);
                            logger.Info("执行js方法：" + focusedCefFrame.Url + "-方法：" + isJs);
                        }
                    }
                    //设置或取消设置hook
                    else if (CefMethod.IsMatch(CefMethod.CefMethods.setHook, tagContent.tag))
                    {
                        // "0" stops the hook and removes this window's handle string from
                        // GlobalData.Prlist. "1" registers the handle once, tells the page via
                        // SetHWndSource and stores it in GlobalData.Hwnd. Other values do nothing.
                        if (tagContent.content == "0")
                        {
                            VirtualWhiteboard.ViewModels.HelperMethod.Hook_Clear();

                            if (GlobalData.Prlist.Find(c => c == hWndSource.Handle.ToString()) != null)
                            {
                                GlobalData.Prlist.Remove(hWndSource.Handle.ToString());
                            }
                        }
                        else if (tagContent.content == "1")
                        {
                            // Prlist stores handles as decimal strings, so the lookup compares
                            // hWndSource.Handle.ToString() text.
                            if (GlobalData.Prlist.Find(c => c == hWndSource.Handle.ToString()) == null)
                            {
                                GlobalData.Prlist.Add(hWndSource.Handle.ToString());
                                
                                string isJs = string.Format("SetHWndSource()");
                                string hWndSourceHandle = hWndSource.Handle.ToString();
                                isJs = string.Format("SetHWndSource('{0}')", hWndSourceHandle);
                                if (browser.Browser != null)
                                {
                                    browser.ExecuteJavaScript(isJs, browser.Browser.GetFocusedFrame().Url, 0);
                                    logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + isJs);
                                }
                                GlobalData.Hwnd = hWndSource.Handle.ToString();
                            }

                            // Called on every "1" request, including when the handle was already
                            // in Prlist.
                            VirtualWhiteboard.ViewModels.HelperMethod.Hook_Start();
                        }
                    }
                    else if (CefMethod.IsMatch(CefMethod.CefMethods.openBrowUrl, tagContent.tag))
                    {
                        // Only content starting with "http", in any case, is passed to
                        // Process.Start, which opens it with the system's default handler.
                        if (tagContent.content != null && tagContent.content.ToLower().StartsWith("http"))
                            System.Diagnostics.Process.Start(tagContent.content);
                    }
                    else if (CefMethod.IsMatch(CefMethod.CefMethods.getLocalStorage, tagContent.tag))
                    {
                        if (tagContent.content != null)
                        {
                            string content = null;
                            // A missing key leaves content null, which EscapeJsString turns into
                            // an empty string, so the page receives '' for unknown keys.
                            if (GlobalData.CurrentUserSettings.Setting.DicWebStorage.ContainsKey(tagContent.content))
                                content = GlobalData.CurrentUserSettings.Setting.DicWebStorage[tagContent.content]?.ToString();
                            string isJs = string.Format("LocalStorageToWeb('{0}','{1}')", EscapeJsString(tagContent.content), EscapeJsString(content));
                            if (browser.Browser != null)
                            {
                                browser.ExecuteJavaScript(isJs, focusedCefFrame.Url, 0);
                                logger.Info("执行js方法：" + focusedCefFrame.Url + "-方法：" + isJs);
                            }
                        }
                    }
                    else if (CefMethod.IsMatch(CefMethod.CefMethods.saveLocalStorage, tagContent.tag))
                    {
                        if (tagContent.content != null)
                        {
                            // content is a JSON object; each property overwrites or adds the same
                            // key in DicWebStorage, and keys not mentioned are kept.
                            Dictionary<string, object> dicOut = JsonConvert.DeserializeObject<Dictionary<string, object>>(tagContent.content);
                            foreach (KeyValuePair<string, object> item in dicOut)
                            {
                                GlobalData.CurrentUserSettings.Setting.DicWebStorage[item.Key] = item.Value;
                            }
                            // Persists the whole settings object for the current user after the
                            // merge.
                            UserSettingHelper.Instance.MakeSetting(GlobalData.User.Uuid, GlobalData.CurrentUserSettings.Setting, true);
                        }
                    }
                    else if (CefMethod.IsMatch(CefMethod.CefMethods.SwitchTitleBarMode, tagContent.tag))
                    {
                        // Only applies when the parent is a FrameWindow; "restore", in any case,
                        // passes false to HideOrShowTitleBar, and anything else, including null,
                        // passes true.
                        if (ParetnWin is FrameWindow)
                        {
                            if (tagContent.content != null && tagContent.content.ToLower() == "restore")
                            {
                                (ParetnWin as FrameWindow).HideOrShowTitleBar(false);
                            }
                            else
                            {
                                (ParetnWin as FrameWindow).HideOrShowTitleBar(true);
                            }
                        }
                    }
                    else if (CefMethod.IsMatch(CefMethod.CefMethods.PlayMusic, tagContent.tag))
                    {
                        if (tagContent.content != null)
                        {
                            // Delay before showing the player. It is 0 normally and 500 ms when an
                            // existing player has status Stopping and is first hidden and stopped.
                            int delay = 0;

                            // The page request's content is handled below as JSON that needs url,
                            // currentTime and volume keys; a missing key throws, and the outer
                            // catch logs it after the loading window is already shown.
                            if (DigiSDKContext.OnlineMiniPlayer.playerStatus == PlayerStatus.Stopping)
                            {
                                DigiSDKContext.OnlineMiniPlayer.HideAndStop();
                                delay = 500;
                            }

                            // The loading window stays up until the player raises BeginPlayEvent,
                            // whose handler closes it on the UI thread.
                            loadingWin = new LoadingWin();
                            loadingWin.Show();
                            Dictionary<string, object> musicDics = JsonConvert.DeserializeObject<Dictionary<string, object>>(tagContent.content);
                            String playUrl = musicDics["url"].ToString();
                            int pos = Convert.ToInt32(musicDics["currentTime"]);
                            int vol = Convert.ToInt32(musicDics["volume"]);

                            // DelayAcion runs the action after the delay, and the action marshals
                            // back to the UI dispatcher because it creates and shows player UI;
                            // the original comment notes that showing the player without a delay
                            // fails to initialize on some machines.
                            CommonHelper.DelayAcion(delay, () => //某些电脑延迟直接显示播放器的话会初始化失败
                            {
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    PlayerConfig PlayConfig = new PlayerConfig()
                                    {
                                        PlayFile = playUrl,
                                        IsAudio = true,
                                        StartPosMs = pos, 
                                        StartVol = vol
                                    };

                                    DigiSDKContext.OnlineMiniPlayer.Init("", "", PlayConfig);
                                    // Subscribed before ShowAndPLay so the event for this playback
                                    // is not missed.
                                    DigiSDKContext.OnlineMiniPlayer.BeginPlayEvent += () =>
                                    {
                                        Application.Current.Dispatcher.Invoke(new Action(() =>
                                        {
                                            loadingWin.Close();
                                        }));
                                    };
                                    DigiSDKContext.OnlineMiniPlayer.ShowAndPLay();
                                    helperMethod.HideAltTab(DigiSDKContext.OnlineMiniPlayer);
                                }));

                            });

                        }
                    }
                    else if (CefMethod.IsMatch(CefMethod.CefMethods.PauseMusic, tagContent.tag))
                    {
                        DigiSDKContext.OnlineMiniPlayer.HideAndStop();
                    }
                    // Releases the frame fetched for this message; branches that returned early
                    // above skip this line.
                    focusedCefFrame?.Dispose();
                }
                else if (msg == MyMessageHub.Constant.WM_SETFOCUS)//子窗体关闭的时候重新将主屏设为焦点屏
                {
                    // WM_SETFOCUS is used as the signal that a child window closed and focus
                    // returned. Once a main frame has loaded, the page's reloadWindow() runs and
                    // the on-screen keyboard helper is pointed back at this parent window's
                    // handle.
                    if (cefFrame != null)
                    {
                        focusedCefFrame = browser.Browser?.GetFocusedFrame();
                        if (focusedCefFrame == null)
                            return IntPtr.Zero;
                        string isJs = "reloadWindow()";
                        browser.ExecuteJavaScript(isJs, focusedCefFrame.Url, 0);
                        logger.Info("执行js方法：" + focusedCefFrame.Url + "-方法：" + isJs);

                        // PresentationSource is null when the window has no live HWND, so the
                        // handle is only taken when it exists.
                        if (PresentationSource.FromVisual(ParetnWin) != null)
                            ScreenKeyboardHelper.MainWindowHandler = ((HwndSource)PresentationSource.FromVisual(ParetnWin)).Handle;
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
            // Zero is returned whether or not the message was one of the two handled here.
            return IntPtr.Zero;
        }

        /// <summary>
        /// JsonConvert.ToString with a single-quote delimiter returns the value escaped and wrapped
        /// in single quotes. The first and last characters are then removed so the result can go
        /// between quotes in a JavaScript call. For example it's gives 'it\'s' and then it\'s, and
        /// null gives an empty string.
        /// </summary>
        private static string EscapeJsString(string value)
        {
            string quoted = JsonConvert.ToString(value ?? string.Empty, '\'');
            return quoted.Substring(1, quoted.Length - 2);
        }

        /// <summary>
        /// Hides the host, navigates, and shows it again, then navigates to the same site a second
        /// time 200 ms later on the UI dispatcher from a separate thread, so the page is requested
        /// twice.
        /// </summary>
        public void NavigateTo(string site)
        {
            wfhBrowser.Visibility = Visibility.Collapsed;
            browser.NavigateTo(site);
            logger.Info("跳转至：" + site);
            wfhBrowser.Visibility = Visibility.Visible;
            new Thread(() =>
            {
                Thread.Sleep(200);
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    browser.NavigateTo(site);
                }));
            }).Start();
        }

        /// <summary>
        /// Event handlers and StartUrl are set before the browser is placed in the
        /// WindowsFormsHost, so they are in place when the native browser is created and its first
        /// load events arrive.
        /// </summary>
        private void Init(string url)
        {
            browser.LoadEnd += Browser_LoadEnd;
            browser.LoadError += Browser_LoadError;
            browser.BeforePopup += CefBrowser_BeforePopup;
            browser.BrowserCreated += Browser_BrowserCreated;
            browser.Name = "browser";
            browser.StartUrl = url;
            wfhBrowser.Child = browser;
        }

        /// <summary>
        /// Only the first browser created after a BeforePopup is recorded; its native window handle
        /// is later sent WM_CLOSE when the parent window closes.
        /// </summary>
        private void Browser_BrowserCreated(object sender, EventArgs e)
        {
            if (sender is CefBrowser && this.isPopingUp)
            {
                isPopingUp = false;
                listWinHandle.Add((sender as CefBrowser).GetHost().GetWindowHandle());
            }
        }
        private bool CefBrowser_BeforeBrowseCallBack(string Url)
        {
            if (Url.Contains("calvenix.html"))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 销毁资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParentWin_Closed(object sender, EventArgs e)
        {
            // Disposes the hosted browser and, if this window's handle is still registered in
            // Prlist, removes it and clears the hook.
            focusedCefFrame?.Dispose();
            (wfhBrowser.Child as CefWebBrowser).Dispose();

            if (GlobalData.Prlist.Find(c => c == hWndSource.Handle.ToString()) != null)
            {
                GlobalData.Prlist.Remove(hWndSource.Handle.ToString());
                VirtualWhiteboard.ViewModels.HelperMethod.Hook_Clear();
            }
        }
        /// <summary>
        /// 初始化解决方案，动态调整web高度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParentWin_Loaded(object sender, RoutedEventArgs e)
        {
            // The parent is found by walking up to the ancestor named FrameWin; Closed, Closing
            // and the window hook all depend on it, so this must succeed before any page message
            // can arrive.
            ParetnWin = WPFHelper.getNamedParentCtl(this, "FrameWin") as Window;
            ParetnWin.Closed += ParentWin_Closed;
            ParetnWin.Closing += ParetnWin_Closing;
            WindowInteropHelper windowInteropHelper = new WindowInteropHelper(ParetnWin);
            hWndSource = HwndSource.FromHwnd(windowInteropHelper.Handle);
            // From here on every message of the parent window passes through MainWindowProc.
            hWndSource.AddHook(MainWindowProc);

            // Chooses the separator so the query is appended correctly whether or not baseUrl
            // already has one.
            string link = baseUrl.Contains("?") ? "&" : "?";
            string Hwnd = CommonHelper.GetCurrenthWnd(ParetnWin).ToString();
            if (ModeuleIdentity != enumModule.None)
            {
                Hwnd += "_" + ((int)ModeuleIdentity).ToString();
            }
            // SystemHelper.Agent is serialized to JSON, encoded with the system default code page,
            // Base64 encoded and then URI escaped, because Base64 can contain + / and =
            // characters. For a base without a query, a handle 1234 and no module identity, the
            // URL starts with base?state=1234&Analyse-Agent=.
            byte[] bytes = System.Text.Encoding.Default.GetBytes(JsonConvert.SerializeObject(SystemHelper.Agent));
            Url = baseUrl + link + "state=" + Hwnd + "&" + "Analyse-Agent=" + Uri.EscapeDataString(Convert.ToBase64String(bytes));

            // The runtime type name is compared, so only a derived class named InteractiveModule
            // loads without the Token parameter.
            if ("InteractiveModule" != GetType().Name)
            {
                Url += "&Token=" + GlobalData.User.Token;
            }

            // Init sets StartUrl to the full Url, so later ReFresh calls reload this address,
            // unless ForceReloadWindow has replaced it.
            Init(Url);
            browser.NavigateTo(Url);
            logger.Info("打开：" + Url);

            ScreenKeyboardHelper.MainWindowHandler = ((HwndSource)PresentationSource.FromVisual(ParetnWin)).Handle;
        }

        private void ParetnWin_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // While the veto is armed the close is cancelled and the page's UserClosingWindow() is
            // asked to decide; the page answers with ConfirmClosingWindow.
            if (CanNotClose)
            {
                e.Cancel = true;
                string isJs = "UserClosingWindow()";
                if (browser.Browser != null)
                {
                    browser.ExecuteJavaScript(isJs, browser.Browser.GetFocusedFrame().Url, 0);
                    logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + isJs);
                }
            }
            else
            {
                // An allowed close sends WM_CLOSE to every recorded popup window so they close
                // with their parent.
                listWinHandle.ForEach(h => Win32Helper.SendMessage(h, MyMessageHub.Constant.WM_CLOSE, 0, ""));
            }
        }
        /// <summary>
        /// 获取服务器时间戳
        /// </summary>
        /// <returns></returns>
        public string GetTimeStamp()
        {
            // Subtracts eight hours from local time, measures milliseconds since the Unix epoch
            // and returns them as a decimal string.
            TimeSpan ts = (DateTime.Now.AddHours(-8) - new DateTime(1970, 1, 1, 0, 0, 0, 0));
            return Convert.ToInt64(ts.TotalMilliseconds).ToString();
        }
        /// <summary>
        /// popup事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CefBrowser_BeforePopup(object sender, BeforePopupEventArgs e)
        {
            // Marks the next BrowserCreated as a popup and gives the popup window an app-window
            // extended style, so it gets its own taskbar entry, and a window name.
            isPopingUp = true;

            PopupUrl = e.TargetUrl;
            try
            {
                e.WindowInfo.StyleEx = Xilium.CefGlue.Platform.Windows.WindowStyleEx.WS_EX_APPWINDOW;
                e.WindowInfo.Name = "SampleReader";
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        private async void closeWin()
        {
            await System.Threading.Tasks.Task.Delay(1000);
            System.Threading.Tasks.Task.Run(() =>
            {
                int winHWnd = CommonHelper.FindWindow(null, "SampleReaderPopup");
                if (winHWnd > 0)
                {
                    CommonHelper.PostMessage((IntPtr)winHWnd, WM_CLOSE, 0, 0);
                }
            });
        }


        /// <summary>
        /// 故障报错
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Browser_LoadError(object sender, LoadErrorEventArgs e)
        {
            logger.Info(string.Format("LoadErr：Code:{0}-Msg:{1}-Url:{2}", e.ErrorCode, e.ErrorText, e.FailedUrl));
            // Error code -3 is CEF's aborted-load code, which returns here without changing the
            // error flags.
            if ((int)e.ErrorCode == -3) //表示引起加载终止
                return;

            IsShowWeb = false;
            WebErr = true;
        }
        /// <summary>
        /// 加载结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Browser_LoadEnd(object sender, LoadEndEventArgs e)
        {     
            PopupUrl = string.Empty;
            // LoadEnd fires for every frame; only the main frame replaces cefFrame, but every
            // frame's load clears WebOnGoing and updates visibility.
            if (e.Frame.IsMain)
            {
                cefFrame = e.Frame;
            }

            WebOnGoing = false;

            // WebErr set by an earlier LoadError keeps the browser host collapsed so the error
            // state is shown instead; ReFresh clears it.
            if (!WebErr)
            {
                IsShowWeb = true;
                wfhBrowser.Visibility = Visibility.Visible;
            }
            else
            {
                wfhBrowser.Visibility = Visibility.Collapsed;
            }
        }

        #region 方法

        void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            ReFresh();
        }

        public void ReFresh()
        {
            try
            {
                // Reloads the start URL and resets the flags so the loading state shows again; a
                // failure is only logged.
                browser.NavigateTo(browser.StartUrl);
                WebOnGoing = true;
                WebErr = false;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// 强制刷新窗口
        /// </summary>
        /// <param name="site">跳转的站点</param>
        public void ForceReloadWindow(string site)
        {
            try
            {
                string s = "forceReloadWindow()";
                // Runs forceReloadWindow() in the frame whose URL is site.
                browser.ExecuteJavaScript(s, site, 0);

                // StartUrl is replaced so a later ReFresh navigates to site instead of the
                // original start URL.
                browser.StartUrl = site;
                if (browser.Browser != null)
                {
                    logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + s);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }
        /// <summary>
        /// 跨模块关闭父窗口
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        bool CloseParentWinEX(params object[] i)
        {
            try
            {
                // Called through MessageHub as CloseParentWin; the first argument's text is passed
                // as the reason to the page's CloseParentWin, and with no arguments the index
                // exception is logged. The method returns true in every case.
                string reason = i[0].ToString();
                string s = string.Format("CloseParentWin('{0}')", reason);
                if (browser.Browser != null)
                {
                    browser.ExecuteJavaScript(s, browser.Browser.GetFocusedFrame().Url, 0);
                    logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + s);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            return true;
        }

        #endregion

    }
}
