using System.Windows;

namespace Student.Util
{
    public class SizeCalculator
    {
        /// <summary>
        /// The size of the primary screen's work area (the screen less the task bar), which windows
        /// size themselves against.
        /// </summary>
        public static Size GetSizeByWorkArea()
        {
            return new Size(SystemParameters.WorkArea.Width, SystemParameters.WorkArea.Height);
        }
    }
}
