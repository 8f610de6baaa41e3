/*
 * Maps an image path to a same-named file in a resources folder: only the text after the last
 * backslash is kept, and the folder is the relative "resources" when it exists in the current
 * directory, else a fixed absolute one. BitmapFrom loads that file as a BitmapImage, and Convert
 * feeds a binding parameter or a device icon path into ConvertFrom.
 */
#region Using Directives

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using SELMELIO.Utilities;

#endregion

namespace lantevan.sdk.utility.Converters
{
    public class StringImageConverter : IValueConverter
    {
        public static StringImageConverter InstaConverter = new StringImageConverter();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ConvertFrom(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            char[] separator = new char[1] { '\\' };
            // Forward slashes do not split, so "img/a.png" stays whole; a path of only backslashes
            // leaves no segments and Last throws.
            string[] segments = path.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            if (Directory.Exists("resources"))
            {
                // CreateDirectory returns the existing folder, whose Name is "resources", so
                // "C:\img\a.png" becomes the relative "resources\a.png".
                return Directory.CreateDirectory("resources").Name + "\\" + segments.Last();
            }
            return $"C:\\Users\\Public\\Documents\\SELMELIO\\resources\\{segments.Last()}";
        }

        /// <summary>
        /// 이미지 로드 시 무조건 BitmapCacheOption.OnLoad 옵션 사용하도록 변환해 리턴함.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BitmapImage BitmapFrom(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            char[] separator = new char[1] { '\\' };
            string[] segments = path.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            // This first BitmapImage only turns the chosen path into URI text; the image that is
            // returned is built below.
            string uriString =
                new BitmapImage(new Uri(Directory.Exists(@"resources") ? Directory.CreateDirectory("resources").Name + "\\" + segments.Last() : $"C:\\Users\\Public\\Documents\\SELMELIO\\resources\\{segments.Last()}",
                    UriKind.RelativeOrAbsolute)).UriSource.ToString();

            var image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri(Uri.UnescapeDataString(uriString), UriKind.RelativeOrAbsolute);
            // OnLoad reads the whole file during EndInit, so the returned image does not keep the
            // file open.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            return image;
        }

        public static string ConvertFromWithHttp(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            char[] separator = new char[1] { '\\' };
            string[] segments = path.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            if (Directory.Exists("resources"))
            {
                string result = Directory.CreateDirectory("resources").Name + "\\" + segments.Last();
                // The path is returned unchanged only in this branch; without the folder, a URL is
                // still prefixed with "resources\".
                if (path.StartsWith("http"))
                    result = path;
                return result;
            }

            return $"resources\\{segments.Last()}";
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-null parameter wins over the bound value, which is then ignored.
            if (parameter != null)
            {
                return ConvertFrom(parameter.ToString());
            }

            if ((PlatformInvoke.Is64Bit() || PlatformInvoke.IsMacOSX()) && value is DeviceFlags device)
            {
                return ConvertFrom(PlatformInvoke.GetIconPath(device.RunningApplication.Path));
            }

            // ConvertFrom returns null for an empty string, so values that match neither case bind
            // to null.
            return ConvertFrom(string.Empty);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// A device a binding shows by the icon of the application it runs.
        /// </summary>
        public class DeviceFlags
        {
            public RunningApplicationInfo RunningApplication { get; set; }
        }

        public class RunningApplicationInfo
        {
            public string Path { get; set; }
        }
    }
}
