using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace SELMELIO.Windows
{
    /// <summary>
    /// 提示窗: a borderless window that shows a toast over the top centre of its target element
    /// for a few seconds; one toaster a target.
    /// </summary>
    public class ToastWin : Window
    {
        private static readonly Dictionary<FrameworkElement, ToastWin> mToasters = new Dictionary<FrameworkElement, ToastWin>();

        private readonly FrameworkElement mTarget;
        private readonly TextBlock mText = new TextBlock { Foreground = Brushes.White, Margin = new Thickness(16, 8, 16, 8), TextWrapping = TextWrapping.Wrap, MaxWidth = 480 };
        private readonly DispatcherTimer mTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };

        private ToastWin(FrameworkElement target, bool topmost)
        {
            mTarget = target;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            ShowInTaskbar = false;
            ShowActivated = false;
            Topmost = topmost;
            SizeToContent = SizeToContent.WidthAndHeight;
            Content = new Border { Background = new SolidColorBrush(Color.FromArgb(0xCC, 0x33, 0x33, 0x33)), CornerRadius = new CornerRadius(4), Child = mText };
            mTimer.Tick += (s, e) => { mTimer.Stop(); Hide(); };
        }

        /// <summary>
        /// The toaster of the target element, made on first use.
        /// </summary>
        public static ToastWin GetToaster(FrameworkElement target, bool topmost)
        {
            ToastWin toaster;
            if (!mToasters.TryGetValue(target, out toaster))
            {
                toaster = new ToastWin(target, topmost);
                toaster.Owner = Window.GetWindow(target);
                mToasters[target] = toaster;
            }
            return toaster;
        }

        /// <summary>
        /// Shows the toast's text over the target; a later toast replaces it.
        /// </summary>
        public void ShowInfo(ToastInfo info)
        {
            if (info == null)
            {
                return;
            }
            mText.Text = info.Content;
            mText.FontSize = info.BigSize ? 20 : 12;
            Show();
            UpdateLayout();
            var source = PresentationSource.FromVisual(mTarget);
            if (source != null && source.CompositionTarget != null)
            {
                var topLeft = source.CompositionTarget.TransformFromDevice.Transform(mTarget.PointToScreen(new Point(0, 0)));
                Left = topLeft.X + (mTarget.ActualWidth - ActualWidth) / 2;
                Top = topLeft.Y;
            }
            mTimer.Stop();
            mTimer.Interval = info.Duration ?? TimeSpan.FromSeconds(3);
            mTimer.Start();
        }

        /// <summary>
        /// Shows the toast over the target from any thread (queued on the target's dispatcher).
        /// </summary>
        public static void ShowAsyncToaster(FrameworkElement target, ToastInfo info, bool topmost)
        {
            target.Dispatcher.BeginInvoke(new Action(() => GetToaster(target, topmost).ShowInfo(info)));
        }

        /// <summary>Hides the toasts that show.</summary>
        public static void CloseOpenedInfos()
        {
            foreach (var toaster in mToasters.Values)
            {
                toaster.mTimer.Stop();
                toaster.Hide();
            }
        }
    }
}
