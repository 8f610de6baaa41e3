/*
 * Binding converter that inverts a bool into a Visibility, hiding the element when the bound flag
 * is true.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Runtime.CompilerServices;

namespace lantevan.sdk.reader.Converters
{
    /// <summary>
    /// true为hiden，flase为Vibisle
    /// </summary>
    public class RevertBoolToVisible : IValueConverter
    {
        #region IValueConverter Members

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed bool is mapped this way; any other value, including null, takes the
            // else branch.
            if (value is bool)
            {
                if ((bool)value)
                {
                    // Hidden rather than Collapsed, so the element keeps its layout space while
                    // invisible and the surrounding controls do not shift.
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
            else
                return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return true;
        }
        #endregion
    }
}
