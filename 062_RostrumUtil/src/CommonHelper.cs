using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Rostrum.Util
{
    public class CommonHelper
    {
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
