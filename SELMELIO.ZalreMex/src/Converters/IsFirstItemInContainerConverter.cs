/*
 * A multi-binding converter that reports whether an item container holds the first item of its
 * ItemsControl. It expects the ItemsControl, the ContentPresenter and an int position, in that
 * order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SELMELIO.ZalreMex.Converters
{
    /// <summary>
    /// 判断是否是第一个Item
    /// </summary>
    public class IsFirstItemInContainerConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A wrong value count, a non-int third value, or a position of zero or below gives
            // UnsetValue, so the binding falls back rather than showing true or false.
            if (values == null || values.Length != 3 || !(values[2] is int position) || position <= 0)
                return DependencyProperty.UnsetValue;
            var itemsControl = values[0] as ItemsControl;
            var container = values[1] as ContentPresenter;
            var item = container?.DataContext;
            // object.Equals uses the item's own equality, not only reference identity.
            return object.Equals(itemsControl.Items[0], item);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
