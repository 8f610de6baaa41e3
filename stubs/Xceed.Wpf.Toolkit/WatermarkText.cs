// Stand-in for Xceed.Wpf.Toolkit (the Extended WPF Toolkit): draws a watermark text in a box.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    internal static class WatermarkText
    {
        public static void Draw(DrawingContext dc, Control box, object watermark)
        {
            if (watermark == null)
            {
                return;
            }
            var text = new FormattedText(watermark.ToString(), CultureInfo.CurrentUICulture, box.FlowDirection,
                new Typeface(box.FontFamily, box.FontStyle, box.FontWeight, box.FontStretch), box.FontSize, Brushes.Gray);
            var top = (box.ActualHeight - text.Height) / 2;
            dc.DrawText(text, new Point(box.Padding.Left + box.BorderThickness.Left + 4, top > 0 ? top : 0));
        }
    }
}
