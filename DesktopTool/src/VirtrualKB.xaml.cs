/*
 * Small draggable window near the bottom right of the primary screen, with a button that starts
 * the on-screen keyboard. A release within 0.2 seconds of the press records a tracking event when
 * a user is logged in and launches the keyboard helper; a longer press, as in a drag, does
 * nothing. The mouse and keyboard hook procedures record the time of user activity and reset the
 * window's opacity to 0.8. On load the window is hidden from Alt+Tab.
 */
using MyMessageHub;
using DigiBook.DataTrack;
using Rostrum.Entity.DataTrack;
using Rostrum.Util;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VirtualWhiteboard.ViewModels;
using VirtualWhiteboard;

namespace DesktopTool
{
    /// <summary>
    /// VirtrualKB.xaml 的交互逻辑
    /// </summary>
    public partial class VirtrualKB : Window
    {
        public double btnSize
        {
            // Only the Height of the scaled 80 by 80 size is used.
            get { return SizeCalculator.SetSizeByScreen(80, 80, 1920).Height; }
        }

        Timer IdleTimer;
        private DateTime lastUserActTime = DateTime.Now;
        private DateTime lastChkTime = DateTime.Now;
        public HookProc hProcMouse;
        public HookProc hProcKeyboard;
        private POINT initialPointY;                          // 鼠标垂直初始坐标  
        private POINT currentPointY;
        NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private DateTime lastPageChgTime = DateTime.Now;

        private int hHookMouse;
        private int hHookKeyboard = 0;
        /// <summary>
        /// Only these mouse messages, and key-down in msgArrKey, count as user activity.
        /// </summary>
        private readonly int[] msgArrMouse = new int[] { Constant.WM_MOUSEMOVE, Constant.WM_LBUTTONDOWN, Constant.WM_RBUTTONDOWN, Constant.WM_MBUTTONDOWN, Constant.WM_MOUSEWHEEL };
        private readonly int[] msgArrKey = new int[] { Constant.WM_KEYDOWN };
        /// <summary>
        /// 14 and 13 are the Win32 low-level mouse and keyboard hook types.
        /// </summary>
        private const int WH_MOUSE_LL = 14;                                     //鼠标钩子类型  
        private const int WH_KEYBOARD_LL = 13;                                  //键盘钩子类型  

        public VirtrualKB()
        {
            this.DataContext = this;
            InitializeComponent();
        }

        private int MouseHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // A negative nCode must be passed on untouched; CallNextHookEx is reached on every
            // path so other hooks still receive the message.
            if (nCode >= 0)
            {
                if (msgArrMouse.Contains(wParam.ToInt32()))
                {
                    lastUserActTime = System.DateTime.Now;
                    lastChkTime = System.DateTime.Now;
                    // Opacity is written only when it differs, which skips redundant property
                    // changes on every mouse move.
                    if (Opacity != 0.8)
                    {
                        Opacity = 0.8;
                    }
                }
            }

            return Win32Helper.CallNextHookEx(hHookMouse, nCode, wParam, lParam);
        }

        private int KeyboardHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                if (msgArrKey.Contains(wParam.ToInt32()))
                {
                    // Unlike the mouse path, lastChkTime is not updated here.
                    lastUserActTime = System.DateTime.Now;
                    if (Opacity != 0.8)
                    {
                        Opacity = 0.8;
                    }
                }
            }

            return Win32Helper.CallNextHookEx(hHookKeyboard, nCode, wParam, lParam);

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WBDataContext.helperMethod.HideAltTab(this);
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is valid only while the left button is down, hence the check.
                DragMove();
            }
        }

        public new void Show()
        {
            // Left is 95% of the screen width. Top subtracts the height and the space below the
            // working area: with 1080 screen height, 1040 full height, 23 caption and Height 80,
            // Top is 1080 - 80 - 17 = 983.
            Left = SystemParameters.PrimaryScreenWidth * 0.95;
            Top = SystemParameters.PrimaryScreenHeight 
                - Height 
                - (SystemParameters.PrimaryScreenHeight - SystemParameters.FullPrimaryScreenHeight - SystemParameters.WindowCaptionHeight);
            base.Show();
        }

        private void btnSend_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            lastPageChgTime = DateTime.Now;
            // Marking the press handled stops it from reaching the button's own click handling.
            e.Handled = true;
        }

        private void btnSend_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // 2,000,000 ticks of 100 ns is 0.2 s, so a release after 150 ms starts the keyboard
            // and one after 300 ms does not.
            if (DateTime.Now.Subtract(lastPageChgTime) < new TimeSpan(2000000))
            {
                if (DGBusinessContext.BusinessContext.CurrentUser != null)
                {
                    DigiBook.DataTrack.TrackService.SingleTon.TrackDataOnce(new RecVirtrualKB(), DateTime.Now.ToString("yyyyMMddHHmmssff"));
                }

                SELMELIO.Utilities.ScreenKeyboardHelper.StartVirtualKeyborad();
            }
        }
    }
}
