/*
 * Inverts a bool into visibility, so false shows the element and true collapses it. The value is
 * cast directly, so it must be a bool, and the shared Instance allows use through x:Static.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SELMELIO.ZalreMex.Converters
{
    public class RevertBool2VisibityConverter : IValueConverter
    {
        public static RevertBool2VisibityConverter Instance = new RevertBool2VisibityConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (!(bool)value) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
