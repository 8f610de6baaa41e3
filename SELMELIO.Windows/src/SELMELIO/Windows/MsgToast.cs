using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace SELMELIO.Windows
{
    /// <summary>
    /// 消息提示: a short message in a borderless window at the screen's centre that closes itself
    /// after two seconds.
    /// </summary>
    public static class MsgToast
    {
        public static void Show(string message)
        {
            var toast = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                ShowInTaskbar = false,
                Topmost = true,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new Border
                {
                    Background = new SolidColorBrush(Color.FromArgb(0xCC, 0, 0, 0)),
                    CornerRadius = new CornerRadius(4),
                    Padding = new Thickness(16, 8, 16, 8),
                    Child = new TextBlock { Text = message, Foreground = Brushes.White, FontSize = 16 },
                },
            };
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                toast.Close();
            };
            toast.Show();
            timer.Start();
        }
    }
}
