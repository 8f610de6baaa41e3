/*
 * Base WPF window for the player: the constructor hooks window events and builds a set of page
 * callbacks, and the Loaded handler creates the overlay and registers those callbacks with the
 * browser's message router. The callbacks keep a page combo box in step with the page, bring the
 * window to the front and pass GeoGebra saves to an overridable method. Title-bar dragging,
 * double-click maximize and the minimize, maximize and close buttons are handled here, and closing
 * the window ends the application. A hook on the window's message loop turns each WM_COPYDATA
 * message into a text command for subclasses through SwitchMessages.
 */
using SELMELIO.Cef;
using SELMELIO.Controls;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.WinAPI;
using SELMELIO.Windows;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;
using Xilium.CefGlue.WindowsForms;
using SELMELIO.Player.PlayWindowComponents;
using SELMELIO.Player.Web;

namespace SELMELIO.Player.Players
{
    public class PlayerBaseWindow : Window
    {
        #region propnames
        /// <summary>
        /// 浮动层锚定的可视控件
        /// </summary>
        public static readonly DependencyProperty OverLayPlacementTargetProperty;

        /// <summary>
        /// Backing field for cefBrowser; like OverLayPlacementTargetProperty it is registered in
        /// the static constructor without a change callback.
        /// </summary>
        public static readonly DependencyProperty cefBrowserProperty;
        #endregion
        #region Property
        /// <summary>
        /// 学科资源（视频）文件绝性路径
        /// </summary>
        public string ResId { get; set; }


        public System.Windows.FrameworkElement OverLayPlacementTarget
        {
            get { return (System.Windows.FrameworkElement)GetValue(OverLayPlacementTargetProperty); }
            set { SetValue(OverLayPlacementTargetProperty, value); }
        }

