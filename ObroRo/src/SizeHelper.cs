using System.Windows;

namespace ObroRo
{
    public class SizeHelper
    {
        /// <summary>
        /// Scales a size designed for a screen 1920 wide to the primary screen, keeping its aspect:
        /// 890x500 on a screen 1280 wide gives 593.3x333.3.
        /// </summary>
        public static Size SetSizeByScreen(double targetWidth, double targetHeight)
        {
            double width = SystemParameters.PrimaryScreenWidth * targetWidth / 1920;
            return new Size(width, width * targetHeight / targetWidth);
        }
    }
}
