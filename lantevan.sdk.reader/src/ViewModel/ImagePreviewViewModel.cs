/*
 * View model for an image preview: the bitmap to show, its displayed width and height, and the
 * full-screen button's normal and hover image paths. Each property raises a change notification
 * named after itself when set.
 */
using System.Windows.Media.Imaging;
using SELMELIO.Models;

namespace lantevan.sdk.reader.ViewModel
{
    public class ImagePreviewViewModel : BaseModel
    {
        private double mScreenWidth;
        private double mScreenHeight;
        private BitmapImage mPictureSource;
        /// <summary>
        /// 图片源
        /// </summary>
        public BitmapImage PictureSource
        {
            get { return mPictureSource; }
            set
            {
                mPictureSource = value;
                RaisePropertyChanged("PictureSource");
            }
        }


        /// <summary>
        /// The width and height are kept apart from the bitmap's own size, so the view can show the
        /// image at an independently set size. Setting PictureSource does not update them.
        /// </summary>
        private double mImageWidth;

        public double ImageWidth
        {
            get { return mImageWidth; }
            set
            {
                mImageWidth = value;
                RaisePropertyChanged("ImageWidth");
            }
        }

        private double mImageHeight;

        public double ImageHeight
        {
            get { return mImageHeight; }
            set
            {
                mImageHeight = value; RaisePropertyChanged("ImageHeight");
            }
        }

        private string mFullScreenNormalImage;

        public string FullScreenNormalImage
        {
            get { return mFullScreenNormalImage; }
            set { mFullScreenNormalImage = value; RaisePropertyChanged("FullScreenNormalImage"); }
        }

        private string mFullScreenHoverImage;

        public string FullScreenHoverImage
        {
            get { return mFullScreenHoverImage; }
            set { mFullScreenHoverImage = value; RaisePropertyChanged("FullScreenHoverImage"); }
        }
    }
}
