/*
 * WPF binding converter that scales a bound number by a factor passed as the converter parameter
 * string. It returns 0.0 when the parameter is empty or anything in the conversion throws.
 */
using System;
using System.Windows.Data;
using System.Runtime.CompilerServices;

namespace lantevan.sdk.reader.Converters
{
    public class GridColumWidthConverter : IValueConverter
    {
        #region IValueConverter Members
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double result = 0.0;
            try
            {
                string str_val = (string)(parameter as string);
                if (!string.IsNullOrEmpty(str_val))
                {
                    double val = double.Parse(str_val);
                    // The value is truncated to int before dividing, so the division by 4 drops
                    // the remainder: value 803 with parameter "1.5" gives 803 / 4 = 200, then 200
                    // * 1.5 = 300.0.
                    var int_val = (int)(System.Convert.ToDouble(value)) / 4;
                    result = int_val * val;
                }
            }
            catch (Exception e)
            {

            }
            return result;
        }
        #endregion

        #region IValueConverter Members

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return true;
        }

        #endregion
    }
}
