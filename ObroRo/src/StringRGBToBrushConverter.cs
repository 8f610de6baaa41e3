/*
 * Turns a bound color string such as "#FFAACCCC" into a SolidColorBrush by parsing it with WPF's
 * BrushConverter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Globalization;


namespace ObroRo
{
    public class StringRGBToBrushConverter : BaseValueConverter<StringRGBToBrushConverter>
    {
        public StringRGBToBrushConverter() : base()
        {
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Formatting with {0} lets non-string values through as their ToString text;
            // unparsable text makes ConvertFrom throw.
            var Color = (SolidColorBrush)new BrushConverter().ConvertFrom(String.Format("{0}", value));        //"#FFAACCCC"
            return Color;
        }
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
