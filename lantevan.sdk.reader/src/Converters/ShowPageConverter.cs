/*
 * Multi-binding converter that shows an element only when there is more than one item and the
 * current index is 1.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.Runtime.CompilerServices;


namespace lantevan.sdk.reader.Converters
{
    public class ShowPageConverter : IMultiValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Both bindings must supply boxed ints in this order, count first and index second.
            // For example, count 3 with index 1 gives Visible, while count 3 with index 2, or
            // count 1 with any index, gives Collapsed.
            var count = (int)values[0];
            var index = (int)values[1];

            if (count <= 1)
            {
                return Visibility.Collapsed;
            }
            else
            {
                if (index == 1)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
