/*
 * Stopwatch and countdown main window driven by the shared WinStopWatchVM.Current view model.
 * Digit keys from a KeyboardHook edit whichever hour, minute or second field is checked. Changes
 * to view-model properties resize the window or send string tags through SendMessage to a window
 * titled VerticalToolBar, which is found once when the window loads. A message hook re-asserts
 * topmost state on request or when the application is deactivated. Mouse handlers tell a drag from
 * a short click so a click can leave simple mode, and moving the window clamps it to the primary
 * screen. On close, the subscriptions are removed and the view model's full-screen windows and
 * timers are shut down.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Input;
using static ObroRo.Util.CommonHelper;
using System.Windows.Threading;
using static ObroRo.Util.Constant;
using System.Runtime.InteropServices;
using ObroRo.Util;

namespace ObroRo
{
    /// <summary>
    /// WinStopWatch.xaml 的交互逻辑
    /// </summary>
    public partial class WinStopWatch : Window
    {
        /// <summary>
        /// Created and started in the constructor. Its KeyDownEvent handler is removed in
        /// WinStopWatch_Closed.
        /// </summary>
        KeyboardHook k_hook;
        private IntPtr windowHandle;
	    private double thisTop;
	    private double thisLeft;
        private DispatcherTimer LongPressTimer = new DispatcherTimer();
        /// <summary>
        /// DateTime.MinValue makes the first deactivation always pass the two-second throttle in
        /// WndProc.
        /// </summary>
        private DateTime lastCheckTime_Custom = DateTime.MinValue;
        /// <summary>
        /// Subscribes to the shared view model for its lifetime; the handler is removed on
        /// close, so the singleton does not keep a reference to this window.
        /// </summary>
        public WinStopWatch()
        {
            InitializeComponent();
            this.Closed += WinStopWatch_Closed;
            // handledEventsToo is true, so this handler still runs when a child control has
            // already marked the button-up as handled. That resets IsLeftMouseDown and restarts
            // the operation timer after each click or drag.
            this.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(this.UIElement_OnMouseLeftButtonUp), true);
            this.Loaded += WinStopWatch_Loaded;
            //这里捕获属性变化
            WinStopWatchVM.Current.PropertyChanged += Current_PropertyChanged;
            k_hook = new KeyboardHook();
            k_hook.KeyDownEvent += K_hook_KeyDownEvent;
            k_hook.Start();  
        }

        #region 钩子事件

        /// <summary>
        /// 监听键盘事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void K_hook_KeyDownEvent(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Matches on the Keys enum name, so top-row and numpad digits behave the same. Back
            // clears the checked fields, and every other key is ignored.
            string keyValue = e.KeyCode.ToString();
            switch (keyValue)
            {
                case "D1":
                case "NumPad1":
                    setKey(1);
                    break;
                case "D2":
                case "NumPad2":
                    setKey(2);
                    break;
                case "D3":
                case "NumPad3":
                    setKey(3);
                    break;
                case "D4":
                case "NumPad4":
                    setKey(4);
                    break;
                case "D5":
                case "NumPad5":
                    setKey(5);
                    break;
                case "D6":
                case "NumPad6":
                    setKey(6);
                    break;
                case "D7":
                case "NumPad7":
                    setKey(7);
                    break;
                case "D8":
                case "NumPad8":
                    setKey(8);
                    break;
                case "D9":
                case "NumPad9":
                    setKey(9);
                    break;
                case "D0":
                case "NumPad0":
                    setKey(0);
                    break;
                case "Back":
                    setKey(0, true);
                    break;
            }
        }

        #endregion
        /// <summary>
        /// Stays 0 if no VerticalToolBar window existed at load time, and every notification below
        /// is then skipped. It is never looked up again.
        /// </summary>
        private int iParentWnd;
        #region 窗体基础处理
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        private static extern int FindWindow(string lpClassName, string lpWindowName);

        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(int hWnd, int Msg, int wParam, ref CustomMsg lParam);
        private void WinStopWatch_Loaded(object sender, RoutedEventArgs e)
        {
            // Looked up by title only, with no class name, so the first top-level window with that
            // title is used.
            iParentWnd = FindWindow(null, "VerticalToolBar");
            var source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                // Hooking needs the HwndSource, which exists only once the window has an HWND, so
                // this is done on Loaded rather than in the constructor.
                source.AddHook(WndProc);
            }
            // This holds this window's own handle, which is what the topmost
            // reassertion below targets.
            windowHandle = (IntPtr)CommonHelper.GetCurrenthWnd(this);
        }

        /// <summary>
        /// Always returns IntPtr.Zero and never sets handled, so every message still reaches
        /// default processing.
        /// </summary>
        protected virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == Constant.WM_JSTOCSHARP)
            {
                // Copies the sender's data into a CustomMsg. Only the "TopMost" payload has an
                // effect.
                CustomMsg customMsg = (CustomMsg)Marshal.PtrToStructure(lParam, typeof(CustomMsg));
                if (customMsg.lpData == "TopMost")
                {
                    // Setting Topmost to true while it is already true changes nothing, so it is
                    // cleared first. Setting it again then re-applies topmost z-order.
                    Topmost = false;
                    Topmost = true;
                }
            }
            // With WM_ACTIVATEAPP, wParam 0 means this application is being deactivated.
            if (msg == Constant.WM_ACTIVATEAPP && wParam == (IntPtr)0)//窗口失去焦点
            {
                // Throttles re-pinning to once every two seconds. A deactivation 1.5 s after the
                // last one is ignored, and one 3 s after is acted on.
                if (DateTime.Now.Subtract(lastCheckTime_Custom) > new TimeSpan(0, 0, 2))
                {
                    lastCheckTime_Custom = DateTime.Now;
                    // -1 = HWND_TOPMOST, 0x4003 = SWP_ASYNCWINDOWPOS | SWP_NOMOVE | SWP_NOSIZE
                    Win32Helper.SetWindowPos(windowHandle, -1, 0, 0, 0, 0, 0x4003);
                }
            }
            return IntPtr.Zero;
        }
        #endregion
        #region 事件绑定


        private void Current_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The handler runs on whatever thread raises PropertyChanged. Only SetWinSize marshals
            // its window changes through the Dispatcher.
            if (e.PropertyName == "IsSimpleMode")
            {
                SetWinSize(WinStopWatchVM.Current.IsSimpleMode);
            }
            else if (e.PropertyName == "IsFullScreenCount")//启动全屏
            {
                // Both full-screen properties send the same pair of tags: hide the toolbar when
                // turning on, show it when turning off.
                if (WinStopWatchVM.Current.IsFullScreenCount)
                {
                    if (iParentWnd != 0)
                    {
                        NotifyEx(iParentWnd, "HideToolBarOpisity", "");
                    }
                }
                else
                {
                    if (iParentWnd != 0)
                    {
                        NotifyEx(iParentWnd, "ShowToolBarOpisity", "");
                    }
                }
            }
            else if (e.PropertyName == "IsFullScreenCountDown")//显示全屏
            {
                if (WinStopWatchVM.Current.IsFullScreenCountDown)
                {
                    if (iParentWnd != 0)
                    {
                        NotifyEx(iParentWnd, "HideToolBarOpisity", "");
                    }
                }
                else
                {
                    if (iParentWnd != 0)
                    {
                        NotifyEx(iParentWnd, "ShowToolBarOpisity", "");
                    }
                }
            }
            else if (e.PropertyName == "IsCountingStarted")
            {
                // Only the start is announced. Turning IsCountingStarted back to false sends
                // nothing, and the same holds for IsCountDowning below.
                if (iParentWnd != 0)
                {
                    if (WinStopWatchVM.Current.IsCountingStarted)
                        NotifyEx(iParentWnd, "CountStart", "");
                }
            }
            else if (e.PropertyName == "IsCountDowning")
            {
                if (iParentWnd != 0)
                {
                    if (WinStopWatchVM.Current.IsCountDowning)
                        NotifyEx(iParentWnd, "CountDownStart", "");
                }
            }
        }

        /// <summary>
        /// async void, so an exception here is not returned to the caller. Every window change goes
        /// through Dispatcher.Invoke, so it works whatever thread each continuation resumes on.
        /// </summary>
        private async void SetWinSize(bool IsSimpleMode)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // The window is hidden, resized after 100 ms, then faded back in through 0.6 and
                // 0.8 to 1 over about 400 ms.
                this.Opacity = 0;
            }));
            await Task.Delay(100);
            if (IsSimpleMode)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    Size size = SizeHelper.SetSizeByScreen(649, 241);
                    // Keeps the window centred while resizing: new Left = Left + (old width − new
                    // width) / 2. Shrinking from 800 to 600 moves Left right by 100.
                    this.Left += this.Width / 2.0 - size.Width / 2.0;
                    this.Top += this.Height / 2.0 - size.Height / 2.0;
                    this.Width = size.Width;
                    this.Height = size.Height;
                }));

            }
            else
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    Size size = SizeHelper.SetSizeByScreen(890, 500);
                    this.Left = this.Left + this.Width / 2.0 - size.Width / 2.0;
                    this.Top = this.Top + this.Height / 2.0 - size.Height / 2.0;
                    this.Width = size.Width;
                    this.Height = size.Height;
                    // Only the enlarged size is clamped to the screen. The simple-mode branch
                    // skips CheckLocation.
                    CheckLocation();
                }));
            }
            await Task.Delay(300);
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.Opacity = 0.6;
            }));
            await Task.Delay(50);
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.Opacity = 0.8;
            }));
            await Task.Delay(50);
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.Opacity = 1;
            }));
        }

        /// <summary>
        /// Closes the two full-screen windows held in static view-model fields, which therefore
        /// must be non-null when this window closes. Then it stops both timers and clears the sound
        /// flags.
        /// </summary>
        private void WinStopWatch_Closed(object sender, EventArgs e)
        {
            WinStopWatchVM.Current.PropertyChanged -= Current_PropertyChanged;
            k_hook.KeyDownEvent -= K_hook_KeyDownEvent;
            WinStopWatchVM.winCountDownFull.Close();
            WinStopWatchVM.winCountFull.Close();
            WinStopWatchVM.Current.CountDownTimer.Stop();
            WinStopWatchVM.Current.CountTimer.Stop();
            WinStopWatchVM.Current.IsPlayEndSound = WinStopWatchVM.Current.IsPlayingSound = false;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // The initial size is set before layout and load, through the same SizeHelper scaling
            // used by SetWinSize.
            Size size = SizeHelper.SetSizeByScreen(1000, 571);
            this.Width = size.Width;
            this.Height = size.Height;
        }

        private void btn_CloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        #endregion

        #region 鼠标事件
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click on the window clears all three checked fields, so digit keys stop editing
            // any of them until one is checked again.
            WinStopWatchVM.Current.HourCountDownChecked =
            WinStopWatchVM.Current.MinuteCountDownChecked =
            WinStopWatchVM.Current.SecondCountDownChecked = false;
            WinStopWatchVM.Current.checkCount = 0;
        }

        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // The operation timer is paused while dragging. UIElement_OnMouseLeftButtonUp
                // starts it again on release.
                WinStopWatchVM.Current.mouseOrKeyboardOpTimer.Stop();
                WinStopWatchVM.Current.checkCount = 0;
                // DragMove throws unless the left button is down, hence the check. It does not
                // return until the button is released.
                this.DragMove();
            }
        }

        /// <summary>
        /// Shared between the UI thread and the worker thread in Grid_PreviewMouseLeftButtonDown_1.
        /// It is cleared on button-up or when a drag is detected.
        /// </summary>
        private bool IsLeftMouseDown = false;
        private void Grid_PreviewMouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            thisTop = this.Top;
            thisLeft = this.Left;
            IsLeftMouseDown = true;
            // After 200 ms the worker compares the window position with the one saved at press
            // time. Movement over 10 px on either axis counts as a drag and does nothing. A press
            // released within 200 ms with less movement is a click, and leaves simple mode.
            Thread task = new Thread(new ThreadStart(() =>
            {
                bool isReturn = false;
                Thread.Sleep(200);
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Position is read on the UI thread through Dispatcher.Invoke. For example,
                    // Left 100 at press and 105 after 200 ms is not a drag, while 100 to 115 is.
                    if (Math.Abs(thisTop - Top) > 10 || Math.Abs(thisLeft - Left) > 10)
                    {
                        IsLeftMouseDown = false;
                        isReturn = true;
                    }
                    thisTop = Top;
                    thisLeft = Left;
                }));
                // Still true means the button is held without having moved far, so this is neither
                // a click nor a drag and nothing happens.
                if (IsLeftMouseDown)
                {
                    IsLeftMouseDown = false;
                    return;
                }
                else
                {
                    if (isReturn) return;
                    // This assignment runs on the worker thread, not the UI thread.
                    WinStopWatchVM.Current.IsCountdownSimpleMode = WinStopWatchVM.Current.IsCountSimpleMode = WinStopWatchVM.Current.IsSimpleMode = false;
                }
            }));
            task.Start();
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void UIElement_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsLeftMouseDown = false;
            WinStopWatchVM.Current.checkCount = 0;
            WinStopWatchVM.Current.mouseOrKeyboardOpTimer.Start();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// 处理数字
        /// </summary>
        /// <param name="numb">数字</param>
        /// <param name="isClear">是否清空</param>
        private void setKey(int numb, bool isClear = false)
        {
            // Each checked field takes its displayed second character followed by the new digit,
            // so digits shift in from the right. A display of "05" and key 7 give 57. Several
            // fields can be checked and edited by one key at the same time.
            string CalTime = "";
            if (WinStopWatchVM.Current.HourCountDownChecked == true)
            {
                if (isClear == true)
                {
                    WinStopWatchVM.Current.HourCountDown = 0;
                }
                else
                {
                    // Substring(1, 1) needs the display text to have at least two characters, or
                    // ArgumentOutOfRangeException is thrown.
                    CalTime = WinStopWatchVM.Current.HourCountDownDisplay.ToString().Substring(1, 1);
                    WinStopWatchVM.Current.HourCountDown = Convert.ToInt32(CalTime + numb);//获取点击时的数值
                }
            }
            if (WinStopWatchVM.Current.MinuteCountDownChecked == true)
            {
                if (isClear == true)
                {
                    WinStopWatchVM.Current.MinuteCountDown = 0;
                }
                else
                {
                    CalTime = WinStopWatchVM.Current.MinuteCountDownDisplay.ToString().Substring(1, 1);
                    WinStopWatchVM.Current.MinuteCountDown = Convert.ToInt32(CalTime + numb);//获取点击时的数值
                }
            }
            if (WinStopWatchVM.Current.SecondCountDownChecked == true)
            {
                if (isClear == true)
                {
                    WinStopWatchVM.Current.SecondCountDown = 0;
                }
                else
                {
                    CalTime = WinStopWatchVM.Current.SecondCountDownDisplay.ToString().Substring(1, 1);
                    WinStopWatchVM.Current.SecondCountDown = Convert.ToInt32(CalTime + numb);//获取点击时的数值
                }
            }
        }



        private void Window_LocationChanged(object sender, EventArgs e)
        {
            CheckLocation();
        }

        private void CheckLocation()
        {
            // Clamps left and top to 0 first, then pulls the window back from the right and bottom
            // edges. Because of that order, a window wider than the screen ends up with a negative
            // Left.
            if (this.Left < 0) this.Left = 0;
            if (this.Top < 0) this.Top = 0;
            // Uses the primary screen's full width but the work area's height. With width 1920,
            // Width 890 and Left 1200, Left becomes 1030. Setting Left here raises LocationChanged
            // again, and the second pass changes nothing.
            if (this.Left + this.Width > System.Windows.SystemParameters.PrimaryScreenWidth)
                this.Left = System.Windows.SystemParameters.PrimaryScreenWidth - this.Width;
            if (this.Top + this.Height >= System.Windows.SystemParameters.WorkArea.Height)
                this.Top = System.Windows.SystemParameters.WorkArea.Height - this.Height;
        }


        /// <summary>
        /// 发送消息到指定窗口
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="tag"></param>
        /// <param name="content"></param>
        public static void NotifyEx(int hWnd, string tag, string content)
        {
            // A zero handle means no target window was found, and the message is silently dropped.
            if (hWnd == 0)
            {
                return;
            }
            else
            {
                try
                {
                    string stringFromJs = tag;
                    // Only tag is sent, and content is not used. cbData is the byte count in the
                    // system default code page plus one for a terminating zero, so "CountStart"
                    // gives 11.
                    byte[] b = System.Text.Encoding.Default.GetBytes(stringFromJs);
                    int count = b.Length;
                    CustomMsg cMsg;
                    cMsg.dwData = (IntPtr)Convert.ToInt16("1");
                    cMsg.cbData = count + 1;
                    cMsg.lpData = stringFromJs;
                    // SendMessage is synchronous and blocks this thread until the target window
                    // has processed the message.
                    SendMessage(hWnd, Constant.WM_JSTOCSHARP, 0, ref cMsg);

                }
                catch (Exception ex)
                {
                    // Any exception while building or sending the message is shown in a message
                    // box rather than thrown to the caller.
                    MessageBox.Show(ex.Message);
                }
            }
        }
    }
}
