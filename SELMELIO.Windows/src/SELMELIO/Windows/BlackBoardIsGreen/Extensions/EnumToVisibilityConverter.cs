/*
 * Shows an element only when the bound value's text equals the converter parameter's text,
 * otherwise collapses it; converting back leaves the source untouched.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SELMELIO.Windows.BlackBoardIsGreen.Extensions
{
    public class EnumToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Two nulls compare equal, so they yield Visible.
            return value?.ToString() == parameter?.ToString() ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
