using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace lantevan.sdk.utility.Converters
{
    /// <summary>
    /// Facts about the platform, and an application's icon as a picture file.
    /// </summary>
    public static class PlatformInvoke
    {
        public static bool Is64Bit()
        {
            return Environment.Is64BitProcess;
        }

        public static bool IsMacOSX()
        {
            return Environment.OSVersion.Platform == PlatformID.MacOSX;
        }

        /// <summary>
        /// Saves the icon of the program at path as a PNG under the temp folder and returns that
        /// file; null when the program has no icon.
        /// </summary>
        public static string GetIconPath(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;
            string iconPath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(path) + ".png");
            using (Icon icon = Icon.ExtractAssociatedIcon(path))
            {
                if (icon == null)
                    return null;
                using (Bitmap bitmap = icon.ToBitmap())
                {
                    bitmap.Save(iconPath, ImageFormat.Png);
                }
            }
            return iconPath;
        }
    }
}
