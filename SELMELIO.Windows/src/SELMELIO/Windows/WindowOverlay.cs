using System;
using System.Windows;
using System.Windows.Media;

namespace SELMELIO.Windows
{
    /// <summary>
    /// 浮动层: a borderless, transparent window that lies over its PlacementTarget and follows it
    /// as the target's window moves, resizes or changes state.
    /// </summary>
    public class WindowOverlay : Window
    {
        public static readonly DependencyProperty PlacementTargetProperty = DependencyProperty.Register(
            "PlacementTarget", typeof(FrameworkElement), typeof(WindowOverlay), new PropertyMetadata(null, OnPlacementTargetChanged));

        private Window mMainWindow;

        public WindowOverlay()
        {
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.NoResize;
        }

        public FrameworkElement PlacementTarget
        {
            get { return (FrameworkElement)GetValue(PlacementTargetProperty); }
            set { SetValue(PlacementTargetProperty, value); }
        }

        private static void OnPlacementTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var overlay = (WindowOverlay)d;
            var oldTarget = e.OldValue as FrameworkElement;
            if (oldTarget != null)
            {
                oldTarget.SizeChanged -= overlay.Target_SizeChanged;
            }
            if (overlay.mMainWindow != null)
            {
                overlay.mMainWindow.LocationChanged -= overlay.MainWindow_LocationChanged;
                overlay.mMainWindow.StateChanged -= overlay.MainWindow_StateChanged;
                overlay.mMainWindow = null;
            }

            var target = e.NewValue as FrameworkElement;
            if (target == null)
            {
                return;
            }
            target.SizeChanged += overlay.Target_SizeChanged;
            overlay.mMainWindow = Window.GetWindow(target);
            if (overlay.mMainWindow != null && overlay.mMainWindow != overlay)
            {
                // A window can own another only once it has been shown.
                if (PresentationSource.FromVisual(overlay.mMainWindow) != null)
                {
                    overlay.Owner = overlay.mMainWindow;
                }
                overlay.mMainWindow.LocationChanged += overlay.MainWindow_LocationChanged;
                overlay.mMainWindow.StateChanged += overlay.MainWindow_StateChanged;
            }
            overlay.RefreshPosition();
        }

        private void Target_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RefreshPosition();
        }

        private void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            RefreshPosition();
        }

        /// <summary>
        /// 主窗口状态改变: the overlay follows the target to its new place.
        /// </summary>
        protected virtual void MainWindow_StateChanged(object sender, EventArgs e)
        {
            RefreshPosition();
        }

        /// <summary>
        /// Lays the overlay over the target's bounds on the screen, in device-independent units.
        /// </summary>
        protected virtual void RefreshPosition()
        {
            var target = PlacementTarget;
            var source = target == null ? null : PresentationSource.FromVisual(target);
            if (source == null || source.CompositionTarget == null)
            {
                return;
            }
            var topLeft = source.CompositionTarget.TransformFromDevice.Transform(target.PointToScreen(new Point(0, 0)));
            Left = topLeft.X;
            Top = topLeft.Y;
            Width = target.ActualWidth;
            Height = target.ActualHeight;
        }
    }
}
