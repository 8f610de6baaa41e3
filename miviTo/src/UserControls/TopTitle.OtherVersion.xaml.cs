/*
 * Title-bar control for a WPF window. Pressing on the bar drags the host window, and
 * double-clicking toggles between maximized and normal and logs an analytics event. Its buttons
 * minimize the window, toggle maximize, start a close confirmation or open the settings dialog.
 * Closing takes two steps: btnClose_Click shows a non-modal ExitTip over a mask and hands it
 * ExitWindow as a callback. That callback later closes the host window on the UI dispatcher.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using miviTo.View;
using lantevan.sdk.core.View;
using lantevan.sdk.reader.View;
using lantevan.sdk.reader.View.Textbook;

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
            this.InitializeComponent();
            // Wiring the handlers here gives every instance drag and double-click behaviour
            // without any XAML setup.
            this.MouseDoubleClick += TeacherTitle_MouseDoubleClick;
            this.MouseDown += TeacherTitle_MouseDown;
        }
        private void TeacherTitle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press on an Ellipse does not start a drag.
            if (e.OriginalSource is Ellipse)
                return;
            var wnd = Window.GetWindow(this);
            // DragMove throws unless the left button is down, which is why that check is here. The
            // drag is also skipped when the window is not active.
            if (wnd != null && wnd.IsActive && e.LeftButton == MouseButtonState.Pressed)
            {
                wnd.DragMove();
            }
        }

        private void TeacherTitle_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var wnd = Window.GetWindow(this);
            if(wnd == null)
                return;
            //双击顶部，最大化或还原
            if (wnd.WindowState == WindowState.Maximized)
            {
                wnd.WindowState = WindowState.Normal;
                wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                wnd.WindowState = WindowState.Maximized;
            }
            // This event is sent after every toggle, in both directions.
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx200112",
                Passive = "数字教材客户端",
                FromPos = "MiviTo.MainWindow.ucTeacherTitle_MouseDoubleClick",
            });
        }

        public void SetBtnsVisibleByLoginState(bool isLogin)
        {
        }

        private void btnMinimized_Click(object sender, RoutedEventArgs e)
        {
            MainWindow main = Window.GetWindow(this) as MainWindow;
            if (main != null)
            {
                // In tray mode, the reader and main window both leave the taskbar and the notify
                // icon becomes visible. The user then restores the window from the tray instead of
                // the taskbar.
                if (MainWindow.MinisizeToPallet)
                {
                    BaseBookReader.Instance.ShowInTaskbar = false;
                    main.Hide();
                    main.ShowInTaskbar = false;
                    main.notifyIcon.Visible = true;
                }
                else
                {
                    main.WindowState = WindowState.Minimized;
                }
            }
        }

        private void btnMaximized_Click(object sender, RoutedEventArgs e)
        {
            MainWindow main = Window.GetWindow(this) as MainWindow;

            // Nothing happens unless the window is active. Any state other than Normal, including
            // Minimized, switches to Normal.
            if (main?.IsActive == true)
            {
                switch (main.WindowState)
                {
                    case WindowState.Normal:
                        main.WindowState = WindowState.Maximized;
                        break;
                    default:
                        main.WindowState = WindowState.Normal;
                        break;
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Window mainWindow = Window.GetWindow(this);
            if (mainWindow?.IsActive == true)
            {
                ExitTip exitTip = new ExitTip();
                // The tip opens with Show, not ShowDialog, so this method returns at once. The
                // window closes only if ExitTip later invokes the callback.
                TextbookMaskWindow.SingleInstance().ShowTextBookMask(mainWindow);    
                exitTip.Owner = mainWindow;
                exitTip.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                exitTip.ExitHandleCallBack = new ExitHandle(ExitWindow);
                exitTip.Topmost = true;
                exitTip.Show();
            }
        }

        private void ExitWindow(bool bCloseInnerWin)
        {
            // Invoke runs the close on the UI thread, so the callback can arrive from another
            // thread. Any exception from Close is discarded.
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                try
                {
                    Window window = Window.GetWindow(this);
                    window.Close();
                }
                catch{}
            }));                          
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            //点击设置
            var systemConifg = new SystemConfigWindow() {Owner = Application.Current.MainWindow};
            // ShowDialog blocks until the settings window closes, so ProcessLock runs only
            // afterward. The dialog's owner is the application main window, not necessarily the
            // window hosting this bar.
            systemConifg.ShowDialog();
            //设置完设置后要重新锁屏
            if (Application.Current.MainWindow is MainWindow window)
            {
                window.ProcessLock();
            }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
