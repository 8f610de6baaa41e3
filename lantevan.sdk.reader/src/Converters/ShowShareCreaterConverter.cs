/*
 * Binding converter that maps an integer type code to a bool that is true only for code 2.
 */
using System;
using System.Windows.Data;
using System.Runtime.CompilerServices;

namespace lantevan.sdk.reader.Converters
{
    /// <summary>
    /// 分享时是否新建文件夹
    /// </summary>
    public class ShowShareCreaterConverter : IValueConverter
    {
        #region IValueConverter Members

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed int. Any other code, such as 0 or 1, gives false, and a
            // null or non-int value throws on unboxing.
            var type = (int)value;
            if (type == 2)
            {
                return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return true;
        }
        #endregion
    }
}
