/*
 * Shows an element only when the bound value's text is exactly "@" and collapses it for null or
 * any other value; the shared Instance allows use from XAML through x:Static.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SELMELIO.ZalreMex.Converters
{
    public class SongFlagConverter : IValueConverter
    {
        public static SongFlagConverter Instance = new SongFlagConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return Visibility.Collapsed;
            return value.ToString() == "@" ? Visibility.Visible : Visibility.Collapsed; 
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
