using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// Image sizes and merging with System.Drawing.
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>A frozen WPF bitmap of an image file, read whole (the file is not kept open).</summary>
        public static System.Windows.Media.Imaging.BitmapImage CreateBitmapImage(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return CreateBitmapImage(stream, 0, 0);
            }
        }

        /// <summary>
        /// A frozen WPF bitmap of an image stream, read whole; decoded to <paramref name="width"/> by
        /// <paramref name="height"/> pixels when they are above 0 (one of them keeps the aspect ratio).
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapImage CreateBitmapImage(Stream stream, int width, int height)
        {
            var image = new System.Windows.Media.Imaging.BitmapImage();
            image.BeginInit();
            image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
            image.StreamSource = stream;
            if (width > 0)
            {
                image.DecodePixelWidth = width;
            }
            if (height > 0)
            {
                image.DecodePixelHeight = height;
            }
            image.EndInit();
            image.Freeze();
            return image;
        }

        /// <summary>
        /// The pixel size of an image file, read from its header.
        /// </summary>
        public static Size GetDimensions(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                var info = GetBitmapInfo(stream);
                return new Size(info.PixelWidth, info.PixelHeight);
            }
        }

        /// <summary>
        /// The pixel size of the image in the stream (read from its header) and the stream's length.
        /// </summary>
        public static BitmapInfo GetBitmapInfo(Stream stream)
        {
            using (var image = Image.FromStream(stream, false, false))
            {
                return new BitmapInfo { PixelWidth = image.Width, PixelHeight = image.Height, FileSize = stream.Length };
            }
        }

        /// <summary>
        /// Stacks the images top to bottom, left aligned on white, into one JPEG at savePath.
        /// </summary>
        public static void VerticalMergeImages(List<string> imagePaths, string savePath)
        {
            var images = imagePaths.Select(p => Image.FromFile(p)).ToList();
            try
            {
                using (var merged = new Bitmap(images.Max(i => i.Width), images.Sum(i => i.Height)))
                {
                    using (var graphics = Graphics.FromImage(merged))
                    {
                        graphics.Clear(Color.White);
                        var top = 0;
                        foreach (var image in images)
                        {
                            graphics.DrawImage(image, new Rectangle(0, top, image.Width, image.Height));
                            top += image.Height;
                        }
                    }
                    merged.Save(savePath, ImageFormat.Jpeg);
                }
            }
            finally
            {
                images.ForEach(i => i.Dispose());
            }
        }

        /// <summary>
        /// A frozen bitmap read whole from the stream.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapImage CreateBitmapImage(Stream stream)
        {
            return CreateBitmapImage(stream, 0, 0);
        }

        /// <summary>
        /// The pixel size and length of an image file; empty when the file is no image.
        /// </summary>
        public static BitmapInfo GetBitmapInfo(string path)
        {
            try
            {
                using (var stream = File.OpenRead(path))
                {
                    return GetBitmapInfo(stream);
                }
            }
            catch (System.ArgumentException)
            {
                return new BitmapInfo();
            }
        }
    

        /// <summary>Saves a WPF bitmap as a file in a System.Drawing format; false when it failed.</summary>
        public static bool SaveBitmapToFile(System.Windows.Media.Imaging.BitmapSource source, string path, ImageFormat format)
        {
            try
            {
                var encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(source));
                using (var stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    stream.Position = 0;
                    using (var image = Image.FromStream(stream))
                    {
                        image.Save(path, format);
                    }
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
