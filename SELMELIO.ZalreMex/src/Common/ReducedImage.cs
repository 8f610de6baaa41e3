/*
 * Lets the user pick a JPG, PNG or BMP file, shrinks it to fit the configured maximum box while
 * keeping its aspect ratio, and saves the result as JPEG data in the application startup folder
 * under the picked file's name. GetReducedImageFullName runs the dialog, works out the target size
 * from mMaxWidth and mMaxHeight, and hands the drawing to GetReducedImage. It returns the saved
 * path, an empty string when the dialog is cancelled, or whatever path was picked (possibly empty)
 * if any step throws.
 */
using SELMELIO.Logs;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 缩小图片帮助类
    /// </summary>
    public class ReducedImage
    {
        #region Fields

        /// <summary>
        /// 图片最大宽度
        /// </summary>
        private int mMaxWidth;

        /// <summary>
        /// 图片最大高度
        /// </summary>
        private int mMaxHeight;

        #endregion Fields

        /// <summary>
        /// 初始化ImageChange
        /// </summary>
        public ReducedImage()
        {
            this.mMaxWidth = 512;
            this.mMaxHeight = 512;
        }

        /// <summary>
        /// 初始化ImageChange
        /// </summary>
        public ReducedImage(int maxWidth, int maxHeight)
        {
            // Both limits start at 512 and only a positive argument replaces one, so new
            // ReducedImage(0, 300) gives a 512 by 300 box.
            this.mMaxWidth = 512;
            this.mMaxHeight = 512;

            if (maxWidth > 0)
            {
                this.mMaxWidth = maxWidth;
            }

            if (maxHeight > 0)
            {
                this.mMaxHeight = maxHeight;
            }
        }

        /// <summary>
        /// 获取缩小后的图片
        /// </summary>
        /// <param name="resourceImage">被缩小的图片</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <returns></returns>
        public Image GetReducedImage(Image resourceImage, int width, int height)
        {
            try
            {
                Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                Graphics graphics = Graphics.FromImage(bitmap);
                graphics.Clear(System.Drawing.Color.Transparent);
                graphics.DrawImage(resourceImage, new Rectangle(0, 0, width, height));
                return bitmap;
            }
            catch (Exception ex)
            {
                // Any failure, for example a zero or negative size rejected by the Bitmap
                // constructor, is logged and becomes null, so callers must expect a null image.
                LogHelper.Instance.Error("获取缩小后的图片出错:" + ex);
                return null;
            }
        }

        /// <summary>
        /// 获取图片的完整名称
        /// </summary>
        /// <returns></returns>
        public string GetReducedImageFullName()
        {
            string reducedImageFullName = string.Empty;
            string resourceImageFullName = string.Empty;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "图片文件(*.jpg,*.png,*.bmp)|*.jpg;*.png;*.bmp";
            try
            {
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    resourceImageFullName = openFileDialog.FileName;
                    Image resourceImage = Image.FromFile(resourceImageFullName);
                    // With the default 512 box, a 1024x768 image takes the first branch and
                    // becomes 512x384, and a 600x800 image takes the second and becomes 384x512. A
                    // 300x200 image fits and keeps its size. The second branch also catches square
                    // images, and landscape images that are no wider than the width limit but
                    // taller than the height limit.
                    int width = this.mMaxWidth;
                    int height = this.mMaxHeight;
                    if (resourceImage.Width > resourceImage.Height && resourceImage.Width > width)
                    {
                        height = (int)(width * 1.0 / resourceImage.Width * resourceImage.Height);
                    }
                    else if (resourceImage.Height > height)
                    {
                        width = (int)(height * 1.0 / resourceImage.Height * resourceImage.Width);
                    }
                    else
                    {
                        width = resourceImage.Width;
                        height = resourceImage.Height;
                    }

                    Image reducedImage = this.GetReducedImage(resourceImage, width, height);
                    // Disposing the source releases the file lock that Image.FromFile holds. This
                    // matters when the picked file already sits in the startup folder, because the
                    // save below then targets that same path.
                    resourceImage.Dispose();
                    string reducedImageName = Path.GetFileName(resourceImageFullName);
                    reducedImageFullName = Path.Combine(System.Windows.Forms.Application.StartupPath, reducedImageName);
                    // The data is JPEG whatever extension the kept name has, and a null image from
                    // GetReducedImage throws here and falls into the catch.
                    reducedImage.Save(reducedImageFullName, ImageFormat.Jpeg);
                }
            }
            catch (Exception ex)
            {
                reducedImageFullName = resourceImageFullName;
                LogHelper.Instance.Warn("获取图片的完整名称出错，" + ex.Message);
            }

            return reducedImageFullName;
        }
    }
}
