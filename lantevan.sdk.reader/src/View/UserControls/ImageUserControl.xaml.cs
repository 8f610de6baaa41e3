using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SELMELIO.Logs;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// 图片浏览控件: shows one picture of a list (local files or URLs) fitted into a view size, with
    /// previous/next, zoom, original ratio and rotation. The previews size their window from
    /// ImageWidth and ImageHeight.
    /// </summary>
    public partial class ImageUserControl : UserControl
    {
        private const double ZoomFactor = 1.2;

        private List<BitmapImage> mlstBitmap = new List<BitmapImage>();
        private int mPicIndex;
        private double mViewRectWidth;
        private double mViewRectHeight;

        public ImageUserControl()
        {
            InitializeComponent();
        }

        /// <summary>Width the picture is shown at.</summary>
        public double ImageWidth
        {
            get { return mImage.Width; }
            private set { mImage.Width = value; }
        }

        /// <summary>Height the picture is shown at.</summary>
        public double ImageHeight
        {
            get { return mImage.Height; }
            private set { mImage.Height = value; }
        }

        /// <summary>
        /// Loads the pictures (URLs when isNetwork, else local paths) and shows the first, fitted
        /// into rectWidth x rectHeight. False when none could be loaded.
        /// </summary>
        public bool InitData(List<string> lstPicPath, bool isNetwork, double rectWidth, double rectHeight)
        {
            mViewRectWidth = rectWidth;
            mViewRectHeight = rectHeight;
            mlstBitmap = new List<BitmapImage>();
            foreach (var path in lstPicPath ?? new List<string>())
            {
                try
                {
                    var bitmap = LoadBitmap(path, isNetwork);
                    if (bitmap != null)
                    {
                        mlstBitmap.Add(bitmap);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("图片加载失败:" + path + " " + ex.Message);
                }
            }
            if (mlstBitmap.Count == 0)
            {
                return false;
            }
            mPicIndex = 1;
            ShowPicture();
            return true;
        }

        private static BitmapImage LoadBitmap(string path, bool isNetwork)
        {
            Uri uri;
            if (isNetwork)
            {
                if (!Uri.TryCreate(path, UriKind.Absolute, out uri))
                {
                    return null;
                }
            }
            else
            {
                if (!File.Exists(path))
                {
                    LogHelper.Instance.Warn("图片不存在:" + path);
                    return null;
                }
                uri = new Uri(Path.GetFullPath(path));
            }
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            // Downloads must finish before the size is known, so a URL is read at once too.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.UriSource = uri;
            bitmap.EndInit();
            return bitmap;
        }

        /// <summary>Shows the picture at mPicIndex (from 1) fitted and upright.</summary>
        private void ShowPicture()
        {
            mImage.Source = mlstBitmap[mPicIndex - 1];
            mImage.RenderTransform = Transform.Identity;
            ChangeRatio();
        }

        /// <summary>
        /// 原始比例: the picture at its own size, or shrunk to fit the view when it is larger.
        /// </summary>
        public void ChangeRatio()
        {
            var picture = mImage.Source as BitmapSource;
            if (picture == null)
            {
                return;
            }
            double scale = 1;
            if (mViewRectWidth > 0 && mViewRectHeight > 0)
            {
                scale = Math.Min(1, Math.Min(mViewRectWidth / picture.Width, mViewRectHeight / picture.Height));
            }
            ImageWidth = picture.Width * scale;
            ImageHeight = picture.Height * scale;
        }

        /// <summary>Whether the picture now covers the view size in either direction.</summary>
        public bool CheckRenderIsOverScreen()
        {
            // With no picture there is nothing to grow.
            if (mImage.Source == null || double.IsNaN(ImageWidth) || ImageWidth <= 0)
            {
                return true;
            }
            return ImageWidth >= mViewRectWidth || ImageHeight >= mViewRectHeight;
        }

        public bool HasNext()
        {
            return mPicIndex < mlstBitmap.Count;
        }

        public bool HasPrevious()
        {
            return mPicIndex > 1;
        }

        public void PlayNext()
        {
            if (HasNext())
            {
                mPicIndex++;
                ShowPicture();
            }
        }

        public void PlayPrev()
        {
            if (HasPrevious())
            {
                mPicIndex--;
                ShowPicture();
            }
        }

        public void ZoomIn()
        {
            ChangImgSize(true);
        }

        public void ZoomOut()
        {
            ChangImgSize(false);
        }

        public void RotationLeft()
        {
            Rotate(-90);
        }

        public void RotationRight()
        {
            Rotate(90);
        }

        private void ChangImgSize(bool big)
        {
            if (mImage.Source == null)
            {
                return;
            }
            double factor = big ? ZoomFactor : 1 / ZoomFactor;
            ImageWidth *= factor;
            ImageHeight *= factor;
        }

        private void Rotate(double angle)
        {
            var rotate = mImage.RenderTransform as RotateTransform ?? new RotateTransform();
            rotate.Angle = (rotate.Angle + angle) % 360;
            mImage.RenderTransform = rotate;
        }

        private void ContentControl_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            ChangImgSize(e.Delta > 0);
            e.Handled = true;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            mImage.Source = null;
            mlstBitmap.Clear();
        }
    }
}
