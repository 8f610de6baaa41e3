using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Rostrum.Controls
{
    /// <summary>
    /// A short message over a window that closes by itself.
    /// </summary>
    public class Toast
    {
        public static void Show(Window owner, string text, ToastOptions options)
        {
            // A null options argument uses the defaults.
            options = options ?? new ToastOptions();
            var toast = new Window
            {
                Width = options.Width,
                SizeToContent = SizeToContent.Height,
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = true,
                Content = new Border
                {
                    CornerRadius = new CornerRadius(6),
                    Padding = new Thickness(16, 10, 16, 10),
                    Background = new SolidColorBrush(Color.FromArgb(0xE6, 0x33, 0x33, 0x33)),
                    Child = new TextBlock
                    {
                        Text = text,
                        FontSize = options.FontSize,
                        Foreground = Brushes.White,
                        TextWrapping = TextWrapping.Wrap,
                        HorizontalAlignment = options.HorizontalContentAlignment
                    }
                }
            };
            // Owner is set only on a visible window, since WPF refuses an owner that has not been
            // shown.
            if (owner != null && owner.IsVisible)
                toast.Owner = owner;
            toast.WindowStartupLocation = WindowStartupLocation.Manual;
            // Placement waits for Loaded because ActualWidth and ActualHeight are known only after
            // layout.
            toast.Loaded += (s, e) =>
            {
                // Centred on the owner only in its normal state; a maximised, minimised or absent
                // owner uses the work area.
                Rect area = owner != null && owner.IsVisible && owner.WindowState == WindowState.Normal
                    ? new Rect(owner.Left, owner.Top, owner.ActualWidth, owner.ActualHeight)
                    : SystemParameters.WorkArea;
                toast.Left = area.Left + (area.Width - toast.ActualWidth) / 2;
                // Top and Bottom keep a 40-unit margin from the area's edge; any other location
                // centres vertically.
                toast.Top = options.Location == ToastLocation.Top ? area.Top + 40
                    : options.Location == ToastLocation.Bottom ? area.Bottom - toast.ActualHeight - 40
                    : area.Top + (area.Height - toast.ActualHeight) / 2;
            };
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(options.Time) };
            timer.Tick += (s, e) =>
            {
                // Stopped first so the close happens once.
                timer.Stop();
                toast.Close();
            };
            toast.Show();
            // Started after Show, so the full time counts from display.
            timer.Start();
        }
    }
}
