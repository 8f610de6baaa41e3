using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using SELMELIO.LantevanUtility;

namespace lantevan.sdk.reader.XCard.Converters
{
    /// <summary>
    /// The rows and columns chosen for a new table as the insert-table command takes them.
    /// </summary>
    public class TableSizeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return (KeyValuePair<int, int>?)new KeyValuePair<int, int>(values[0].ToIntEx(0), values[1].ToIntEx(0));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
