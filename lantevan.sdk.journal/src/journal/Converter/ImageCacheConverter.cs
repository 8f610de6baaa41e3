/*
 * Image converter whose Convert always yields DependencyProperty.UnsetValue and whose ConvertBack
 * always yields null.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace lantevan.sdk.journal.Converter
{
    public class ImageCacheConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // WPF treats UnsetValue as no converted value, so the binding falls back to its
            // FallbackValue or the property default.
            return DependencyProperty.UnsetValue;


        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
