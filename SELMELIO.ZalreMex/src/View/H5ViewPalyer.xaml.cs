/*
 * Hosts a local H5 package in a CEF browser window that opens at half the virtual screen size in
 * the top-left corner. Closing the window disposes the browser. The browser's Disposed handler
 * then runs once on a background task: it deletes the folder that holds the start file and clears
 * the tempWin folder. On Windows 10 or later the window is registered for touch, and its window
 * messages are passed to MessageTouchDevice. Pressing on the grid drags the window, and a double
 * click toggles between maximized and normal.
 */
using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.OsInfo;
using SELMELIO.Threading;
using SELMELIO.WmTouchDevice;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// H5ViewPalyer.xaml 的交互逻辑
    /// </summary>
    public partial class H5ViewPalyer : Window
    {
        /// <summary>
        /// Used both as the browser's start URL and, through GetDirectoryName, as the package
        /// folder that is deleted on dispose, so it is expected to be a local file path.
        /// </summary>
        private string mStarturl;
        private string mTitle;

        private string ut;
        /// <summary>
        /// 资源包的根目录
        /// </summary>
        public string DataFolderPath { get { return ut; } set { ut = value; } }
        /// <summary>
        /// 是否已经调用过清空资源包了
        /// </summary>
        bool isDel;
        /// <summary>
        /// 构造函数 
        /// </summary>
        /// <param name="strUrl"></param>
        /// <param name="strTitle"></param>
        public H5ViewPalyer(string strUrl, string strTitle)
        {
            InitializeComponent();
            mStarturl = strUrl;
            cefBrowser.IsAllowBrowerBackForworad = true;
            cefBrowser.StartUrl = mStarturl;
            mTitle = strTitle;
            //添加Cef回调函数
            cefBrowser.OnBeforeBrowseCallBack = new Xilium.CefGlue.WindowsForms.OnBeforeBrowseHandle(OnBeforeBrowse);
            // Removing the handler before adding it keeps a single subscription, so the handler is
            // not attached twice.
            cefBrowser.Disposed -= CefBrowser_Disposed;
            cefBrowser.Disposed += CefBrowser_Disposed;
            InitSize();
            //激活窗口焦点
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                try
                {
                    this.Activate();
                    cefBrowser.Browser?.GetHost()?.SetFocus(true);
                }
                catch { }
            }));

        }


        /// <summary>
        /// 如果窗口的关闭代表资源包是删除了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CefBrowser_Disposed(object sender, EventArgs e)
        {
            // This flag makes the cleanup run at most once, even if Disposed is raised again.
            if (isDel) return;
            isDel = true;
            TaskEx.Run(() =>
            {
                try
                {
                    Thread.Sleep(50);
                    //移除文件夹
                    var gamePath = System.IO.Path.GetDirectoryName(mStarturl);
                    if (Directory.Exists(gamePath))
                    {
                        UtilityHelper.DelDirFiles(gamePath);
                        Directory.Delete(gamePath);
                    }
                    //删除tempWin 这个是会话资源
                    try
                    {
                        var tem = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tempWin");
                        UtilityHelper.DelDirFiles(tem);
                    }
                    catch { }
                }
                catch (Exception ex)
                {
                    // The work runs on a background task, so errors are logged instead of being
                    // rethrown to the caller.
                    LogHelper.Instance.Error(ex.ToString());
                }
            });
        }
        /// <summary>
        /// JS调用H5拦截回调
        /// </summary>
        /// <param name="strUrl"></param>
        private bool OnBeforeBrowse(string strUrl)
        {
            if (strUrl.Contains("command"))
            {
                return true;
            }
            return false;
        }
        private void Window_StateChanged(object sender, EventArgs e)
        {
            // Every state change, including restoring from maximized, resets the window to half
            // size at 0,0.
            InitSize();
        }
        /// <summary>
        /// 初始化播放器的初始尺寸
        /// </summary>
        private void InitSize()
        {
            // VirtualScreen spans all monitors. For example, two 1920x1080 screens side by side
            // give 3840x1080, so the window becomes 1920x540 (integer division).
            System.Drawing.Rectangle rec = System.Windows.Forms.SystemInformation.VirtualScreen;
            Width = rec.Width / 2;
            Height = rec.Height / 2;
            Left = 0;
            Top = 0;
        }

        private void Window_Closed(object sender, EventArgs e)
        {


        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Disposing the browser raises Disposed, which starts the package folder deletion.
                // Errors are logged and the close still goes ahead.
                this.cefBrowser.Dispose();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }
        /// <summary>
        /// 适配Touch屏幕相应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // Below Windows 10 no touch registration or hook is added.
            if (Environment.OSVersion.IsLessThan(OsVersion.Windows10))
            {
                return;
            }

            Window window = Window.GetWindow(this);
            if (window != null)
            {
                WindowInteropHelper helper = new WindowInteropHelper(window);
                IntPtr Handle = helper.Handle;
                MessageTouchDevice.RegisterTouchWindow(Handle);
                HwndSource hSource = HwndSource.FromHwnd(Handle);
                if (hSource != null)
                {
                    hSource.AddHook(Hook);
                }
            }
        }
        /// <summary>
        /// Every message is forwarded to MessageTouchDevice.WndProc, which may set handled. The
        /// return value is always zero.
        /// </summary>
        private IntPtr Hook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                MessageTouchDevice.WndProc(window, msg, wParam, lParam, ref handled);
            }
            return IntPtr.Zero;
        }
        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }

            if (e.ClickCount == 2)
            {
                if (WindowState != WindowState.Maximized)
                {
                    WindowState = WindowState.Maximized;
                }
                else if (WindowState == WindowState.Maximized)
                {
                    WindowState = WindowState.Normal;
                }
            }
        }

        private void btnClose_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
            // Marking the press as handled stops it from going on to later handlers for this
            // event.
            e.Handled = true;
        }
    }
}
