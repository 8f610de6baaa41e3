using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SELMELIO.Windows
{
    /// <summary>
    /// 锁屏: covers the screen after the client was idle; whoever shows it closes it on the user's
    /// next input.
    /// </summary>
    public class LockWindow : Window
    {
        public LockWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            WindowState = WindowState.Maximized;
            Topmost = true;
            ShowInTaskbar = false;
            Background = new SolidColorBrush(Color.FromRgb(0x20, 0x20, 0x20));
            Content = new TextBlock
            {
                Text = "客户端已锁定，移动鼠标或按任意键解锁",
                Foreground = Brushes.White,
                FontSize = 24,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
        }
    }
}
