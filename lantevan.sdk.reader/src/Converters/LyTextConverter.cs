/*
 * Binding converter that turns a count into a marker: a star for any positive count, otherwise an
 * empty string.
 */
using System;
using System.Windows.Data;
using System.Runtime.CompilerServices;

namespace lantevan.sdk.reader.Converters
{
    public class LyTextConverter : IValueConverter
    {
        #region IValueConverter Members
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing needs a boxed int, so a long, null or other type throws here. Zero and
            // negative counts give the empty string.
            var icount = (int)value;
            if (icount > 0)
                return "*";
            else
                return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return true;
        }

        #endregion
    }
}
