// Stand-in for Xceed.Wpf.Toolkit (the Extended WPF Toolkit, not served by any registry here):
// the watermark text box, with the members this code base uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A text box that shows Watermark (greyed, behind the text) while it is empty.
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            "Watermark", typeof(object), typeof(WatermarkTextBox), new PropertyMetadata(null, (d, e) => ((UIElement)d).InvalidateVisual()));

        public WatermarkTextBox()
        {
            TextChanged += (s, e) => InvalidateVisual();
        }

        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            WatermarkText.Draw(dc, this, string.IsNullOrEmpty(Text) ? Watermark : null);
        }
    }
}
