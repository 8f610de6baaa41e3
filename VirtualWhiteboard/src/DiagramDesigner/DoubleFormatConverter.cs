/*
 * Formats a double for display by rounding it to a whole number, dividing by Cm and appending "
 * cm". For example, 100.4 rounds to 100, and 100 / Cm ≈ 2.6458 gives "2.65 cm".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DiagramDesigner
{
    /// <summary>
    ///小数格式化控件
    /// 用于Size的显示格式化
    /// </summary>
    public class DoubleFormatConverter:IValueConverter
    {
        public const double Cm = 37.7952755905512;

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return (Math.Round((double)value) / Cm).ToString("0.00") + " cm";
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
