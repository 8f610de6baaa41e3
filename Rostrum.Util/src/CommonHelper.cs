using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Rostrum.Util
{
    public class CommonHelper
    {
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        public static extern bool PostMessage(IntPtr hWnd, uint msg, int wParam, int lParam);

        /// <summary>
        /// The window's handle (made now when the window has none yet).
        /// </summary>
        public static IntPtr GetCurrenthWnd(Window window)
        {
            return new WindowInteropHelper(window).EnsureHandle();
        }

        /// <summary>
        /// Runs action on the pool after milliseconds.
        /// </summary>
        public static void DelayAcion(int milliseconds, Action action)
        {
            Task.Delay(milliseconds).ContinueWith(t => action());
        }

        /// <summary>
        /// Shows msg for a few seconds over owner: type 1 tells of success, 2 of a failure, 0 is a
        /// plain note.
        /// </summary>
        public static void CreateMessage(string msg, Window owner = null, int type = 1)
        {
            CreateMessageT(msg, owner, 500, 3, type);
        }

        /// <summary>
        /// Tells the user what a web page reports, such as a service being down.
        /// </summary>
        public static void MsgBoxCreate(string msg)
        {
            CreateMessageT(msg, null, 500, 3, 2);
        }

        /// <summary>
        /// Shows msg for a few seconds in a small box over owner, or over the screen's centre:
        /// type 1 tells of success, 2 of a failure.
        /// </summary>
        public static void CreateMessageT(string msg, Window owner = null, int width = 500, int seconds = 3, int type = 1)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var toast = new Window
                {
                    Width = width,
                    SizeToContent = SizeToContent.Height,
                    WindowStyle = WindowStyle.None,
                    AllowsTransparency = true,
                    Background = Brushes.Transparent,
                    ResizeMode = ResizeMode.NoResize,
                    ShowInTaskbar = false,
                    ShowActivated = false,
                    Topmost = true,
                    WindowStartupLocation = owner != null && owner.IsVisible ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
                    Content = new Border
                    {
                        CornerRadius = new CornerRadius(6),
                        Padding = new Thickness(20, 14, 20, 14),
                        Background = new SolidColorBrush(type == 2 ? Color.FromArgb(0xE6, 0xC0, 0x39, 0x2B) : Color.FromArgb(0xE6, 0x33, 0x33, 0x33)),
                        Child = new TextBlock
                        {
                            Text = msg,
                            FontSize = 18,
                            Foreground = Brushes.White,
                            TextWrapping = TextWrapping.Wrap,
                            TextAlignment = TextAlignment.Center
                        }
                    }
                };
                if (owner != null && owner.IsVisible)
                    toast.Owner = owner;
                var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(seconds) };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    toast.Close();
                };
                toast.Show();
                timer.Start();
            });
        }
    }
}
