/*
 * Shows a loading animation on the lock screen. LoadingStart loads an image from a local path into
 * gifLoading, and LoadingEnd stops it. Both methods log every exception and swallow it, so callers
 * never see a failure.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;

namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// LockScreen.xaml 的交互逻辑
    /// </summary>
    public partial class LockScreen : UserControl
    {
        public LockScreen()
        {
            InitializeComponent();
        }


        public void LoadingStart()
        {
            try
            {
                System.Drawing.Image img = System.Drawing.Image.FromFile(SELMELIO.ZaldeNix.LantevanLocalPath.GetLoadingImagePath());
                // If the file is not a bitmap, this cast throws and the animation is not set.
                gifLoading.AnimatedBitmap = (System.Drawing.Bitmap)(img);
                return;
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error(ex.ToString());
            }

        }
        public void LoadingEnd()
        {
            try
            {

                gifLoading.StopAnimate();
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error(ex.ToString());
            }
        }
    }
}
