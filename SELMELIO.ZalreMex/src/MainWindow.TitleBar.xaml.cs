/*
 * Title-bar and window-frame behaviour for the main window: minimise to the tray or the taskbar,
 * maximise and drag from the title control, the account buttons and the login/logout views, and
 * the exit path. Window_SourceInitialized installs two Win32 message hooks: WindowProc rewrites
 * WM_GETMINMAXINFO so the maximised window and its minimum tracking size follow the current
 * monitor's work area, and Hook feeds messages to the touch device. Closing is always cancelled
 * and sent to imgBtnClose_Click until ExitWindow unsubscribes it. Most user actions also report an
 * EventActivity to TrackerManager, and GetVersion reads the version from an update config or the
 * assembly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;
using SELMELIO.Reader;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using SELMELIO.Logs;
using SELMELIO.Threading;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Windows;
using System.Windows.Threading;
using SELMELIO.Enums;
using SELMELIO.Controls;
using SELMELIO.Data;
using SELMELIO.Models;
using System.Windows.Forms;
using SELMELIO.ZalreMex.View.UserControls;
using System.ComponentModel;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.Attributes;
using SELMELIO.ZalreMex.View;
using SELMELIO.WmTouchDevice;
using SELMELIO.OsInfo;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Threading;
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;
using static SELMELIO.ZalreMex.View.UserControls.BeautifulReciteControl;
using System.Windows.Media.Animation;
using Form = System.Windows.Forms;
using Point = System.Windows.Point;
using SELMELIO.Cef;
using SELMELIO.Utilities;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.View.PDFPageTurn;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    { 
        #region 常量

        /// <summary>
        /// Win32 message sent when the system needs the window's maximised size and position and
        /// its minimum and maximum tracking sizes; WindowProc intercepts it.
        /// </summary>
        private const int WM_GETMINMAXINFO = 0x0024;

        /// <summary>
        /// Sequential layout so Marshal.PtrToStructure and StructureToPtr map these five POINT
        /// fields onto the native MINMAXINFO block that lParam points to; the field order must not
        /// change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct MINMAXINFO
        {
            public POINT ptReserved;

            public POINT ptMaxSize;

            public POINT ptMaxPosition;

            public POINT ptMinTrackSize;

            public POINT ptMaxTrackSize;
        }

        #endregion


        #region 事件

        /// <summary>
        /// With the tray option on, the window is hidden and removed from the taskbar and only the
        /// notify icon remains; NotifyIcon_MouseDoubleClick undoes all three steps.
        /// </summary>
        private void imgBtnMinimized_Click(object sender, RoutedEventArgs e)
        {
            if (settingcontrol.MinisizeToPallet)
            {
                Hide();
                this.ShowInTaskbar = false;
                notifyIcon.Visible = true;
            }
            else
            {
                this.WindowState = System.Windows.WindowState.Minimized;
            }

            TrackerManager.Tracker.OnEvent(
            new EventActivity
            {
                ActionId = ActionIdConst.A62,
                Passive = ActionIdConst.Common,
                FromPos = AppConstants.SourcePosMap[AppConstants.SourcePosMainWindow]
            });
        }

        /// <summary>
        /// Opens the download window through its shared instance and checks its result toggle so
        /// that tab is the one shown.
        /// </summary>
        private void ImgBtnDownloadTray_Click(object sender, RoutedEventArgs e)
        {
            DownloadResourcesWindow.GetInstance().ShowTranslateWindow(null);
            (DownloadResourcesWindow.GetInstance().resultrbtn as ToggleButton).IsChecked = true;
            TrackerManager.Tracker.OnEvent(
             new EventActivity
             {
                 ActionId = ActionIdConst.DownLoadPoint, 
                 Passive = ActionIdConst.Common,
                 FromPos = AppConstants.SourcePosMap[AppConstants.SourcePosMainWindow]
             });
        }

        /// <summary>
        /// Double-click on the title bar toggles between Maximized and Normal;
        /// MainWindow_StateChanged then swaps the title-bar button image.
        /// </summary>
        private void ucTeacherTitle_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                this.WindowState = WindowState.Maximized;
            }
            TrackerManager.Tracker.OnEvent(
            new EventActivity
            {
                ActionId = ActionIdConst.A66,
                Passive = ActionIdConst.Common,
                FromPos = AppConstants.SourcePosMap[AppConstants.SourcePosMainWindow]
            });
        }

        /// <summary>
        /// Queued with BeginInvoke so the inner reader window is repositioned after the current
        /// mouse input has been processed, not during it.
        /// </summary>
        private void UcTeacherTitle_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke((Action)(() => AutoSetInnerReaderWindowPos()));
        }

        /// <summary>
        /// Clicks whose source is an Ellipse are left alone and never start a drag.
        /// </summary>
        private void ucTeacherTitle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is System.Windows.Shapes.Ellipse)
            {
                return;
            }
            // DragMove needs the left button held, so it is only called in that case; it returns
            // after the drag ends, and the inner reader window is then realigned to the new
            // position.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                base.DragMove();
                this.AutoSetInnerReaderWindowPos();
            }
        }

        /// <summary>
        /// Same pattern as btnPhone_Click and btnPsw_Click: if a book is open the user must confirm
        /// closing it, otherwise navigation is abandoned.
        /// </summary>
        private void btnPersonal_Click(object sender, RoutedEventArgs e)
        {
            TrackerManager.Tracker.OnEvent(
               new EventActivity
               {
                   ActionId = ActionIdConst.BtnPersonalClick,
                   Passive = ActionIdConst.Common,
                   FromPos = AppConstants.SourcePosMap[AppConstants.MainWindow]
               });
            if (BookIsOpen())
            {
                if (!CustomMessageBox.Question(AppMessage.CloseBookByChangePage, AppMessage.ExitTitle)) return;
                CloseBook();
            }
            ClientNavigateTo(MainMenuEnums.PersonalInfo);
        }

        /// <summary>
        /// Logout does nothing when no one is logged in or the user declines the prompt; an open
        /// book is closed before ExitLogin, and any exception is logged instead of propagated.
        /// </summary>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CommonParamter.Instance.IsLogin)
                {
                    return;
                }
                if (!CustomMessageBox.Question(AppMessage.ExitLoginTip, AppMessage.ExitTitle))
                    return;
                if (BookIsOpen())
                {
                    CloseBook();
                }

                ExitLogin();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(@"btnExit_Click" + ex.ToString());
            }
           
        }

        private void btnPhone_Click(object sender, RoutedEventArgs e)
        {
            if (BookIsOpen())
            {
                if (!CustomMessageBox.Question(AppMessage.CloseBookByChangePage, AppMessage.ExitTitle)) return;
                CloseBook();
            }
            ClientNavigateTo(MainMenuEnums.PhoneValidSet);
        }

        private void btnPsw_Click(object sender, RoutedEventArgs e)
        {
            if (BookIsOpen())
            {
                if (!CustomMessageBox.Question(AppMessage.CloseBookByChangePage, AppMessage.ExitTitle)) return;
                CloseBook();
            }
            ClientNavigateTo(MainMenuEnums.AccountPasswordSet);
        }


        /// <summary>
        /// Passes null event args; OnImgBtnUserNameClick does not read them, so this is equivalent
        /// to clicking the user-name button.
        /// </summary>
        private void ElpsLogo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OnImgBtnUserNameClick(sender, null);
            TrackerManager.Tracker.OnEvent(
              new EventActivity
              {
                  ActionId = ActionIdConst.UserIconClick,
                  Passive = ActionIdConst.Common,
                  FromPos = AppConstants.SourcePosMap[AppConstants.MainWindow]
              });
        }

        private void btnUserName_Click(object sender, RoutedEventArgs e)
        {
            OnImgBtnUserNameClick(sender, e);
            TrackerManager.Tracker.OnEvent(
                 new EventActivity
                 {
                     ActionId = ActionIdConst.LoginBtnIconClick,
                     Passive = ActionIdConst.Common,
                     FromPos = AppConstants.SourcePosMap[AppConstants.MainWindow]
                 });
        }

        /// <summary>
        /// Reverses the login display set up in OnImgBtnUserNameClick: the browser host is shown
        /// again and the login control hidden.
        /// </summary>
        private void ExitLoginCallBack()
        {
            this.wfhMainBrowser.Visibility = System.Windows.Visibility.Visible;
            this.loginControl.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Does nothing while offline. A logged-out user gets the login control (after confirming
        /// any open book is closed) with the browser host hidden; a logged-in user instead gets the
        /// name popup toggled open or closed.
        /// </summary>
        private void OnImgBtnUserNameClick(object sender, RoutedEventArgs e)
        {
            if (!this.IsOnline)
            {
                return;
            }
            this.ShowResBrowser(false);

            if (!CommonParamter.Instance.IsLogin)
            {
                if (BookIsOpen())
                {
                    if (!CustomMessageBox.Question(AppMessage.CloseBookByChangePage, AppMessage.ExitTitle)) return;
                    CloseBook();
                }
                // Records the menu target for this login; LoginSuccessCallBack later navigates to
                // window.mainmenuenus.
                this.loginControl.mainmenuenus = MainMenuEnums.SupiorLogin;
                LoginViewModel loginVM = (LoginViewModel)this.loginControl.DataContext;
                loginVM.ResetData();
                this.wfhMainBrowser.Visibility = System.Windows.Visibility.Hidden;
                // mLoadConstant makes InitData run only on the first login display, while
                // ResetData runs every time.
                if (!this.mLoadConstant)
                {
                    loginVM.InitData();
                    this.mLoadConstant = true;
                }

                this.loginControl.Visibility = System.Windows.Visibility.Visible;

            }
            else
            {
                this.namePopup.IsOpen = !this.namePopup.IsOpen;
            }		
        }

        private void MainWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.ShowResBrowser(false);
        }

        /// <summary>
        /// Every close request is cancelled here and routed to imgBtnClose_Click; the window can
        /// only actually close after ExitWindow removes this handler.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            this.imgBtnClose_Click(null, null);
            e.Cancel = true;
        }

        /// <summary>
        /// Callback for ExitTip. Unsubscribing Closing first means a later close request is no
        /// longer cancelled by MainWindow_Closing.
        /// </summary>
        private void ExitWindow(bool bCloseInnerWin)
        {
            base.Closing -= this.MainWindow_Closing;

            this.CloseBook(bCloseInnerWin);
        }

        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            if (this.WindowState == WindowState.Maximized)
            {
                this.ucTeacherTitle.NoticeMsgOper.MaximizedNormalImage = "ImageResources/A94_Normal_Windowed.png";
                return;
            }
            this.ucTeacherTitle.NoticeMsgOper.MaximizedNormalImage = "ImageResources/A84_Maximaze.png";
        }

        /// <summary>
        /// CEF is told a move or resize has started only once the browser control is created,
        /// enabled and has a browser; the preview browser window is then kept within the screen.
        /// Failures are logged, not thrown.
        /// </summary>
        private void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                if ((this.cefBrowser != null) && this.cefBrowser.Created && this.cefBrowser.Enabled && (this.cefBrowser.Browser != null))
                {
                    this.cefBrowser.Browser.GetHost().NotifyMoveOrResizeStarted();
                }
                this.ResizeWinNotOutOfScreen(mResPreviewWebBrowser);
            }
            catch (Exception exception)
            {
                LogHelper.Instance.Error(exception);
            }
        }

        /// <summary>
        /// Reuses the location handler; the null args are safe because that handler never reads
        /// them.
        /// </summary>
        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.MainWindow_LocationChanged(sender, null);
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AutoSetInnerReaderWindowPos();
        }

        /// <summary>
        /// Hooks are attached to the window's HwndSource: WindowProc first, then touch registration
        /// for the handle, then Hook, which forwards messages to MessageTouchDevice.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            Window window = System.Windows.Window.GetWindow(this);
            if (window != null)
            {
                WindowInteropHelper helper = new WindowInteropHelper(window);
                IntPtr zero = helper.Handle;
                HwndSource source = HwndSource.FromHwnd(zero);
                if (source != null)
                {
                    source.AddHook(new HwndSourceHook(this.WindowProc));
                    MessageTouchDevice.RegisterTouchWindow(zero);
                    source.AddHook(this.Hook);
                }
            }
        }

        /// <summary>
        /// Always returns zero; only MessageTouchDevice.WndProc may set handled.
        /// </summary>
        private IntPtr Hook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            Window window = System.Windows.Window.GetWindow(this);
            if (window != null)
            {
                MessageTouchDevice.WndProc(window, msg, wParam, lParam, ref handled);
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Restores the window hidden by imgBtnMinimized_Click: visible, back in the taskbar,
        /// Normal state, tray icon hidden.
        /// </summary>
        private void NotifyIcon_MouseDoubleClick(object sender, Form.MouseEventArgs e)
        {
            this.Visibility = Visibility.Visible;
            this.ShowInTaskbar = true;
            this.WindowState = WindowState.Normal;
            notifyIcon.Visible = false;
        }

        /// <summary>
        /// Shows a modal, topmost exit prompt centred on this window; ExitWindow is its callback
        /// for actually leaving.
        /// </summary>
        private void toolStripMenuItemClose_Click(object sender, EventArgs e)
        {
            ExitTip exitTip = new ExitTip() { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner, ExitHandleCallBack = ExitWindow, IsOnline = IsOnline ,Topmost=true};
            exitTip.ShowDialog();
        }
        private void toolStripMenuItemOpen_Click(object sender, EventArgs e)
        {
            this.NotifyIcon_MouseDoubleClick(null, null);
        }

        /// <summary>
        /// Only WM_GETMINMAXINFO is marked handled; every other message continues to the default
        /// processing.
        /// </summary>
        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_GETMINMAXINFO)
            {
                WmGetMinMaxInfo(hwnd, lParam);
                handled = true;
            }
            return (IntPtr)0;
        }

        /// <summary>
        /// The native struct is copied out of lParam, edited, then written back with
        /// StructureToPtr. If no monitor handle comes back, it is written back unchanged.
        /// </summary>
        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            MINMAXINFO info = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
            // Value 2 asks MonitorFromWindow for the monitor nearest to the window, so a window
            // between screens still gets one.
            int monitorDefaultToNearest = 2;
            IntPtr hmonitor = MonitorFromWindow(hwnd, monitorDefaultToNearest);
            if (hmonitor != IntPtr.Zero)
            {
                MONITORINFO monitorinfo = new MONITORINFO();
                GetMonitorInfo(hmonitor, monitorinfo);
                RECT rcWork = monitorinfo.rcWork;
                RECT rcMonitor = monitorinfo.rcMonitor;
                // Example: a monitor at (0,0) with a work area of (0,0)-(1920,1040) gives a
                // maximised position of (-6,-6) and a size of 1934 by 1054. The window extends
                // past the work area by those margins while its size follows the work area rather
                // than the full monitor.
                info.ptMaxPosition.x = System.Math.Abs((int)(rcWork.left - rcMonitor.left)) - 6;
                info.ptMaxPosition.y = System.Math.Abs((int)(rcWork.top - rcMonitor.top)) - 6;
                info.ptMaxSize.x = System.Math.Abs((int)(rcWork.right - rcWork.left)) + 14;
                info.ptMaxSize.y = System.Math.Abs((int)(rcWork.bottom - rcWork.top)) + 14;
                // Minimum tracking size in device pixels, enforced whenever the hook is installed;
                // HideTaskBar sets the WPF MinWidth and MinHeight separately once the hook is
                // gone.
                info.ptMinTrackSize.x = 814;
                info.ptMinTrackSize.y = 614;
            }
            Marshal.StructureToPtr(info, lParam, true);
        }

        /// <summary>
        /// Removes the WindowProc hook so WM_GETMINMAXINFO is no longer rewritten. Going to Normal
        /// and back to Maximized makes the system ask for the maximised bounds again without the
        /// override.
        /// </summary>
        private void HideTaskBar()
        {
            Window window = System.Windows.Window.GetWindow(this);
            if (window != null)
            {
                WindowInteropHelper helper = new WindowInteropHelper(window);
                HwndSource source = HwndSource.FromHwnd(helper.Handle);
                if (source != null)
                {
                    source.RemoveHook(new HwndSourceHook(this.WindowProc));
                    this.WindowState = WindowState.Normal;
                    this.WindowState = WindowState.Maximized;
                    this.MinHeight = 600.0;
                    this.MinWidth = 800.0;
                }
            }
        }

        /// <summary>
        /// Counterpart of HideTaskBar: returns to Normal, reinstalls the WindowProc hook, then
        /// maximises so the work-area limits apply again.
        /// </summary>
        private void ShowTaskBar()
        {
            base.WindowState = WindowState.Normal;
            Window window = System.Windows.Window.GetWindow(this);
            if (window != null)
            {
                WindowInteropHelper helper = new WindowInteropHelper(window);
                HwndSource source = HwndSource.FromHwnd(helper.Handle);
                if (source != null)
                {
                    source.AddHook(new HwndSourceHook(this.WindowProc));
                    this.WindowState = WindowState.Maximized;
                }
            }
        }

        /// <summary>
        /// Runs after a successful login. Login state is saved and IsLogin set before user info,
        /// user data, the heartbeat and the title buttons are refreshed. It then navigates to the
        /// menu the login was opened for and notifies LoginFinishedCallback subscribers, if any,
        /// with that same menu.
        /// </summary>
        private void LoginSuccessCallBack(LoginViewModel vm, LoginControl window)
        {
            this.mLoginOper.SaveLoginResultInfo(vm.UserInfo);
            // Only the exact string Class_Teacher triggers SetUserAuthority; any other authority
            // value skips it.
            if (vm.UserInfo.UserAuthority == "Class_Teacher")
            {
                this.SetUserAuthority();
            }
            CommonParamter.Instance.IsLogin = true;
            this.SetUserInfo();
            this.RefreshLoginUserDatas();
            this.HeartBeatMethod();

            this.ucTeacherTitle.SetBtnsVisibleByLoginState(true);

            this.SaveLoginInfo(vm.UserId, vm.Password, vm.AutoLogin);

            this.ClientNavigateTo(window.mainmenuenus);

            DownloadResourcesWindow.GetInstance().UpdateHistoryData();
        
            if (LoginFinishedCallback != null)
            {
                LoginFinishedCallback(window.mainmenuenus);
            }    
        }


        /// <summary>
        /// Deferred through the dispatcher; the host is told it was resized and given focus so CEF
        /// redraws at the current size.
        /// </summary>
        private void RefreshBrowser()
        {

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                CefBrowserHost browserHost = this.cefBrowser.GetBrowser().GetHost();
                if (browserHost != null)
                {
                    browserHost.WasResized();
                    browserHost.SetFocus(true);
                }
            }));
        }



        /// <summary>
        /// Shows the toast with txtTargetTip as its target element.
        /// </summary>
        private void ReceiveToastInfo(ToastInfo info)
        {
            ToastWin.GetToaster(txtTargetTip, true).ShowInfo(info);
        }
        #endregion

        #region 更新

        /// <summary>
        /// Prefers the Version in UpdateTemp/config.json under the current working directory, not
        /// the executable's folder. Any read or parse error, including a null model, is swallowed
        /// and leaves version empty.
        /// </summary>
        private string GetVersion()
        {
            string version = string.Empty;
            string configPath = System.IO.Path.Combine(Environment.CurrentDirectory, "UpdateTemp", "config.json");
            if (File.Exists(configPath))
            {
                try
                {
                    using (StreamReader sr = new StreamReader(configPath))
                    {
                        string json = sr.ReadToEnd();
                        sr.Close();
                        sr.Dispose();
                        var updateModel = mJsonOper.JsonsDeserialize<UpdateModel>(json);
                        version = updateModel.Version;
                    }
                }
                catch
                {
                }
            }
            if (string.IsNullOrEmpty(version))
            {
                Version v = System.Windows.Application.ResourceAssembly.GetName().Version;
                version = string.Format("{0}.{1}.{2}.{3}", v?.Major, v?.Minor, v?.Build, v?.Revision);
            }
            return version;
        }

        #endregion
    }
}
