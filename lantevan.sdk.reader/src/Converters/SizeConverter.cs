/*
 * Binding converter that formats a byte count as a string in B, KB or MB, rounded to two decimals.
 */
using System;
using System.Windows.Data;
using System.Runtime.CompilerServices;

namespace lantevan.sdk.reader.Converters
{
    /// <summary>
    /// 换算文件大小
    /// </summary>
    public class SizeConverter : IValueConverter
    {
        #region IValueConverter Members

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed long. At 1023 it prints "1023B", and at 1024 it switches
            // to "1KB"; negative counts stay in the byte branch.
            if ((long)value < 1024)
            {
                return value + "B";
            }
            else if ((long)value < 1024 * 1024)
            {
                return Math.Round((double)(long)value / 1024, 2, MidpointRounding.AwayFromZero) + "KB";
            }
            else
            {
                // Divides by 1024 twice and rounds half away from zero, so 5000000 bytes gives
                // "4.77MB". There is no unit above MB.
                return Math.Round((double)(long)value / 1024 / 1024, 2, MidpointRounding.AwayFromZero) + "MB";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return true;
        }

        #endregion
    }
}
