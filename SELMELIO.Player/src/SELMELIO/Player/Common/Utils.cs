using System.Windows;
using System.Windows.Media;

namespace SELMELIO.Player.Common
{
    public static class Utils
    {
        /// <summary>
        /// The window that holds an element, found by walking up its visual tree.
        /// </summary>
        public static Window FindParentWindow(DependencyObject element)
        {
            while (element != null && !(element is Window))
            {
                element = VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element);
            }
            return element as Window;
        }
    }
}
