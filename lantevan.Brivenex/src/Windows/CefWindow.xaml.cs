/*
 * Hosts a single Chromium (CEF) browser window, created once through Instance and rebuilt after
 * each close because the Closing handler clears _instance. NavigateTo and NavigateByJs reset
 * cookies, load a page under ConstValues.BrivenexResourceUrl, show and maximize the window, and
 * start the statistics timer. Another window can send text through WM_COPYDATA. WndProc, hooked at
 * SourceInitialized, passes that text to SwitchMessages, which splits it into a function name and
 * parameters and runs the matching BriveNexJsCommand call on the UI dispatcher. Window state, the
 * KillMe flag and the editor flag are kept in step with NbParameters.Instance at each navigation,
 * button click and close.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xilium.CefGlue;

using SELMELIO.Cef.Utils;
using lantevan.Brivenex.Extensions;
using lantevan.Brivenex.RemoteControl.Commands;
using lantevan.sdk.reader.ViewModel;
using System.ComponentModel;
using SELMELIO.LantevanUtility;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Cef;
using System.Windows.Interop;
using SELMELIO.WinAPI;
using lantevan.Brivenex.Commands;
using SELMELIO.Utilities;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;

namespace lantevan.Brivenex.Windows
{
    /// <summary>
    /// 教学辅助浏览窗口
    /// </summary>
    public partial class CefWindow : Window
    {
        #region 单例模式
        /// <summary>
        /// 卡片窗口实例
        /// </summary>
        private static CefWindow _instance;
        /// <summary>
        /// 实例线程锁
        /// </summary>
        private static readonly object _locker = new object();
        /// <summary>
        /// 获取卡片窗口实例
        /// </summary>
        public static CefWindow Instance
        {
            // The outer null check skips the lock once a window exists. The inner check stops a
            // thread that was waiting on the lock from building a second window after the first
            // thread already did.
            get
            {
                if (null == _instance)
                {
                    lock (_locker)
                    {
                        if (null == _instance)
                        {
                            _instance = new CefWindow();
                        }
                    }
                }
                return _instance;
            }
        }

        #endregion 

        #region 属性

        /// <summary>
        /// Set from the caller by NavigateTo and cleared by NavigateToLocal and Closing. It chooses
        /// the exit path in Exit and is passed to AuthCookie and both statistics calls.
        /// </summary>
        private bool _isEditor;

        /// <summary>
        /// When false, Closing cancels any close of a window with non-zero size and routes it to
        /// the confirmation dialog. Closing resets it to false at the end.
        /// </summary>
        public bool IsButtonClose { set; get; }
        /// <summary>
        /// Set by SetMode. While true, SizeChanged forces the window back to maximized and WndProc
        /// leaves WM_GETMINMAXINFO to default processing.
        /// </summary>
        public bool IsOnClassMode { set; get; }
        /// <summary>
        /// Derived from the navigated url by NavigateByJs and reported to StatisticsDuringTimeClose
        /// when the window closes.
        /// </summary>
        public string CourseId { set; get; }
        public UploadData UploadDataCallback { set; get; }
        public bool IsLoadedFinished { set; get; }
        /// <summary>
        /// Starts as an empty object, so reads before the first NavigateTo get a non-null value;
        /// NavigateTo replaces it with the caller's object.
        /// </summary>
        public CalbeVanwareInfoResponse CourseBookInfo { set; get; } = new CalbeVanwareInfoResponse();
      
        /// <summary>
        /// Characters placed in btnMaximized.Content: the first while maximized, the second in any
        /// other state.
        /// </summary>
        private const string MaximizedNormalImage = "\uE62B";
        private const string MinimizedNormalImage = "\uE60F";
        #endregion

        /// <summary>
        /// Private, so the only way to get a window is through Instance.
        /// </summary>
        private CefWindow()
        {
            InitializeComponent();
            // CloseBtn and DebugBtna take System.Windows.Forms anchors and BringToFront, so they
            // are Windows Forms controls pinned to the bottom-left and bottom-right corners and
            // raised to the top of their z-order.
            this.CloseBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom |
                                   System.Windows.Forms.AnchorStyles.Left;
            this.CloseBtn.BringToFront();
            this.DebugBtna.Anchor = System.Windows.Forms.AnchorStyles.Right |
                                   System.Windows.Forms.AnchorStyles.Bottom;
            this.DebugBtna.BringToFront();

            Closing += CefWindow_Closing;
            Activated += CefWindow_Activated;
            TitleGrid.MouseLeftButtonDown += (s, e) =>
            {
                // DragMove requires the left button to be down, which this event guarantees.
                DragMove();
            };
            SizeChanged += (s, e) =>
            {
                // In class mode any size change, including a restore, snaps the window back to
                // maximized. The glyph is then updated from the resulting state.
                if (IsOnClassMode)
                {
                    WindowState = WindowState.Maximized;
                }
                btnMaximized.Content = WindowState == WindowState.Maximized
                    ? MaximizedNormalImage
                    : MinimizedNormalImage;
            };
            Loaded += CefWindow_Loaded;
            // The hook needs a window handle, which exists only from SourceInitialized on, not in
            // the constructor.
            SourceInitialized += Window_SourceInitialized;
            // Returning true for any address containing "calvenix.html" lets the browser control
            // treat that navigation differently from the rest; every other address returns false.
            cefBrowser.OnBeforeBrowseCallBack = p =>
            {
                if (p.Contains("calvenix.html"))//新窗口打开页面
                {
                    return true;
                }
                return false;
            };
            cefBrowser.MapTouchToMouse = (url) =>
            {
                // Returns true for every url, so touch-to-mouse mapping applies to all pages.
                return true;
            };

            // The branch constant picks the title and the title-bar image; any other branch keeps
            // the XAML defaults. CefWindow_Loaded later overwrites Title, so only the image lasts
            // past loading.
            if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.英语)
            {
                Title = "人教英语教学系统";
                BitmapImage bi = new BitmapImage(new Uri("../Images/lantevan_en_logo_title.png", UriKind.Relative));
                this.titleImage.Source = bi;
            }
            else if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.广西)
            {
                Title = "八桂教学通";
                BitmapImage bi = new BitmapImage(new Uri("../Images/logo_title_gx.png", UriKind.Relative));
                this.titleImage.Source = bi;
            }
            else if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.武汉)
            {
                Title = "人教智慧教学平台（武汉）";
                BitmapImage bi = new BitmapImage(new Uri("../Images/logo_title_wh.png", UriKind.Relative));
                this.titleImage.Source = bi;
            }
            else if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.信息技术教学系统)
            {
                Title = "人教信息技术教学系统";
                BitmapImage bi = new BitmapImage(new Uri("../Images/logo_title_xxjs.png", UriKind.Relative));
                this.titleImage.Source = bi;
            }
            var strs = Environment.GetCommandLineArgs().ToList();
            // Launching with -testnb shows both the WPF and the Windows Forms debug buttons, and
            // both open DevTools.
            if (strs.Contains("-testnb"))
            {
                this.DebugBtn.Visibility = System.Windows.Visibility.Visible;
                this.DebugBtna.Visible = true;
            }

        }

        private void CefWindow_Activated(object sender, EventArgs e)
        {
            // BeginInvoke defers focusing the browser until activation has finished. Browser and
            // host can be null before the browser is created, hence the null-conditional calls.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                cefBrowser.Browser?.GetHost()?.SetFocus(true);
            }));
        }

        private void CefWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes so the title is set only on the first Loaded, even though Loaded can
            // fire again.
            Loaded -= CefWindow_Loaded;
            Title = "CalbeVanware";
        }

        /// <summary>
        /// The Windows Forms close button is visible while loading (isComplete false) and hidden
        /// once loading completes. Its click exits without confirmation.
        /// </summary>
        public void CefBrowser_LoadingStateChange(bool isComplete)
        {
            //控制关闭按钮
            this.CloseBtn.Visible = !isComplete;
        }

        /// <summary>
        /// Handles two messages. Outside class mode, WM_GETMINMAXINFO is answered by
        /// AdjustWorkingArea using MinWidth and MinHeight, and marked handled so default processing
        /// is skipped. WM_COPYDATA carries a command string that is handled synchronously inside
        /// the window procedure.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WinApi.WM_GETMINMAXINFO:
                    if (!IsOnClassMode)
                    {
                        AdjustWorkingArea.Adjust(hwnd, lParam, (int)MinWidth, (int)MinHeight);
                        handled = true;
                    }
                    break;
                case WinApi.WM_COPYDATA:
                    //接收父窗体的HTML数据
                    var dataStruct = (WinApi.CopyDataStruct)Marshal.PtrToStructure(lParam, typeof(WinApi.CopyDataStruct));
                    string method = dataStruct.lpData;
                    this.SwitchMessages(method);
                    break;
            }
            return hwnd;
        }

        #region 在线素材组件消息

        /// <summary>
        /// 转发在线素材部分组件消息
        /// </summary>
        /// <param name="msg"></param>
        private void SwitchMessages(string msg)
        {
            // The name comes before "??<*>()??" and the parameters are joined by "&&<*>&&". For
            // example, "playEditHtml??<*>()??a&&<*>&&b&&<*>&&3" gives functionName "playEditHtml"
            // and funcParams ["a","b","3"]. Any text after a second name separator is ignored.
            string[] sArray1 = { "??<*>()??" };
            string[] sArray2 = { "&&<*>&&" };
            string[] strArray1 = msg.Split(sArray1, StringSplitOptions.None);
            string functionName = strArray1[0];
            // Stays null when the message has no separator, so every case that reads funcParams[0]
            // needs the separator and at least one parameter.
            string[] funcParams = null;
            if (strArray1.Length > 1)
            {
                funcParams = strArray1[1].Split(sArray2, StringSplitOptions.None);
            }
            LogHelper.Instance.Info("CEF  JS Function[" + functionName + "] was called");
            // Each case runs through Application.Current.Dispatcher.Invoke, which is synchronous,
            // so the window procedure waits until the command finishes.
            switch (functionName)
            {

                case "exitBrivenex":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.ExitBrivenex();
                    }));

                    break;
                case "selectedChapterDialog":
                    // Passes the method group directly; it behaves the same as the lambdas around
                    // it.
                    Application.Current.Dispatcher.Invoke(new Action(BriveNexJsCommand.SelectedChapter));
                    break;
                case "lantevanShareResource":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.LantevanShareResource(funcParams[0]);
                    }));
                    break;
                case "platformShareResource":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.PlatformShareResource(funcParams[0]);
                    }));
                    break;
                case "schoolShareResource":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.SchoolShareResource(funcParams[0]);
                    }));
                    break;
                case "embeddedShareResource":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.EmbeddedShareResource(funcParams[0]);
                    }));
                    break;
                case "myShareResource":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.MyResource(funcParams[0]);
                    }));
                    break;
                case "createNewMyResource":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.CreateNewMyResource();
                    }));
                    break;
                case "playShareyResource":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // The third parameter must be an integer string; Convert.ToInt32 turns "3"
                        // into 3.
                        BriveNexJsCommand.PlayShareResource(funcParams[0], funcParams[1], Convert.ToInt32(funcParams[2]));
                    }));
                    break;
                case "insertTextbook":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.InsertTextbook();
                    }));
                    break;
                case "insertChineseCard":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.InsertChineseCard(funcParams[0]);
                    }));
                    break;
                case "nbPlayerWindowMin":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.NbPlayerWindowMin();
                    }));
                    break;
                case "nbEditorWindowClose":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.NbEditorWindowClose();
                    }));
                    break;
                case "lantevanQrcode":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.LantevanQrcode();
                    }));
                    break;
                case "playEditHtml":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.PlayEditHtml(funcParams[0], funcParams[1], Convert.ToInt32(funcParams[2]));
                    }));
                    break;
                case "searchExerciseList":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.SearchExerciseList(funcParams[0]);
                    }));
                    break;
                case "searchExerciseType":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.SearchExerciseType(funcParams[0]);
                    }));
                    break;
                case "selectedExerciseChapterDialog":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.SelectedExerciseChapterDialog();
                    }));
                    break;
                case "startSendExercise":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.StartSendExercise(funcParams[0]);
                    }));
                    break;
                case "sendExerciseInfo":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // The name "sendExerciseInfo" is routed to ReviewExercise, not to a method
                        // of the same name.
                        BriveNexJsCommand.ReviewExercise(funcParams[0]);
                    }));
                    break;
                case "myResourceMindWindow":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.MyResourceMindWindow(funcParams[0]);
                    }));
                    break;
                case "playerCurrentPage":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.PlayerCurrentPage(funcParams[0]);
                    }));
                    break;
                case "showLantevanTools":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // The first parameter is parsed into a LantevanTool value before the call.
                        BriveNexJsCommand.ShowLantevanTools(funcParams[0].Parse<LantevanTool>());
                    }));
                    break;
                case "gameDataSubmit":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.GameDataSubmit(funcParams[0]);
                    }));
                    break;
                case "endCoursewareSameScreen":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.EndCoursewareSameScreen();
                    }));
                    break;
                case "keyPoint":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.KeyPoint(funcParams[0]);
                    }));
                    break;
                case "begainCoursewareSameScreen":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // The name "begainCoursewareSameScreen" is routed to ReadyGame.
                        BriveNexJsCommand.ReadyGame(funcParams[0]);
                    }));
                    break;
                case "sildeBy":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // The first parameter is parsed as a BrivenexStep; the second is passed
                        // through as text.
                        BriveNexJsCommand.Silde(funcParams[0].Parse<BrivenexStep>(), funcParams[1]);
                    }));
                    break;
                case "sildeByBtn":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.SildeByBtn(funcParams[0].Parse<BrivenexStep>());
                    }));
                    break;
                case "playerCurrentPageNow":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.PlayerCurrentPageNow(funcParams[0]);
                    }));
                    break;
                case "changeState":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.ChangeState(funcParams[0]);
                    }));
                    break;
                case "nbReady":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // The first parameter is converted with the ToInt extension before NbReady
                        // receives it.
                        BriveNexJsCommand.NbReady(funcParams[0].ToInt());

                    }));
                    break;
                case "pushPenData":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.PushPenData(funcParams[0], funcParams[1]);
                    }));
                    break;
                case "openBrush":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BriveNexJsCommand.OpenBrush(funcParams[0]);
                    }));
                    break;
                default:
                    // Unknown names are only logged at debug level, and the log includes the whole
                    // raw message with its parameters.
                    LogHelper.Instance.Debug(string.Format("CEF 消息[{0}]未处理。", msg));
                    break;

            }
        }
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // Gets the HwndSource for this window's handle so that WndProc can be added as a
            // message hook.
            var source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (source != null)
            {
                source.AddHook(WndProc);
            }
        }

        #endregion

        /// <summary>
        /// 切换Windows
        /// </summary>
        /// <param name="isOnClass"></param>
        public void SetMode(bool isOnClass)
        {
            // CanMinimize and a visible title bar are the baseline for both modes. Only class mode
            // then hides the title, removes the height limit and disables resizing.
            this.IsOnClassMode = isOnClass;
            ResizeMode = System.Windows.ResizeMode.CanMinimize;
            TitleGrid.Visibility = Visibility.Visible;
            if (!isOnClass)
                return;
            TitleGrid.Visibility = System.Windows.Visibility.Collapsed;
            MaxHeight = double.PositiveInfinity;
            ResizeMode = System.Windows.ResizeMode.NoResize;
        }
        /// <summary>
        /// 返回当前页码
        /// </summary>
        /// <returns></returns>
        public int CurrentPage()
        {
            // Reads the "playPageNum" cookie for the resource url, trims it and converts it with a
            // default of 0. A cookie value of " 12 " gives 12. Any exception on the way is logged
            // and yields 0.
            int pageNumber;
            try
            {
                string stringWithSemiColon = CefCookieManager.GetGlobal(null).GetCookie("playPageNum", ConstValues.BrivenexResourceUrl);
                LogHelper.Instance.Info("当前课件页码:" + stringWithSemiColon);
                pageNumber = stringWithSemiColon.Trim().ToInt(0);
            }
            catch (Exception exception)
            {
                LogHelper.Instance.Error(exception);
                pageNumber = 0;
            }
            return pageNumber;
        }

        internal void NavigateToLocal(string url)
        {
            try
            {
                // A plain navigation: it clears the editor flag but sets no cookies and starts no
                // statistics timer, unlike NavigateTo.
                _isEditor = false;
                NbParameters.Instance.KillMe = false;
                // The maximized state is written to both the window and NbParameters, and KillMe
                // is cleared, so the shared state matches an open window.
                NbParameters.Instance.WindowState = this.WindowState = WindowState.Maximized;
                btnMaximized.Content = MaximizedNormalImage;
                cefBrowser.NavigateTo(url);
                Show();
                Activate();
                Focus();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }

        /// <summary>
        /// 导航到指定页面
        /// </summary>
        /// <param name="url"></param>
        public void NavigateTo(string url, CalbeVanwareInfoResponse courseInfo, bool isEditor = false)
        {
            try
            {
                // The editor flag must be set before NavigateByJs, because AuthCookie reads it.
                _isEditor = isEditor;
                CourseBookInfo = courseInfo;
                NbParameters.Instance.KillMe = false;
                NbParameters.Instance.WindowState = this.WindowState = WindowState.Maximized;
                btnMaximized.Content = MaximizedNormalImage;
                // An empty url skips navigation, but the window is still shown and the statistics
                // timer still starts, using CourseIdByUrl of that empty url.
                if (!string.IsNullOrEmpty(url))
                {
                    // courseInfo is serialized to JSON, which NavigateByJs stores as the
                    // "editCourse" cookie.
                    NavigateByJs(url, Newtonsoft.Json.JsonConvert.SerializeObject(courseInfo));
                }
                Show();
                Activate();
                Focus();
                StatisticsCourseWareCommand.StatisticsDuringTimeStart(BrivenexService.CourseIdByUrl(url), _isEditor);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }

        /// <summary>
        /// 在程序内跳转到对应页面
        /// </summary>
        /// <param name="url"></param>
        /// <param name="courseInfoData"></param>
        private void NavigateByJs(string url, string courseInfoData)
        {
            // The cookies for the resource url are deleted, then the auth cookie and the optional
            // "editCourse" cookie are set. All of this happens before navigating, so the page load
            // sees the new cookies.
            CookieHelper.DeleteCefCookies(ConstValues.BrivenexResourceUrl);
            BrivenexService.AuthCookie(_isEditor);
            if (!string.IsNullOrEmpty(courseInfoData))
            {
                CefCookieManager.GetGlobal(null).AddCookie(ConstValues.BrivenexResourceUrl, "editCourse", courseInfoData);
            }
            // The url becomes the fragment after '#'. For example, "/player?id=5" becomes
            // "{BrivenexResourceUrl}#/player?id=5".
            string fullUrl = $"{ConstValues.BrivenexResourceUrl}#{url}";
            // If the browser is already on the resource page, only the fragment would change and a
            // browser does not reload for that. The script therefore sets href and then calls
            // reload.
            if (!string.IsNullOrEmpty(cefBrowser.Address) && cefBrowser.Address.Contains(ConstValues.BrivenexResourceUrl))
            {
                // SerializeObject turns fullUrl into a quoted and escaped JSON string, which is a
                // valid JavaScript string literal.
                string script = $"window.location.href = {Newtonsoft.Json.JsonConvert.SerializeObject(fullUrl)};window.location.reload()";
                cefBrowser.Browser.GetMainFrame().ExecuteJavaScript(script, null, 0);
            }
            else
            {
                cefBrowser.NavigateTo(fullUrl);
            }
            CourseId = BrivenexService.CourseIdByUrl(url);
            CookieHelper.RefreshCookies();
        }

        /// <summary>
        /// 标题栏监听鼠标点击事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitleGrid_OnMouseDown(object sender, MouseButtonEventArgs e)
        {

            // Only a left-button double-click toggles maximize; single clicks fall through to the
            // DragMove handler.
            if (e.ClickCount != 2)
            {
                return;
            }
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }
            this.BtnMaximized_OnClick(sender, e);
        }

        /// <summary>
        /// 关闭按钮点击事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            // Brings the window to the front so the owned confirmation dialog shows above it.
            // Cancel or close returns without exiting. The forced option calls ExitBrivenex(600)
            // directly.
            Activate();
            // Closing of the dialog other than by a true result counts as cancel.
            CompulsionMessageBox confirmBox = new CompulsionMessageBox("是否关闭课件?");
            confirmBox.Owner = this;
            if (!confirmBox.ShowDialog().GetValueOrDefault(false))
            {
                return;
            }
            if (confirmBox.Compulsion)
            {
                Commands.BriveNexJsCommand.ExitBrivenex(600);
                return;
            }
            this.Exit();
        }

        /// <summary>
        /// Runs the page's NBeditorClose and then picks an exit call. Non-editor sessions always
        /// call ExitBrivenex(). Editor sessions call ExitBrivenex(600) only when the address is
        /// neither the edit nor the player url; otherwise no exit call is made here.
        /// </summary>
        public void Exit()
        {
            // A null address means no page has loaded, so the window exits at once without running
            // any script.
            if (cefBrowser.Address == null)
            {
                lantevan.Brivenex.Commands.BriveNexJsCommand.ExitBrivenex();
                return;
            }
            // The address is checked before the script runs, so the decision below depends on the
            // page as it was at the time of the call.
            bool bCallEditorClose = cefBrowser.Address.Contains(ConstValues.BriveNexEditUrl);
            bool bCallPlayerClose = cefBrowser.Address.Contains(ConstValues.BriveNexPlayerUrl);
            try
            {
                //关闭时强制关闭编辑器
                string jsClose = "window.NBeditorClose();";
                cefBrowser.Browser.GetMainFrame().ExecuteJavaScript(jsClose, ConstValues.BrivenexResourceUrl, 0);
            }
            finally
            {
                if (!_isEditor)
                {
                    lantevan.Brivenex.Commands.BriveNexJsCommand.ExitBrivenex();
                }
                if (_isEditor && !bCallEditorClose && !bCallPlayerClose)
                {
                    lantevan.Brivenex.Commands.BriveNexJsCommand.ExitBrivenex(600);
                }

            }
        }

        public void BtnMinimized_OnClick(object sender, RoutedEventArgs e)
        {
            // The state is mirrored into NbParameters, as every state change in this window is.
            NbParameters.Instance.WindowState = WindowState = WindowState.Minimized;
        }

        private void BtnMaximized_OnClick(object sender, RoutedEventArgs e)
        {
            // Toggles between Maximized and Normal and records the result in NbParameters.
            NbParameters.Instance.WindowState = WindowState = WindowState == WindowState.Maximized
                ? WindowState.Normal
                : WindowState.Maximized;
            // The size is set to 500 by 410 on every toggle, so restoring always comes back at
            // that size.
            Width = 500;
            Height = 410;
        }

        private void BtnLeftDebug_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens DevTools as a popup owned by the browser host's window at position (0,0),
            // using an empty DevToolsWebClient.
            var host = cefBrowser.Browser.GetHost();
            var windowInfo = CefWindowInfo.Create();
            windowInfo.SetAsPopup(host.GetWindowHandle(), "DevTools");
            host.ShowDevTools(windowInfo, new DevToolsWebClient(), new CefBrowserSettings(), new CefPoint(0, 0));
        }

        private async void CefWindow_Closing(object sender, CancelEventArgs e)
        {
            // True when the window has any non-zero actual size. A close not started by a button
            // while this is true is cancelled and sent to the confirmation dialog instead.
            var isInvisibility = this.ActualWidth != 0 || this.ActualHeight != 0;//窗口隐藏造成的关闭
            if (!IsButtonClose && isInvisibility)
            {
                // e.Cancel is set before any await. In an async void handler, only changes made
                // before the first await reach the closing logic.
                e.Cancel = true;
                BtnClose_OnClick(sender, null);
                return;
            }
            // Teardown order: statistics, command cleanup, shared flags, browser disposal, then
            // clearing _instance so the next Instance read builds a new window.
            StatisticsCourseWareCommand.StatisticsDuringTimeClose(CourseId, _isEditor);
            Commands.BriveNexJsCommand.Clear();
            NbParameters.Instance.KillMe = true;
            NbParameters.Instance.WindowState = WindowState.Normal;
            cefBrowser?.Dispose();
            _instance = null;
            // The code after this await runs later, after the close has already gone ahead.
            await ExecuteRemoteCommand.StopRemoteControl();
            _isEditor = false;
            IsButtonClose = false;
        }

        private void CloseBtn_OnClick(object sender, EventArgs e)
        {
            // Exits at once without the confirmation dialog used by BtnClose_OnClick.
            lantevan.Brivenex.Commands.BriveNexJsCommand.ExitBrivenex();
        }

        private void Debug_OnClick(object sender, EventArgs e)
        {
            // Forwards the Windows Forms debug button's click to the WPF handler, which ignores
            // its arguments.
            this.BtnLeftDebug_OnClick(sender, null);
        }
    }
}
