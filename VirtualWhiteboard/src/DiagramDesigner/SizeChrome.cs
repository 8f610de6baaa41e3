using System.Windows.Controls;

namespace DiagramDesigner
{
    /// <summary>
    /// Control object within the SizeAdorner
    /// </summary>
    public class SizeChrome:Control
    {
        /// <summary>
        /// The default style is keyed on this type, so its look comes from the themed style.
        /// </summary>
        static SizeChrome()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SizeChrome), new System.Windows.FrameworkPropertyMetadata(typeof(SizeChrome)));
        }
    }
}
