using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace VirtualWhiteboard.ViewModels
{
    /// <summary>
    /// File helpers of the blackboard.
    /// </summary>
    public static class util
    {
        /// <summary>
        /// Renders the window at dpi into filename: format 1 writes PNG, any other JPEG.
        /// </summary>
        public static void SaveWindow(Window window, int dpi, string filename, int format)
        {
            var bitmap = new RenderTargetBitmap((int)(window.ActualWidth * dpi / 96), (int)(window.ActualHeight * dpi / 96), dpi, dpi, PixelFormats.Pbgra32);
            bitmap.Render(window);
            BitmapEncoder encoder = format == 1 ? (BitmapEncoder)new PngBitmapEncoder() : new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = new FileStream(filename, FileMode.Create))
            {
                encoder.Save(stream);
            }
        }

        /// <summary>
        /// Deletes a folder with all it holds, or a file.
        /// </summary>
        public static void DeleteFile(string path)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, true);
            else if (File.Exists(path))
                File.Delete(path);
        }
    }
}
