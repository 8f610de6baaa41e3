/*
 * Shows an anchor icon and plays appear and disappear animations taken from the window's
 * resources. Pressing the anchor records its position relative to the window. Releasing it
 * compares the new position with the recorded one. If the anchor has not moved, the release counts
 * as a click and runs the maximize command of the first open PhotoShowsWindow.
 * GetAnchorIconLocation reports where the icon sits.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Linq;

namespace lantevan.Brivenex.RemoteControl.Windows
{
    /// <summary>
    /// DesktopPhotoShowsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DesktopPhotoShowsWindow : Window
    {
        /// <summary>
        /// Anchor position at mouse-down, read again on mouse-up to tell a click from a drag.
        /// </summary>
        private Point _anchorPoint;

        public DesktopPhotoShowsWindow()
        {
            InitializeComponent();
        }

        public void AppearStoryboard()
        {
            ((Storyboard)Resources["DesktopPhotoShowsAppearStoryboard"]).Begin();
        }
        public void DisappearStoryboard()
        {
            ((Storyboard)Resources["DesktopPhotoShowsDisappearStoryboard"]).Begin();
        }

        private void AnchorBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var pos = AnchorBlock.TranslatePoint(new Point(), this);

            // Both axes must differ by less than 0.1 units, so an anchor that moved between press
            // and release does not maximize anything.
            if (System.Math.Abs(pos.X - _anchorPoint.X) < 0.1 && System.Math.Abs(pos.Y - _anchorPoint.Y) < 0.1)
            {
                var window = Application.Current.Windows.OfType<PhotoShowsWindow>().FirstOrDefault();
                // With no PhotoShowsWindow open, the click does nothing.
                if (window == null) return;

                window.ViewModel.MaximizePhotoShowsCommand.Execute(null);
            }
        }

        public Tuple<Point, Thickness> GetAnchorIconLocation()
        {
            // Pairs the anchor's offset inside this window with the icon grid's margin.
            return new Tuple<Point, Thickness>(AnchorBlock.TranslatePoint(new Point(), this),IconGrid.Margin );
        }

        private void AnchorBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Mouse-up compares against this value, so it must be stored here first.
            _anchorPoint = AnchorBlock.TranslatePoint(new Point(), this);
        }
    }
}
