/*
 * Title bar control that moves and resizes its host window and offers minimize, maximize, close
 * and settings buttons. Pressing the bar drags the window and double-clicking it toggles maximize.
 * Minimizing either hides the window behind the main window's notify icon or minimizes it
 * normally, depending on a static flag on MainWindow. Closing shows an ExitTip over a mask, and
 * the window closes only if ExitTip later invokes the ExitWindow callback.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using miviTo.View;
using lantevan.sdk.reader.View;
using lantevan.sdk.reader.View.Textbook;
using System.Windows.Shapes;
using System.Windows.Markup;
using System;
using System.Windows.Threading;

namespace miviTo.UserControls
{
    /// <summary>
    /// TopTitle.xaml 的交互逻辑
    /// </summary>
    public partial class TopTitle 
    {
        public bool IsDefaultStyle { get; set; } = true;
        public TopTitle()
        {
            InitializeComponent();
            // The handlers are attached in code to the control itself, so a press anywhere on the
            // title bar reaches them.
            MouseDoubleClick += TeacherTitle_MouseDoubleClick;
            MouseDown += TeacherTitle_MouseDown;
        }

        private void TeacherTitle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press whose original source is an Ellipse returns early, so ellipse-shaped
            // elements in the bar never start a window drag.
            if (e.OriginalSource is Ellipse)
            {
                return;
            }
            var window = Window.GetWindow(this);
            if (window != null)
            {
                // WPF's DragMove requires the left mouse button to be down, so this check keeps
                // other buttons from calling it; inactive windows are not dragged either.
                if (window.IsActive && e.LeftButton == MouseButtonState.Pressed) {
                    window.DragMove();
                }
            }
        }

        private void TeacherTitle_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var window = Window.GetWindow(this);
            if (window == null)
            {
                return;
            }
            if (window.WindowState == WindowState.Maximized)
            {
                window.WindowState = WindowState.Normal;
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                window.WindowState = WindowState.Maximized;
            }
            // One tracker event with a fixed action id is recorded for each toggle, whichever
            // direction it went.
            TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "jx200112", Passive = "数字教材客户端", FromPos = "MiviTo.MainWindow.ucTeacherTitle_MouseDoubleClick" });
        }

        public void SetBtnsVisibleByLoginState(bool isLogin)
        {
        }

        /// <summary>
        /// 最小化当前窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMinimized_Click(object sender, RoutedEventArgs e)
        {
            MainWindow window = Window.GetWindow(this) as MainWindow;
            if (window != null)
            {
                // In tray mode the window is hidden and removed from the taskbar along with the
                // shared BaseBookReader instance, and the notify icon is made visible instead.
                if (MainWindow.MinisizeToPallet)
                {
                    BaseBookReader.Instance.ShowInTaskbar = false;
                    window.Hide();
                    window.ShowInTaskbar = false;
                    window.notifyIcon.Visible = true;
                }
                else
                    window.WindowState = WindowState.Minimized;
            }
        }
        /// <summary>
        /// 最大化或还原窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMaximized_Click(object sender, RoutedEventArgs e)
        {
            MainWindow window = Window.GetWindow(this) as MainWindow;
            // Only an active window reacts; Normal becomes Maximized, and any other state,
            // including Minimized, becomes Normal.
            if (window != null && window.IsActive)
            {
                if (window.WindowState == WindowState.Normal)
                {
                    window.WindowState = WindowState.Maximized;
                }
                else
                {
                    window.WindowState = WindowState.Normal;
                }
            }
        }

        /// <summary>
        /// 关闭当前窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            if (window != null && window.IsActive)
            {
                ExitTip exitWin = new ExitTip();
                // The mask is shown before ExitTip, which opens non-modally, so this method
                // returns at once and the window stays open until the callback runs.
                TextbookMaskWindow.SingleInstance().ShowTextBookMask(window);
                exitWin.Owner = window;
                exitWin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                exitWin.ExitHandleCallBack = new ExitHandle(ExitWindow);
                exitWin.Topmost = true;
                exitWin.Show();
            }
        }

        private void ExitWindow(Boolean bCloseInnerWin)
        {
            // Dispatcher.Invoke runs the close on the UI thread, so the callback can be invoked
            // from another thread; any exception thrown while closing is caught and ignored.
            Application.Current.Dispatcher.Invoke(
                new Action(() =>
            {
                try
                {
                    Window.GetWindow(this).Close();
                }
                catch { };
            }
            ));
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            SystemConfigWindow w = new SystemConfigWindow();
            w.Owner = Application.Current.MainWindow;
            // ShowDialog blocks until the settings window closes, so ProcessLock runs only
            // afterwards, on the application's main window rather than this control's host window.
            w.ShowDialog();
            MainWindow wn = Application.Current.MainWindow as MainWindow;
            if (wn != null)
            {
                wn.ProcessLock();
            }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
