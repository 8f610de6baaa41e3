/*
 * Overlay window hosting a video player that hides itself while the window it follows is minimized
 * and shows itself otherwise.
 */
using System;
using System.Windows;
using SELMELIO.Windows;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// VideoPlayerOverlay.xaml 的交互逻辑
    /// </summary>
    public partial class VideoPlayerOverlay : WindowOverlay
    {
        public VideoPlayerOverlay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 边栏窗口状态更改播放器窗口状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void MainWindow_StateChanged(object sender, EventArgs e)
        {
            base.MainWindow_StateChanged(sender, e);
            Window window = sender as Window;
            // A sender that is not a Window leaves the overlay's visibility unchanged.
            if (window == null)
            {
                return;
            }
            Visibility =
                window.WindowState == WindowState.Minimized ? Visibility.Hidden : Visibility.Visible;
        }
    }
}
