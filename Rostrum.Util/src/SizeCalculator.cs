using System.Windows;

namespace Rostrum.Util
{
    public class SizeCalculator
    {
        /// <summary>
        /// Scales a size designed for a screen referenceWidth wide to the primary screen, keeping
        /// its aspect: 80x80 for 1920 gives 64x64 on a 1536-wide screen.
        /// </summary>
        public static Size SetSizeByScreen(double width, double height, double referenceWidth)
        {
            double scaled = SystemParameters.PrimaryScreenWidth * width / referenceWidth;
            return new Size(scaled, scaled * height / width);
        }
    }
}
