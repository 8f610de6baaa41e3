using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace lantevan.Brivenex.Extensions
{
    public static class VisualExtensions
    {
        /// <summary>
        /// How much the Viewbox scales its content (its size over its child's).
        /// </summary>
        public static double GetScaleFactor(this Viewbox viewbox)
        {
            if (!(viewbox.Child is FrameworkElement child) || child.ActualWidth <= 0)
            {
                return 1;
            }
            return viewbox.ActualWidth / child.ActualWidth;
        }
    }
}
