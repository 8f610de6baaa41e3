using System.Windows;

namespace WeldeRo.Util
{
    public static class Helper
    {
        /// <summary>
        /// Scales a size designed for a screen <paramref name="designScreenWidth"/> wide to the
        /// primary screen, keeping its aspect: 386x90 for 1920 gives 257.3x60 on 1280.
        /// </summary>
        public static Size SetSizeByScreen(double targetWidth, double targetHeight, double designScreenWidth)
        {
            double width = SystemParameters.PrimaryScreenWidth * targetWidth / designScreenWidth;
            return new Size(width, width * targetHeight / targetWidth);
        }
    }
}
