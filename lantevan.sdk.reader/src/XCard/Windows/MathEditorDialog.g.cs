#pragma warning disable 1591

namespace lantevan.sdk.reader.XCard.Windows {
    using System;
    using System.Diagnostics;
    using System.Windows;

    using Newtonsoft.Json;
    using System.Reflection;

    using System.Text;
    using SELMELIO.Models;
    using System.Windows.Controls;
    using Xilium.CefGlue;
    using System.IO;
    using Xilium.CefGlue.WindowsForms;
    using System.Runtime.InteropServices;
    using System.Windows.Interop;
    using SELMELIO.WinAPI;

    public partial class MathEditorDialog : System.Windows.Window
    {
        private const int WM_GETMINMAXINFO = 0x0024;
        private const int WM_COPYDATA = 0x004A;

        private string _urlFormat;
        private string _bookId;

        private string _sepFunc = "??<*>()??";
        private string _sepParam = "&&<*>&&";

        public lantevan.sdk.models.LessonData.Card.FormulaData Data { get; private set; } = new lantevan.sdk.models.LessonData.Card.FormulaData();

        public MathEditorDialog()
            : base()
        {
            _urlFormat = @"file:///" + AppDomain.CurrentDomain.BaseDirectory + @"/lantevan.sdk/mathtype/tools/index.html?type={0}&data={1}";
           
        }

        public MathEditorDialog(string latex, lantevan.sdk.models.LessonData.ElementType formulaType, string bookId, Window owner) : this()
        {
            this.InitializeComponent();

            // 绑定控件。
            this.Loaded += CefWindow_Loaded;
            this.SourceInitialized += Window_SourceInitialized;
            this.cefBrowser.LoadEnd += CefBrowser_LoadEnd;

            this.Closed += MathEditorDialog_Closed;
            this.Closing += MathEditorDialog_Closing;

     
            this.Owner = owner;
            this._bookId = bookId;


            // 文本数据。
            Data.Latex = latex;
            Data.FormulaType = formulaType;

            // 监听 WPF 消息。
            lantevan.sdk.utility.WndProcHelper.Instance.OnMessageReceived -= Instance_OnMessageReceived;
            lantevan.sdk.utility.WndProcHelper.Instance.OnMessageReceived += Instance_OnMessageReceived;
        }

        private void MathEditorDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (source != null)
                source.RemoveHook(WndProc);
        }

        private void Instance_OnMessageReceived(object sender, SELMELIO.Utilities.WinMessageArgs e)
        {
            if (e.Message.Msg == WM_COPYDATA)
            {
                WinApi.CopyDataStruct cds = (WinApi.CopyDataStruct)Marshal.PtrToStructure(e.Message.LParam, typeof(WinApi.CopyDataStruct));
                string msg = cds.lpData;
                SwitchMessages(msg);
            }
        }

        private void MathEditorDialog_Closed(object sender, EventArgs e)
        {
            this.Closing -= this.MathEditorDialog_Closing;
            this.Loaded -= this.CefWindow_Loaded;
            this.SourceInitialized -= this.Window_SourceInitialized;
            this.cefBrowser.LoadEnd -= this.CefBrowser_LoadEnd;
            this.Closed -= this.MathEditorDialog_Closed;

            // 注销消息监听。
            lantevan.sdk.utility.WndProcHelper.Instance.OnMessageReceived -= Instance_OnMessageReceived;

            this.cefBrowser.Dispose();

            object container = typeof(System.Windows.Forms.Integration.WindowsFormsHost).GetProperty("HostContainerInternal",
                              System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty).GetValue(this.cefHost, null);
            if (container is IDisposable) ((IDisposable)container).Dispose();
            this.cefHost.Dispose();
        }

        private void CefBrowser_LoadEnd(object sender, Xilium.CefGlue.WindowsForms.LoadEndEventArgs e)
        {
            string data = JsonConvert.SerializeObject(new
            {
                Formula = System.Web.HttpUtility.UrlEncode(Convert.ToBase64String(System.Text.UTF8Encoding.UTF8.GetBytes(Data.Latex))).Replace("+", "%20"),
                Editor = "",
                ContainsBrackets = 0,
                Scale = Data.Scale,
            });

            this.cefBrowser.LoadEnd -= this.CefBrowser_LoadEnd;
            this.cefBrowser.NavigateTo(string.Format(_urlFormat, (int)Data.FormulaType, data));
        }

        private void CefWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= this.CefWindow_Loaded;
        }

        /// <summary>
        /// 接收 Windows 消息处理。
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                // Adjust WPF Window size to working area.
                case WM_GETMINMAXINFO:
                    SELMELIO.Utilities.AdjustWorkingArea.Adjust(hwnd, lParam, (int)this.MinWidth, (int)this.MinHeight);
                    handled = true;
                    break;

                // 响应 JS 消息。
                case WM_COPYDATA:
                    WinApi.CopyDataStruct cds = (WinApi.CopyDataStruct)Marshal.PtrToStructure(lParam, typeof(WinApi.CopyDataStruct));
                    string msg2 = cds.lpData;
                    SwitchMessages(msg2);
                    break;
            }

            return hwnd;
        }

        /// <summary>
        /// 响应 JS 消息。
        /// </summary>
        private void SwitchMessages(string msg)
        {
            var splitFunc = new string[] { this._sepFunc };
            var splitParam = new string[] { this._sepParam };
            var funcSource = msg.Split(splitFunc, StringSplitOptions.None);
            var funcName = funcSource[0];
            string[] funcParams = null;
            if (funcSource.Length > 1)
            {
                funcParams = funcSource[1].Split(splitParam, StringSplitOptions.None);
            }

            SELMELIO.Logs.LogHelper.Instance.Info("CEF  JS Function[" + funcName + "] was called");
            // 对话框操作消息。
            if (funcName == "exportFormula")
                this.Dispatcher.Invoke(new Action(() =>
                {
                    var json = Encoding.UTF8.GetString(Convert.FromBase64String(funcParams[0]));
                    var decodeJson = System.Web.HttpUtility.UrlDecode(json);

                    this.Data = JsonConvert.DeserializeObject<lantevan.sdk.models.LessonData.Card.FormulaData>(json);
                    this.Data.BookId = this._bookId;

                    this.DialogResult = true;
                }));
            else
                SELMELIO.Logs.LogHelper.Instance.Debug($"CEF 消息[{msg}]未处理。");
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            var source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);

            if (source != null)
                source.AddHook(WndProc); 
        }

        private void DebugBtn_OnClick(object sender, RoutedEventArgs e)
        {
            var host = this.cefBrowser.Browser.GetHost();

            var windowInfo = CefWindowInfo.Create();
            windowInfo.SetAsPopup(host.GetWindowHandle(), "DevTools");
            host.ShowDevTools(windowInfo, new DevToolsWebClient(), new CefBrowserSettings(), new CefPoint(0, 0));
        }
    }
}
