/*
 * Loads an image from a path or URI string into a BitmapImage that is fully read into memory when
 * initialisation ends, so the bitmap does not depend on the source staying open. The shared
 * Instance allows use from XAML through x:Static.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace SELMELIO.ZalreMex.Converters
{
    public class ImageMemoryConverter : IValueConverter
    {
        public static ImageMemoryConverter Instance = new ImageMemoryConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BitmapImage bitmap = new BitmapImage();
            try
            {
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.UriSource = new Uri(value.ToString(), UriKind.RelativeOrAbsolute);
                bitmap.EndInit();
                return bitmap;
            }
            catch (Exception)
            {
                return bitmap;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
