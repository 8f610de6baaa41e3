/*
 * Picks a text brush from the bound value's string form. The values "21" and "23" get the
 * alternate colour, and null or anything else gets the default grey brush.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace SELMELIO.ZalreMex.Converters
{
    public class MyResForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A new brush is made on each call, so no brush instance is shared between bound
            // elements.
            SolidColorBrush brush = new SolidColorBrush(Color.FromRgb(85, 85, 85));
            if (value == null || (value.ToString() != "21" && value.ToString() != "23"))
            {
                return brush;
            }
            brush = new SolidColorBrush(Color.FromRgb(26, 133, 91));
            return brush;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
