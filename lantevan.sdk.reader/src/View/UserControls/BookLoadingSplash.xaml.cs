/*
 * Shows a looping loading animation while a book opens. LoadingStart loads the image from the
 * configured loading-image path into gifLoading, and LoadingEnd stops its animation. Both log any
 * exception rather than throwing it.
 */
using System;
using System.Drawing;
using System.Windows.Controls;
using SELMELIO.Logs;


namespace lantevan.sdk.reader.View.UserControls
{
    public partial class BookLoadingSplash : UserControl
    {
        public BookLoadingSplash()
        {
            InitializeComponent();
        }

        public void LoadingStart()
        {
            try
            {
                // The file must decode as an image that can be cast to Bitmap. A missing or
                // unreadable file ends in the catch block and is only logged.
                this.gifLoading.AnimatedBitmap = (System.Drawing.Bitmap) System.Drawing.Image.FromFile(SELMELIO.LantevanUtility.LantevanPathHelper.GetLoadingImagePath());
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
