/*
 * Hosts a CEF browser in a WPF window that shows either a playable game page or an editable one,
 * depending on which Navigate method the caller invokes. NavigateToPlayerGame first adds the
 * supplied cookies to the global cookie manager and makes the close button close at once.
 * NavigateToEditGame makes the close button open a save prompt, which reads the page's "savedata"
 * cookie into Data and writes it out as JSON. Both methods record the address in _url, which the
 * save step and the Closing handler use to find that cookie. Once the native handle exists, a
 * window hook passes WM_COPYDATA text to SwitchMessages, which only logs the method name.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.WinAPI;
using Microsoft.Win32;
using Newtonsoft.Json;
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;
using lantevan.Brivenex.Extensions;
using lantevan.Brivenex.Models;
using SELMELIO.Cef.Utils;
using SELMELIO.LantevanUtility;
using SELMELIO.Utilities;

#endregion

namespace lantevan.Brivenex.Windows
{
    /// <summary>
    /// GameCefWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GameCefWindow
    {
        /// <summary>
        /// Windows message id for WM_COPYDATA; WndProc reacts to no other message.
        /// </summary>
        private const int WmCopyData = 0x004A;

        /// <summary>
        /// Address of the last navigation, used by the save path and by Closing to locate the
        /// "savedata" cookie; it stays null until a Navigate method runs.
        /// </summary>
        private string _url;

        /// <summary>
        /// Must be set by the caller before the edit-mode close button is used: BtnClose_Click
        /// overwrites its Data property with the decoded cookie and serialises the whole object.
        /// </summary>
        public LabList Data { get; set; }


        public GameCefWindow()
        {
            InitializeComponent();
            Closing += CefWindow_Closing;
            Activated += this.CefWindow_Activated;
            // A left press anywhere on the title grid drags the frameless window.
            this.TitleGrid.MouseLeftButtonDown += (s, e) => { DragMove(); };


            this.SizeChanged += (s, e) =>
            {
                // Keeps the maximise button's glyph in step with the window state after every
                // resize, including resizes caused by the maximise toggle.
                btnMaximized.Content = WindowState == WindowState.Maximized ? MaximizedNormalImage : MinimizedNormalImage;
            };

            this.Loaded += this.CefWindow_Loaded;
            this.SourceInitialized += this.Window_SourceInitialized;


            // Addresses containing "calvenix.html" are interactive game pages and return true;
            // every other navigation returns false.
            this.cefBrowser.OnBeforeBrowseCallBack = (ss) =>
            {
                //判断是否是交互游戏，如果是则直接返回
                if (ss.Contains("calvenix.html"))
                    return true;

                return false;
            };



            // Sets the title text and logo for each project branch, and any branch not listed
            // keeps the XAML defaults. CefWindow_Loaded replaces Title later, so these titles last
            // only until the window loads.
            if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.LantevanEnglish)
            {
                Title = "启航英语教学系统";
                var bi = new BitmapImage(new Uri("../Images/lantevan_en_logo_title.png", UriKind.Relative));
                this.titleImage.Source = bi;
            }
            else if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.LantevanGuangXi)
            {
                Title = "八桂教学通";
                var bi = new BitmapImage(new Uri("../Images/logo_title_gx.png", UriKind.Relative));
                this.titleImage.Source = bi;
            }
            else if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.LantevanWuHan)
            {
                Title = "启航智慧教学平台（武汉）";
                var bi = new BitmapImage(new Uri("../Images/logo_title_wh.png", UriKind.Relative));
                this.titleImage.Source = bi;
            }
            else if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.LantevanInformationTechnology)
            {
                Title = "启航信息技术教学系统";
                var bi = new BitmapImage(new Uri("../Images/logo_title_xxjs.png", UriKind.Relative));
                this.titleImage.Source = bi;
            }


            // The debug button that opens DevTools appears only when the process was started with
            // the exact argument "-testnb".
            if (!Environment.GetCommandLineArgs().ToList().Contains("-testnb"))
                return;

            this.DebugBtn.Visibility = Visibility.Visible;
        }


        private void CefWindow_Activated(object sender, EventArgs e)
        {
            // Focus is queued through the dispatcher rather than set inside the Activated handler.
            // Browser or its host may still be null before the page is created, hence the null
            // checks.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                cefBrowser.Browser?.GetHost()?.SetFocus(true);
            }));
        }



        private void CefWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler unsubscribes itself, so the title override runs only once.
            Loaded -= this.CefWindow_Loaded;
            Title = "CalbeVanware";
        }


        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // handled is never set, so WPF keeps its normal processing of every message,
            // WM_COPYDATA included.
            if (msg != WmCopyData) return hwnd;

            // For WM_COPYDATA, lParam points to a COPYDATASTRUCT, and its lpData field is read as
            // the message text.
            var cds = (WinApi.CopyDataStruct)Marshal.PtrToStructure(lParam, typeof (WinApi.CopyDataStruct));
            SwitchMessages(cds.lpData);
            return hwnd;
        }

        private void SwitchMessages(string msg)
        {
            var methodSeparator = new[] { "??<*>()??" };
            var fieldSeparator = new[] {  "&&<*>&&" };
            // Text before "??<*>()??" is the method name. For example, "play??<*>()??a&&<*>&&b"
            // gives the method "play" and the fields "a" and "b". With no separator, the whole
            // text is the method.
            var arrMsg = msg.Split(methodSeparator, StringSplitOptions.None);
            var method = arrMsg[0];
            if (arrMsg.Length > 1)
            {
                var data = arrMsg[1];
                var dataProp = data.Split( fieldSeparator, StringSplitOptions.None);
            }

            // No method names are matched, so every call falls to the default branch and is only
            // logged.
            switch (method)
            {
                default:
                    LogHelper.Instance.Info(String.Format("CEF  JS Function[{0}] was called", method));
                    return;
            }


        }
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            var helper = new WindowInteropHelper(this);
            var windowHandle = helper.Handle;
            var windowSource = HwndSource.FromHwnd(windowHandle);
            // The hook needs the native handle, which exists only from SourceInitialized onward.
            if (windowSource != null) windowSource.AddHook(this.WndProc);
        }

        private const string MaximizedNormalImage = "\xE62B";
        private const string MinimizedNormalImage = "\xE60F";

        /// <summary>
        /// 从课件类型 → 游戏
        /// </summary>
        /// <param name="url"></param>
        /// <param name="cookie"></param>
        public void NavigateToPlayerGame(string url, Dictionary<string, string> cookie)
        {
            try
            {
                this._url = url;
                this.btnMaximized.Content = MaximizedNormalImage;

                // Cookies go into the global CEF cookie manager for url before navigation starts.
                // An empty dictionary skips this step, and a null one throws, which the catch
                // below logs.
                foreach (var c in cookie)
                {
                    CefCookieManager.GetGlobal(null).AddCookie(url, c.Key, c.Value);
                }
                this.cefBrowser.NavigateTo(url);
                // In player mode the close button closes without any prompt.
                this.btnClose.Click += BtnClose_Click1;
                this.Show();
                Activate();
                Focus();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }

        /// <summary>
        /// 从课件类型 → 课本
        /// </summary>
        /// <param name="url"></param>
        public void NavigateToEditGame(string url)
        {
            try
            {
                this._url = url;
                this.btnMaximized.Content = MaximizedNormalImage;
                this.cefBrowser.NavigateTo(url);
                // In edit mode the close button goes through the save prompt in BtnClose_Click.
                this.btnClose.Click += BtnClose_Click;
                this.Show();
                Activate();
                Focus();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Yes saves and then closes, No closes without saving, and Cancel (including
            // dismissing the box) keeps the window open.
            var result = MessageBox.Show("是否保存", "退出编辑", MessageBoxButton.YesNoCancel);
            switch (result)
            {
                case MessageBoxResult.Yes:
                    var openFileDialog = new SaveFileDialog() {Title = "另存为", Filter = "文件|*.ca"};
                    var dr = openFileDialog.ShowDialog();
                    // Dismissing the save dialog stops both the save and the close.
                    if (dr == false)
                    {
                        return;
                    }
                    // The "savedata" cookie for _url is read after RefreshCookies. Its value is
                    // URL-decoded into Data.Data, and the whole LabList is then written as UTF-8
                    // JSON to the chosen .ca file.
                    CookieHelper.RefreshCookies();
                    var cookie = CefCookieManager.GetGlobal(null).GetCookie("savedata", _url);
                    Data.Data = HttpUtility.UrlDecode(cookie);
                    var json = JsonConvert.SerializeObject(this.Data);
                    System.IO.File.WriteAllText(openFileDialog.FileName, json, System.Text.Encoding.UTF8);
                    break;
                case MessageBoxResult.Cancel:
                    return;
                default:
                    break;
            }
            this.Close();
        }

        private void BtnClose_Click1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void TitleGrid_OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a left-button double click on the title grid toggles maximise.
            if (e.ClickCount != 2)
            {
                return;
            }
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {
                return;

            }
            BtnMaximized_OnClick(sender, e);
        }


        public void BtnMinimized_OnClick(object sender, RoutedEventArgs e)
        {
            // The new state is stored in the shared NbParameters instance as well as on this
            // window.
            NbParameters.Instance.WindowState = this.WindowState = System.Windows.WindowState.Minimized;
        }



        private void BtnMaximized_OnClick(object sender, RoutedEventArgs e)
        {
            // Toggles between Maximized and Normal, then sets Width and Height to 500 by 410 on
            // every click.
            NbParameters.Instance.WindowState = this.WindowState = this.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            this.Width = 500;
            this.Height = 410;
        }

        private void BtnLeftDebug_OnClick(object sender, RoutedEventArgs e)
        {
            var browserHost = this.cefBrowser.Browser.GetHost();
            var windowInfo = CefWindowInfo.Create();
            // DevTools opens as a popup whose parent is the browser's native window.
            windowInfo.SetAsPopup(browserHost.GetWindowHandle(), "DevTools");
            browserHost.ShowDevTools(windowInfo, new DevToolsWebClient(), new CefBrowserSettings(), new CefPoint(0, 0));
        }

        private void CefWindow_Closing(object sender, CancelEventArgs e)
        {
            // Removes the "savedata" cookie for _url before the browser is disposed, so a later
            // session at the same address does not find it.
            CefExtensions.DeleteCefCookie(_url, "savedata");
            CookieHelper.RefreshCookies();
            this.cefBrowser?.Dispose();
        }
    }
}
