/*
 * Hosts a CefGlue browser for editing courseware and passes the page's requests to native
 * commands. NavigateTo is the entry point. It stops if any open edit window already has the
 * course, announces the edit on the message bus, stores the course info in a cookie and loads the
 * editor URL. The page calls back through WM_COPYDATA messages, caught by a hook installed in
 * SourceInitialized. SwitchMessages splits each message into a function name and parameters and
 * runs the matching command. Closing goes through a confirmation dialog and, unless forced,
 * through the page's own close script before ExitBrivenex.
 */
using SELMELIO.Utilities;
using SELMELIO.WinAPI;
using SELMELIO.Windows;
using Newtonsoft.Json;
using lantevan.Brivenex.Windows;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using SELMELIO.Enums;
using SELMELIO.LantevanUtility;
using Xilium.CefGlue;
using lantevan.Brivenex.Commands;
using lantevan.Brivenex.Extensions;
using SELMELIO.Logs;

namespace lantevan.Brivenex.Windows
{
    /// <summary>
    /// 课件编辑
    /// </summary>
    public partial class CefEditeWindow : System.Windows.Window
    {
        /// <summary>
        /// Icon-font glyphs for the maximize button: the first is shown while maximized, the second
        /// in any other state.
        /// </summary>
        private const string MaximizedNormalImage = "\uE62B";
        private const string MinimizedNormalImage = "\uE60F";

        /// <summary>
        /// One command instance per window; SwitchMessages and the close paths use it, and
        /// CefWindow_Closing calls Clear on it.
        /// </summary>
        BriveNexJsEditeCommand mBriveNexJsEditeCommand = new BriveNexJsEditeCommand();

        /// <summary>
        /// Set by NavigateByJs from the loaded URL. NavigateTo compares it across open windows to
        /// find duplicates, and the close handlers report it to statistics and the message bus.
        /// </summary>
        public string CourseId { get; set; }

        /// <summary>
        /// 是否是关闭按钮关闭Windows
        /// </summary>
        public bool IsButtonClose { get; set; }

        /// <summary>
        /// Replaced by NavigateTo with the info passed in, and that same object is serialized into
        /// the editCourse cookie.
        /// </summary>
        public CalbeVanwareInfoResponse CourseBookInfo { get; set; } = new CalbeVanwareInfoResponse();