        public CefWebBrowser cefBrowser
        {
            get {
                return (CefWebBrowser)GetValue(cefBrowserProperty);
            }
            set {
                SetValue(cefBrowserProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// True until the document's first page has loaded.
        /// </summary>
        protected bool isLoadingFirstFrame = true;

        /// <summary>
        /// Which way the last rotate command turned: true to the right.
        /// </summary>
        protected bool IsRotatePage;

        /// <summary>
        /// The page's callbacks (page numbers, page count, activation, GeoGebra saves).
        /// </summary>
        protected readonly PlayerJsEvent mJsEvent;

        #region constructor
        /// <summary>
        /// Stays null until InitOverLay first runs, so ShowLoadingWaiting and HiddenLoadingWaiting
        /// do nothing before the window has loaded.
        /// </summary>
        protected PlayersOverlay mPlayerOverLay;
        public PlayerBaseWindow()
            : base()
        {
            this.Loaded += PlayerBaseWindow_Loaded;
            this.Closed += PlayerBaseWindow_Closed;
            this.StateChanged += PlayerBaseWindow_StateChanged;
            // Each callback looks up ComboxPage by name when it fires; if no such element exists
            // or it is not a PageComboBox, the null-conditional call makes it a no-op.
            mJsEvent = new PlayerJsEvent
            {
                PageNumChanged = page => (FindName("ComboxPage") as PageComboBox)?.SetCurPage(page),
                LoadFinished = (type, pageCount) => (FindName("ComboxPage") as PageComboBox)?.SetPageCount(pageCount),
                Activated = () => Activate(),
                GGBSaved = GGBSave,
            };
        }

        private void PlayerBaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            InitOverLay();
            // The page reaches mJsEvent through the browser's message router.
            var browser = FindName("cefBrowser") as CefWebBrowser;
            if (browser != null)
            {
                browser.NativeBrowser.MessageRouter.AddHandler(new XCMessageHandler(mJsEvent), false);
            }
        }

        /// <summary>
        /// 初始化浮动层: the overlay is made once and shown over the placement target (or the
        /// window's content) once the window is up.
        /// </summary>
        protected virtual void InitOverLay()
        {
            // Repeated calls reuse the same overlay instead of creating another one.
            if (mPlayerOverLay == null)
            {
                mPlayerOverLay = new PlayersOverlay();
            }
            // Before the window is loaded the overlay is only created, not shown; the IsVisible
            // check stops Show from being called twice.
            if (IsLoaded && !mPlayerOverLay.IsVisible)
            {
                // Reads as OverLayPlacementTarget ?? (Content as FrameworkElement); for example,
                // with no target set and a Grid as Content, the overlay anchors to that Grid.
                mPlayerOverLay.PlacementTarget = OverLayPlacementTarget ?? Content as FrameworkElement;
                mPlayerOverLay.Show();
            }
        }

        /// <summary>
        /// 显示加载等待
        /// </summary>
        protected void ShowLoadingWaiting()
        {
            if (mPlayerOverLay != null)
            {
                mPlayerOverLay.ucWaiing.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 隐藏加载等待: the document is up, so its status bar takes commands.
        /// </summary>
        protected void HiddenLoadingWaiting()
        {
            if (mPlayerOverLay != null)
            {
                mPlayerOverLay.ucWaiing.Visibility = Visibility.Collapsed;
            }
            // Enabling the status bar here ties it to the end of loading, so its commands can be
            // used only after this call.
            var statusBar = FindName("MyStatusBar") as UIElement;
            if (statusBar != null)
            {
                statusBar.IsEnabled = true;
            }
        }
        #endregion
        #region method
        /// <summary>
        /// Runs before any instance exists, so both property fields are set before the CLR wrappers
        /// above are used.
        /// </summary>
        static PlayerBaseWindow()
        {
            OverLayPlacementTargetProperty = DependencyProperty.Register("OverLayPlacementTarget", typeof(System.Windows.FrameworkElement), typeof(PlayerBaseWindow), new FrameworkPropertyMetadata((PropertyChangedCallback)null));
            cefBrowserProperty = DependencyProperty.Register("cefBrowser", typeof(CefWebBrowser), typeof(PlayerBaseWindow), new FrameworkPropertyMetadata((PropertyChangedCallback)null));
        }

        /// <summary>
        /// 消息层操作消息发生时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void CefBrowser_LoadEnd(object sender, LoadEndEventArgs e)
        {

        }

        /// <summary>
        /// 消息层操作加载错误时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void CefBrowser_LoadError(object sender, LoadErrorEventArgs e)
        {

        }

        #region title warp and HwndSource hook
        private void TitleBor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double click toggles maximize and returns without starting a drag; a single click
            // lets DragMove move the window while the button is held.
            if (e.ClickCount == 2)
            {
                btnMaximized_Click(sender, e);
                return;
            }
            this.DragMove();
        }

        protected virtual void btnClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 关闭播放器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlayerBaseWindow_Closed(object sender, EventArgs e)
        {
            // Shuts down the whole application, not just this window, so any other open windows
            // close too.
            Application.Current.Shutdown();
        }

        private void btnMaximized_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only Normal leads to Maximized; both Maximized and Minimized go back to Normal.
            if (base.WindowState == System.Windows.WindowState.Normal)
            {
                base.WindowState = System.Windows.WindowState.Maximized;
                return;
            }
            base.WindowState = System.Windows.WindowState.Normal;
        }

        private void btnMinimized_Click(object sender, System.EventArgs e)
        {
            base.WindowState = System.Windows.WindowState.Minimized;
        }

        private void PlayerBaseWindow_StateChanged(object sender, System.EventArgs e)
        {
            // GetTemplateChild searches only the window's control template, so it returns null
            // when the template has no such part; the tooltip is then left unchanged, as it is
            // when the window is minimized.
            var btnMaximized_Tool = this.GetTemplateChild("btnMaximized_Tool") as System.Windows.FrameworkElement;
            if (Application.Current.MainWindow != null && btnMaximized_Tool != null)
            {
                switch (this.WindowState)
                { 
                    case System.Windows.WindowState.Maximized:
                        // Tooltip text for restore while maximized.
                        btnMaximized_Tool.ToolTip = "还原";
                        break;
                    case System.Windows.WindowState.Normal:
                        // Tooltip text for maximize while in normal size.
                        btnMaximized_Tool.ToolTip = "最大化";
                        break;
                }
            }
        }

        /// <summary>
        /// 窗口创建之初，集成，监听消息循环
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(System.EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The window handle exists from OnSourceInitialized on, so the hook is added before
            // any message reaches WndProc.
            IntPtr handle = new WindowInteropHelper(this).Handle;
            HwndSource hwndSource = HwndSource.FromHwnd(handle);
            hwndSource.AddHook(new HwndSourceHook(this.WndProc));
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            const int WM_COPYDATA = 0x004A;
            switch (msg)
            {
                case WM_COPYDATA:
                    // lParam points to the sender's COPYDATASTRUCT; the payload is read as a
                    // zero-terminated ANSI string, so the text ends at its first zero byte.
                    var cpStruct = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
                    string msg1 = Marshal.PtrToStringAnsi(cpStruct.lpData);
                    SwitchMessages(msg1);
                    break;
            }


            // Returns zero and never sets handled, so WPF still processes every message, including
            // WM_COPYDATA.
            return IntPtr.Zero;
        }

        /// <summary>
        /// Receives the text of each WM_COPYDATA message; the base version ignores it and
        /// subclasses decide what each command does.
        /// </summary>
        protected virtual void SwitchMessages(string msg)
        {

        }

        /// <summary>
        /// GGb数据保存
        /// </summary>
        /// <param name="ggbBase64"></param>
        /// <param name="pngBase64"></param>
        public virtual void GGBSave(string ggbBase64, string pngBase64) { }
        #endregion

        #endregion
    }
}
