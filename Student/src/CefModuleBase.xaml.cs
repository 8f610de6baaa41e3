/*
 * Hosts a CEF web browser inside a WPF control and exposes three bindable flags: WebOnGoing,
 * IsShowWeb and WebErr. When the control loads, it hooks the application's main window for a
 * custom message. It then builds the start URL from the base site plus a state value and the
 * encoded agent, hosts the browser and navigates. Browser load events drive the flags: an error
 * hides the page and sets WebErr, and the end of a load clears WebOnGoing and shows the page
 * unless an error is pending. ReFresh reloads the page and resets both flags.
 */
using Newtonsoft.Json;
using NLog;
using Student.Entity;
using MyMessageHub;
using Student.Util;
using System;
using System.ComponentModel;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Xilium.CefGlue;
using System.Windows.Media.Animation;
using Window = System.Windows.Window;
using Xilium.CefGlue.WindowsForms;

namespace Student
{
    /// <summary>
    /// CefModuleBase.xaml 的交互逻辑
    /// </summary>
    public partial class CefModuleBase : UserControl, INotifyPropertyChanged
    {
        private static Logger logger = LogManager.GetLogger(typeof(CefModuleBase).FullName);
        /// <summary>
        /// Set on Loaded to the application's main window, which is not necessarily the window
        /// holding this control; that window's Closed event disposes the hosted browser.
        /// </summary>
        public Window ParetnWin;
        /// <summary>
        /// Last main frame reported by LoadEnd; loads of child frames leave it unchanged.
        /// </summary>
        protected CefFrame cefFrame;
        protected HwndSource hWndSource;
        private HwndSourceHook hook;
        /// <summary>
        /// Full URL built in ParentWin_Loaded and used for the first navigation.
        /// </summary>
        private String Url;
        /// <summary>
        /// 此控件如果多个，用以区分
        /// </summary>
        public Boolean IsShowCEFWindowModule=false;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Starts true through its backing field, so the control reports loading until the first
        /// LoadEnd. Like the other flags, the setter raises PropertyChanged even when the value
        /// does not change.
        /// </summary>
        public bool WebOnGoing
        {
            get { return m_WebOnGoing; }
            set
            {
                m_WebOnGoing = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("WebOnGoing"));
                }
            }
        }

        private bool m_IsShowWeb = false;
        /// <summary>
        /// Besides notifying, the setter paints bg white while the page is hidden and transparent
        /// while it is shown. Because it touches an element, it must run on the UI thread.
        /// </summary>
        public bool IsShowWeb
        {
            get { return m_IsShowWeb; }
            set
            {
                m_IsShowWeb = value;
                if (value==false)
                {
                    bg.Background = new SolidColorBrush(Colors.White);
                }
                else
                {
                    bg.Background = new SolidColorBrush(Colors.Transparent);
                }
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsShowWeb"));
                }
            }
        }

        private bool m_WebErr = false;
        /// <summary>
        /// Once a load error sets this flag, later LoadEnd events keep the page hidden until
        /// ReFresh clears it.
        /// </summary>
        public bool WebErr
        {
            get { return m_WebErr; }
            set
            {
                m_WebErr = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("WebErr"));
                }
            }
        }
        public CefWebBrowser browser = new CefWebBrowser();
        private bool m_WebOnGoing = true;
        private String baseUrl = "";
        protected enumModule ModeuleIdentity = enumModule.None;//多次调用此模块时，区分不同的调用源

        public CefModuleBase(String startUpSite)
        {
            InitializeComponent();
            // The control is its own binding source for the flags above.
            this.DataContext = this;
            Loaded += ParentWin_Loaded;
            // The value is only stored here; the full URL is assembled when Loaded fires.
            baseUrl = startUpSite;
            Unloaded += CefModuleBase_Unloaded;
        }

        private void CefModuleBase_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Window hook on the main window that examines only WM_JSTOCSHARP. It reads lParam as a
        /// CustomMsg whose lpData holds JSON with a tag. The tag is trimmed and lower-cased, so "
        /// GetMethodNameList " matches. A match is answered by calling SetMethodNameList in the
        /// focused frame, passing CefMethod.GetList() serialized to JSON. Every path returns zero
        /// and never sets handled, and exceptions are logged.
        /// </summary>
        public virtual IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                if (msg == Constant.WM_JSTOCSHARP)
                {
                    CustomMsg customMsg = new CustomMsg();
                    var lParamType = customMsg.GetType();
                    var messageStruct = (CustomMsg)Marshal.PtrToStructure(lParam, lParamType);

                    var result = Newtonsoft.Json.JsonConvert.DeserializeObject<TagContent>(messageStruct.lpData);
                    if (string.IsNullOrEmpty(result.tag))
                        return IntPtr.Zero;
                    result.tag = result.tag.Trim().ToLower();
                    if (result.tag == "getMethodNameList".ToLower())
                    {
                        var returnData = Newtonsoft.Json.JsonConvert.SerializeObject(CefMethod.GetList());
                        var execute = string.Format("SetMethodNameList('{0}')", returnData);

                        // No reply is sent while the CEF browser instance does not exist yet.
                        if (browser.Browser != null)
                        {
                            browser.ExecuteJavaScript(execute, browser.Browser.GetFocusedFrame().Url, 0);

                            logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + execute);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            return IntPtr.Zero;
        }



        /// <summary>
        /// 跳转至页面
        /// </summary>
        /// <param name="site"></param>
        public void NavigateTo(String site)
        {
            // The host stays hidden only for the duration of the NavigateTo call.
            wfhBrowser.Visibility = Visibility.Hidden;
            browser.NavigateTo(site);
            logger.Info("跳转至：" + site);
            wfhBrowser.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init(String url)
        {
            // Subscribes the load handlers and sets StartUrl before the browser is placed in
            // wfhBrowser. ParentWin_Loaded then calls NavigateTo with the same URL.
            browser.LoadEnd += Browser_LoadEnd;
            browser.LoadError += Browser_LoadError;

            browser.Name = "browser";
            browser.StartUrl = url;

            wfhBrowser.Child = browser;
        }

        /// <summary>
        /// Disposes the browser hosted in wfhBrowser when the main window closes.
        /// </summary>
        private void ParentWin_Closed(object sender, EventArgs e)
        {
            (wfhBrowser.Child as CefWebBrowser).Dispose();
        }

        private void ParentWin_Loaded(object sender, RoutedEventArgs e)
        {
            ParetnWin = Application.Current.MainWindow;
            ParetnWin.Closed += ParentWin_Closed;
            var wih = new WindowInteropHelper(ParetnWin);
            //添加消息钩子
            hWndSource = HwndSource.FromHwnd(wih.Handle);
            // An instance with IsShowCEFWindowModule set skips the hook, so its MainWindowProc
            // never sees WM_JSTOCSHARP.
            if (!IsShowCEFWindowModule)
            {
                hWndSource.AddHook(new HwndSourceHook(MainWindowProc));
            }
           
            var separator = baseUrl.Contains("?") ? "&" : "?";
            String state = CommonHelper.GetCurrenthWnd(ParetnWin).ToString();
            //同一窗口调用此模块，需要区分
            if (ModeuleIdentity != enumModule.None) {
                // With a handle of 1234 and an identity whose integer value is 3, the state
                // becomes "1234_3".
                state = state + "_"+ (int)ModeuleIdentity;
            }
            // The agent JSON is encoded with the system default code page and then Base64, and it
            // is URL-escaped before it is appended.
            var bytecontent = Encoding.Default.GetBytes(JsonConvert.SerializeObject(SystemHelper.Agent));
            Url = baseUrl + separator + "state=" + state + "&Analyse-Agent=" + Uri.EscapeDataString(Convert.ToBase64String(bytecontent));

            Init(Url);
            browser.NavigateTo(Url);
            logger.Info(GetTimeStamp()+"打开："+ Url);
        }

        //获取时间戳
        public string GetTimeStamp()
        {
            // The local time is shifted back eight hours before milliseconds since the epoch are
            // counted. A local time eight hours and one second past the epoch therefore yields
            // "1000".
            TimeSpan ts = (DateTime.Now.AddHours(-8) - new DateTime(1970, 1, 1, 0, 0, 0, 0));
            return Convert.ToInt64(ts.TotalMilliseconds).ToString();
        }

        private void Browser_LoadError(object sender, LoadErrorEventArgs e)
        {
            logger.Info(string.Format("LoadErr：Code:{0}-Msg:{1}-Url:{2}", e.ErrorCode, e.ErrorText, e.FailedUrl));
            // Aborted loads are only logged and leave the flags unchanged.
            if (e.ErrorCode == CefErrorCode.Aborted)
                return;
            IsShowWeb = false;
            WebErr = true;
        }

        private void Browser_LoadEnd(object sender, LoadEndEventArgs e)
        {
            if (e.Frame.IsMain)
            {
                cefFrame = (e.Frame);
            }
            // This flag clears at the end of any frame's load, subframes included.
            WebOnGoing = false;
            if (!WebErr)
            {
                IsShowWeb = true;
            }
        }

        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            ReFresh();
        }

        public void ReFresh()
        {
            try
            {
                // If the reload throws, for example because no browser instance exists yet, the
                // exception is logged and both flags keep their values.
                browser.Browser.ReloadIgnoreCache();
                WebOnGoing = true;
                WebErr = false;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }
    }
}