        /// <summary>
        /// Wires window events, blocks navigation away from the editor, and applies the
        /// branch-specific title and logo. The title set here is replaced with "CalbeVanware" in
        /// OnLoaded.
        /// </summary>
        public CefEditeWindow()
        {
            this.InitializeComponent();

            this.Closing += CefWindow_Closing;
            this.Closed += CefEditeWindow_Closed;
            this.Activated += CefWindow_Activated;

            this.TitleGrid.MouseLeftButtonDown += (s, e) => { this.DragMove(); };
            // Keeps the maximize glyph in step with the window state on every size change,
            // including changes not made by the title-bar buttons.
            this.SizeChanged += (s, e) =>
            {
                this.btnMaximized.Content = this.WindowState == WindowState.Maximized
                    ? MaximizedNormalImage
                    : MinimizedNormalImage;
            };

            this.Loaded += OnLoaded;
            // The message hook needs the window handle, which exists only once SourceInitialized
            // fires.
            this.SourceInitialized += Window_SourceInitialized;

            // Returning true for any address that contains "calvenix.html" is how this window
            // filters the browser's navigations; every other address returns false.
            cefBrowser.OnBeforeBrowseCallBack = (p) =>
            {
                return p.Contains("calvenix.html");
            };

            //按项目分支更换标题
            if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.LantevanEn)
            {
                Title = "启航英语教学系统";
                var imageSource = new BitmapImage(new Uri("../Images/lantevan_en_logo_title.png", UriKind.Relative));
                titleImage.Source = imageSource;
            }
            else if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.Guangxi)
            {
                Title = "八桂教学通";
                var imageSource = new BitmapImage(new Uri("../Images/logo_title_gx.png", UriKind.Relative));
                titleImage.Source = imageSource;
            }
            else if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.LantevanWuhan)
            {
                Title = "启航智慧教学平台（武汉）";
                var imageSource = new BitmapImage(new Uri("../Images/logo_title_wh.png", UriKind.Relative));
                titleImage.Source = imageSource;
            }
            else if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.Informatics)
            {
                Title = "启航信息技术教学系统";
                var imageSource = new BitmapImage(new Uri("../Images/logo_title_xxjs.png", UriKind.Relative));
                titleImage.Source = imageSource;
            }

            //测试模式
            if (Environment.GetCommandLineArgs().ToList().Contains("-testnb"))
            {
                DebugBtn.Visibility = Visibility.Visible;
            }
        }

        private void CefWindow_Activated(object sender, EventArgs e)
        {
            // Focus is handed to the browser host after activation completes, so keyboard input
            // reaches the page; the null checks cover a browser that has not been created yet.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                cefBrowser.Browser?.GetHost()?.SetFocus(true);
            }));
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes at once, so the title is set only on the first load.
            Loaded -= OnLoaded;
            this.Title = "CalbeVanware";
        }

        #region Window msg
        /// <summary>
        /// 窗体消息处理函数
        /// </summary>
        /// <param name="hwnd">主窗体句柄</param>
        /// <param name="msg">消息ID</param>
        /// <param name="wParam">消息参数wParam</param>
        /// <param name="lParam">消息参数lParam</param>
        /// <param name="handled">是否进行默认处理</param>
        /// <returns></returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                // The minimum size is applied through AdjustWorkingArea, and handled is set to
                // true so default processing does not run for this message.
                case WinApi.WM_GETMINMAXINFO:
                    AdjustWorkingArea.Adjust(hwnd, lParam, (int)this.MinWidth, (int)this.MinHeight);
                    handled = true;
                    break;
                case WinApi.WM_COPYDATA:
                    // WM_COPYDATA carries a string from another process. It is read from the
                    // marshalled CopyDataStruct and dispatched by name, and handled stays false.
                    var copyDataStruct =
                        (WinApi.CopyDataStruct)Marshal.PtrToStructure(lParam, typeof(WinApi.CopyDataStruct));
                    var message = copyDataStruct.lpData;
                    SwitchMessages(message);
                    break;
            }
            return hwnd;
        }

        private void SwitchMessages(string msg)
        {
            // Message format: the function name, then this marker, then parameters joined by the
            // second marker. For example, "playEditHtml??<*>()??a&&<*>&&b&&<*>&&3" gives function
            // "playEditHtml" and funcParams {"a", "b", "3"}.
            var msgSplit = new string[] { "??<*>()??" };

            var startupParamsSplit = new string[] { "&&<*>&&" };

            var message = msg.Split(msgSplit, StringSplitOptions.None);
            var function = message[0];

            string[] funcParams = null;
            // Without the first marker the message is just a function name, and funcParams stays
            // null.
            if (message.Length > 1)
            {
                funcParams = message[1].Split(startupParamsSplit, StringSplitOptions.None);
            }

            LogHelper.Instance.Info("CEF  JS Function[" + function + "] was called");

            if (function == "exitBrivenex")
            {//退出课件
                // Each branch runs through Dispatcher.Invoke, which completes the command before
                // SwitchMessages returns.
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.ExitBrivenex(100, this));
            }
            else if (function == "selectedChapterDialog")
            {//课时添加课件
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.SelectedChapter(this));
            }
            else if (function == "lantevanShareResource")
            {//统一分享资源（分享与任务中发布资源）
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.LantevanShareResource(funcParams[0], this));
            }
            else if (function == "platformShareResource")
            {//平台资源库
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.PlatformShareResource(funcParams[0], this));
            }
            else if (function == "schoolShareResource")
            {//校本资源库
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.SchoolShareResource(funcParams[0], this));
            }
            else if (function == "embeddedShareResource")
            {// 校本资源库 || 任务发布嵌入资源库
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.EmbeddedShareResource(funcParams[0], this));
            }
            else if (function == "myShareResource")
            {//我的资源
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.MyResource(funcParams[0], this));
            }
            else if (function == "createNewMyResource")
            {//创建新的我的资源
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.CreateNewMyResource(this));
            }
            else if (function == "playShareyResource")
            {//预览分享资源
                // funcParams[2] goes through Convert.ToInt32, so a non-numeric third parameter
                // throws FormatException.
                Dispatcher.Invoke(() =>
                    mBriveNexJsEditeCommand.PlayShareResource(funcParams[0], funcParams[1],
                        Convert.ToInt32(funcParams[2]), this));
            }
            else if (function == "insertTextbook")
            {//打开教材词汇列表弹窗
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.InsertTextbook(this));
            }
            else if (function == "insertChineseCard")
            {//打开汉字卡片弹窗
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.InsertChineseCard(funcParams[0], this));
            }
            else if (function == "playEditHtml")
            {//课件编辑器预览页面
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.PlayEditHtml(funcParams[0], funcParams[1],
                    Convert.ToInt32(funcParams[2]), this));
            }
            else if (function == "searchExerciseList")
            {//关键字查询习题列表
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.SearchExerciseList(funcParams[0], this));
            }
            else if (function == "searchExerciseType")
            {//查询习题类型列表（包含数量）
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.SearchExerciseType(funcParams[0], this));
            }
            else if (function == "selectedExerciseChapterDialog")
            {//习题添加课件
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.SelectedExerciseChapterDialog(this));
            }
            else if (function == "myResourceMindWindow")
            {//我的资源脑图
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.MyResourceMindWindow(funcParams[0], this));
            }
            else if (function == "nbPlayerWindowMin")
            {//课件预览窗口最小化
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.NbPlayerWindowMin(this));
            }
            else if (function == "nbEditorWindowClose")
            {//课件预览重定向到课件编辑窗口
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.NbEditorWindowClose(this));
            }
            else if (function == "lantevanQrcode")
            {//资源库二维码打开客户端
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.LantevanQrcode(this));
            }
            else if (function == "startSendExercise")
            {//启动习题发送
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.StartSendExercise(funcParams[0]));
            }
            else if (function == "sendExerciseInfo")
            {//批阅习题
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.ReviewExercise(funcParams[0]));
            }
            else if (function == "playerCurrentPage")
            {//保存编辑器预览页面index
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.PlayerCurrentPage(funcParams[0]));
            }
            else if (function == "showLantevanTools")
            {//显示平台工具栏
                // The first parameter is parsed into a LantevanTool before the command runs.
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.ShowLantevanTools(funcParams[0].Parse<LantevanTool>(), this));
            }
            else if (function == "gameDataSubmit")
            {//上传游戏数据
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.GameDataSubmit(funcParams[0]));
            }
            else if (function == "endCoursewareSameScreen")
            {//结束推送同屏
                Dispatcher.Invoke(() => mBriveNexJsEditeCommand.EndCoursewareSameScreen());
            }
            else if (function == "keyPoint")
            {
                // keyPoint and begainCoursewareSameScreen go to the static BriveNexJsCommand, not
                // to this window's command instance.
                Dispatcher.Invoke(() => BriveNexJsCommand.KeyPoint(funcParams[0]));
            }
            else if (function == "begainCoursewareSameScreen")
            {//开始推送同屏
                Dispatcher.Invoke(() => BriveNexJsCommand.ReadyGame(funcParams[0]));
            }
            else
            {
                // Unmatched names are logged at debug level with the whole raw message.
                LogHelper.Instance.Debug(string.Format("CEF 消息[{0}]未处理。", msg));
            }

        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // AddHook needs the HwndSource for this window's handle; if no source is found, no
            // hook is added and no page messages are received.
            var helper = new WindowInteropHelper(this);
            var source = HwndSource.FromHwnd(helper.Handle);
            source?.AddHook(WndProc);
        }

        #endregion

        /// <summary>
        /// The duplicate check runs first. Otherwise the edit start is broadcast under the token
        /// editecoursewaretoken and the window is maximized, with the state mirrored into
        /// NbParameters. The page is loaded only for a non-empty url, and the window is shown and
        /// focused before timing statistics start. Any exception is logged and swallowed, so the
        /// caller sees no failure.
        /// </summary>
        public void NavigateTo(string url, CalbeVanwareInfoResponse courseInfo)
        {
            try
            {
                var cId = BrivenexService.CourseIdByUrl(url);
                // The check covers every CefEditeWindow, this one included.
                var editWindow = Application.Current.Windows.OfType<CefEditeWindow>();
                foreach (var win in editWindow)
                {
                    if (win.CourseId == cId)
                    {
                        MessageBus.Default.Send(new ToastInfo()
                        {
                            Content = "当前课件已经打开",
                            IconType = ToastMessageIconType.Info
                        });

                        // A window that has never been shown has an actual size of 0, so
                        // CefWindow_Closing lets this close through without the confirmation
                        // dialog.
                        Close();
                        return;
                    }
                }

                MessageBus.Default.Send(new CourseWareEdite()
                {
                    CourseWareId = cId,
                    IsEdite = true
                }, "editecoursewaretoken");

                CourseBookInfo = courseInfo;
                NbParameters.Instance.WindowState = this.WindowState = WindowState.Maximized;
                btnMaximized.Content = MaximizedNormalImage;
                if (!string.IsNullOrEmpty(url))
                {
                    NavigateByJs(url, JsonConvert.SerializeObject(courseInfo));
                }
                Show();
                Activate();
                Focus();
                StatisticsCourseWareCommand.StatisticsDuringTimeStart(cId, true);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }

        }

        private void NavigateByJs(string url, string courseInfoData)
        {
            // The auth cookie, and the course-info cookie when there is data, are set on the
            // resource URL before the navigation starts.
            BrivenexService.AuthCookie(true);
            if (!string.IsNullOrEmpty(courseInfoData)) CefCookieManager.GetGlobal(null).AddCookie(ConstValues.BrivenexResourceUrl, "editCourse", courseInfoData);
            // The editor route is passed as a fragment after '#' on the resource URL; CourseId is
            // then taken from the same url.
            cefBrowser.NavigateTo(ConstValues.BrivenexResourceUrl + "#" + url);
            CourseId = BrivenexService.CourseIdByUrl(url);

        }

        private void TitleGrid_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button double click toggles maximize.
            if (e.ClickCount != 2) return;
            if (e.ChangedButton != MouseButton.Left) return;
            BtnMaximized_OnClick(sender, e);
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Activate();
            // Three outcomes: cancel (or a null result) does nothing, OK goes through Exit, and
            // the force option exits directly with 600.
            var dlg = new CompulsionMessageBox("是否关闭课件?") { Owner = this };
            var isok = dlg.ShowDialog();
            if (!isok.GetValueOrDefault(false)) return;
            if (dlg.Compulsion)
            {
                // The force-close option goes straight to ExitBrivenex without asking the page
                // first.
                mBriveNexJsEditeCommand.ExitBrivenex(600, this);
            }
            else
            {
                Exit();
            }
        }

        /// <summary>
        /// With no address loaded, the window exits directly with 100. Otherwise the page's
        /// window.NBeditorClose() runs. On editor or player pages nothing more happens here, which
        /// leaves the exit to the page; the page can send exitBrivenex.
        /// </summary>
        public void Exit()
        {
            if (cefBrowser.Address == null)
            {
                mBriveNexJsEditeCommand.ExitBrivenex(100, this);
            }
            else
            {
                // The page type is read from the address before the script runs.
                var isEdite = cefBrowser.Address.Contains(ConstValues.BriveNexEditUrl);
                var isPlayer = cefBrowser.Address.Contains(ConstValues.BriveNexPlayerUrl);
                try
                {
                    var url = "window.NBeditorClose();";
                    cefBrowser.Browser.GetMainFrame().ExecuteJavaScript(url, ConstValues.BrivenexResourceUrl, 0);
                }
                finally
                {
                    //不在编辑和预览页面时，直接关闭窗口
                    if (!isEdite && !isPlayer)
                    {
                        mBriveNexJsEditeCommand.ExitBrivenex(600, this);
                    }
                }
            }
        }

        /// <summary>
        /// A close of a window that has a size and where IsButtonClose is not set (for example
        /// Alt+F4) is cancelled and sent to the confirmation dialog instead. Otherwise cleanup
        /// runs: statistics stop, the command is cleared, the shared window state is reset to
        /// Normal, the browser is disposed and the flag is reset for the next close.
        /// </summary>
        private void CefWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if ((this.ActualWidth != 0 || this.ActualHeight != 0) && !IsButtonClose)
            {
                e.Cancel = true;
                this.BtnClose_OnClick(sender,null);
                return;
            }
            //统计-结束学习课件
            StatisticsCourseWareCommand.StatisticsDuringTimeClose(CourseId, true);
            mBriveNexJsEditeCommand.Clear();
            NbParameters.Instance.WindowState = WindowState.Normal;
            cefBrowser?.Dispose();
            IsButtonClose = false;
        }

        private void CefEditeWindow_Closed(object sender, EventArgs e)
        {
            // Broadcasts the end of editing with the same token and course id as the start message
            // in NavigateTo.
            MessageBus.Default.Send(new CourseWareEdite()
            {
                CourseWareId = CourseId,
                IsEdite = false
            }, "editecoursewaretoken");
        }

        public void BtnMinimized_OnClick(object sender, RoutedEventArgs e)
        {
            // The new state is mirrored into NbParameters, as in every state change here.
            NbParameters.Instance.WindowState = this.WindowState = WindowState.Minimized;
        }

        private void BtnMaximized_OnClick(object sender, RoutedEventArgs e)
        {
            NbParameters.Instance.WindowState = this.WindowState = this.WindowState == WindowState.Maximized
                ? WindowState.Normal
                : WindowState.Maximized;

            // These sizes are set on every toggle and act as the restored size, so un-maximizing
            // always gives a 500 by 410 window.
            this.Width = 500;
            this.Height = 410;
        }

        private void BtnLeftDebug_OnClick(object sender, RoutedEventArgs e)
        {
            var host = cefBrowser.Browser.GetHost();
            var windowInfo = CefWindowInfo.Create();
            windowInfo.SetAsPopup(host.GetWindowHandle(), "DevTools");
            // Opens Chromium DevTools as a popup owned by the browser's window handle.
            host.ShowDevTools(windowInfo, new DevToolsWebClient(), new CefBrowserSettings(), new CefPoint(0, 0));
        }
    }
}
