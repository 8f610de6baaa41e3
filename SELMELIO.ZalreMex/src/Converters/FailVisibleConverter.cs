/*
 * Shows a failure marker only when the bound transfer state is Failed. Every other state maps to
 * Hidden, which keeps the element's layout space, unlike Collapsed; conversion is one-way.
 */
using SELMELIO.Models;
using System;
using System.Windows;
using System.Windows.Data;

namespace SELMELIO.ZalreMex.Converters
{
    /// <summary>
    /// 传输状态显示时转换有不同的图片显示
    /// </summary>
    public class FailVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The value is cast directly, so the binding must supply a TransferState.
            if (((TransferState)value) != TransferState.Failed)
                return Visibility.Hidden;
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
