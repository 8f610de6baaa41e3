/*
 * Scales a size designed for a 1920-wide screen to the primary screen width while keeping its
 * aspect. For example, 600 by 665 on a 1280-wide screen gives 400 by about 443.3.
 */
using System.Windows;

namespace SystemPlugin
{
    public class SizeHelper
    {
        public static Size SetSizeByScreen(double targetWidth, double targetHeight)
        {
            double scale = targetWidth / 1920;
            double delta = 0;
            double bili = targetHeight / targetWidth;
            double width = SystemParameters.PrimaryScreenWidth * scale - delta;
            double height = width * bili;
            return new Size() { Width = width, Height = height };
        }
    }
}
