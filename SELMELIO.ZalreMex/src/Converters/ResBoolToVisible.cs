/*
 * Shows an element only when the bound value reads as true. Because the value's text goes through
 * bool.TryParse, a bool or a string such as "True" or "true" works, while null, false or text that
 * does not parse collapse the element.
 */
using System;
using System.Windows.Data;

namespace SELMELIO.ZalreMex.Converters
{
    /// <summary>
    /// 布尔值转visiblity转换器
    /// </summary>
    public class ResBoolToVisible : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return System.Windows.Visibility.Collapsed;
            }
            bool isChecked;
            if (!bool.TryParse(value.ToString(), out isChecked) || !isChecked)
            {
                return System.Windows.Visibility.Collapsed;
            }
            return System.Windows.Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
