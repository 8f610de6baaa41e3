using System;
using System.Drawing;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace SELMELIO.Controls
{
    /// <summary>
    /// 动画图片: shows the frames of AnimatedBitmap (a GIF) as they change, until StopAnimate.
    /// </summary>
    public class GifImage : System.Windows.Controls.Image
    {
        private Bitmap animatedBitmap;

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public Bitmap AnimatedBitmap
        {
            get { return animatedBitmap; }
            set
            {
                StopAnimate();
                animatedBitmap = value;
                if (animatedBitmap == null)
                {
                    return;
                }
                ShowFrame();
                if (ImageAnimator.CanAnimate(animatedBitmap))
                {
                    ImageAnimator.Animate(animatedBitmap, OnFrameChanged);
                }
            }
        }

        public void StopAnimate()
        {
            if (animatedBitmap != null && ImageAnimator.CanAnimate(animatedBitmap))
            {
                ImageAnimator.StopAnimate(animatedBitmap, OnFrameChanged);
            }
        }

        private void OnFrameChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(ShowFrame));
        }

        private void ShowFrame()
        {
            var bitmap = animatedBitmap;
            if (bitmap == null)
            {
                return;
            }
            ImageAnimator.UpdateFrames(bitmap);
            var hBitmap = bitmap.GetHbitmap();
            try
            {
                Source = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }
    }
}
