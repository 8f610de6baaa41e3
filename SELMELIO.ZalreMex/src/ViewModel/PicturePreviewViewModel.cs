/*
 * Backs a picture preview: setting PictureSource raises change notification and, for a non-null
 * bitmap, sets ImageWidth and ImageHeight to its pixel size, each capped at the primary screen
 * bounds read in the constructor. It also holds the normal and hover full-screen image paths built
 * from SelmelioResource.ROOTIMAGES.
 */
using SELMELIO.Models;
using System.Windows.Media.Imaging;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.ZalreMex.ViewModel
{
    public class PicturePreviewViewModel : BaseModel
    {
        public PicturePreviewViewModel()
        {
            // Screen size is read once here, so later resolution changes do not affect the caps.
            mScreenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            mScreenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

            mFullScreenNormalImage = SelmelioResource.ROOTIMAGES + "full_screen_normal.png";
            mFullScreenHoverImage = SelmelioResource.ROOTIMAGES + "full_screen_hover.png";
        }

        private double mScreenWidth;
        private double mScreenHeight;

        private BitmapImage mPictureSource;
        public BitmapImage PictureSource
        {
            get { return mPictureSource; }
            set
            {
                mPictureSource = value;
                this.OnPropertyChanged(() => PictureSource);
                // Assigning null clears the source but leaves the previous ImageWidth and
                // ImageHeight in place.
                if (value != null)
                {
                    // Each axis is capped on its own, so the aspect ratio can change: a 3840x1000
                    // bitmap on a 1920x1080 screen gives 1920x1000.
                    ImageWidth = value.PixelWidth > mScreenWidth ? mScreenWidth : value.PixelWidth;
                    ImageHeight = value.PixelHeight > mScreenHeight ? mScreenHeight : value.PixelHeight;
                }
            }
        }

        private double mImageWidth;
        public double ImageWidth
        {
            get { return mImageWidth; }
            set
            {
                mImageWidth = value;
                OnPropertyChanged(() => ImageWidth);
            }
        }

        private double mImageHeight;
        public double ImageHeight
        {
            get { return mImageHeight; }
            set
            {
                mImageHeight = value;
                OnPropertyChanged(() => ImageHeight);
            }
        }

        /// <summary>
        /// Starts as the path set in the constructor and can be replaced.
        /// </summary>
        private string mFullScreenNormalImage;
        public string FullScreenNormalImage
        {
            get { return mFullScreenNormalImage; }
            set
            {
                mFullScreenNormalImage = value;
                OnPropertyChanged(() => FullScreenNormalImage);
            }
        }

        private string mFullScreenHoverImage;
        public string FullScreenHoverImage
        {
            get { return mFullScreenHoverImage; }
            set
            {
                mFullScreenHoverImage = value;
                OnPropertyChanged(() => FullScreenHoverImage);
            }
        }

    }
}
