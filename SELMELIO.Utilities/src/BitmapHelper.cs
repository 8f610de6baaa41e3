using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace SELMELIO.Utilities
{
    public static class BitmapHelper
    {
        /// <summary>
        /// The image file decoded whole (the file is not kept open); null when it can't be read.
        /// </summary>
        public static BitmapImage LoadImage(string path)
        {
            try
            {
                var image = new BitmapImage();
                using (var stream = File.OpenRead(path))
                {
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = stream;
                    image.EndInit();
                }
                image.Freeze();
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
