using System.Windows;
using System.Windows.Media;

namespace Rostrum.Util
{
    public class WPFHelper
    {
        /// <summary>
        /// The nearest element above child (in the visual tree, then the logical one) named name,
        /// or null.
        /// </summary>
        public static FrameworkElement getNamedParentCtl(DependencyObject child, string name)
        {
            DependencyObject parent = child;
            while (parent != null)
            {
                var element = parent as FrameworkElement;
                if (element != null && element != child && element.Name == name)
                    return element;
                parent = (parent is Visual ? VisualTreeHelper.GetParent(parent) : null) ?? LogicalTreeHelper.GetParent(parent);
            }
            return null;
        }
    }
}
