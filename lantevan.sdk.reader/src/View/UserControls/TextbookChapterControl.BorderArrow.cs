using System.Windows;
using System.Windows.Controls;

namespace lantevan.sdk.reader.View.UserControls
{
    public partial class TextbookChapterControl
    {
        /// <summary>
        /// The arrow from the chapter list to the button that opened it. This control's view draws
        /// none, so the element stays out of its tree and hiding it changes nothing.
        /// </summary>
        public FrameworkElement BorderArrow { get; } = new Border();
    }
}
