/*
 * One-way converter that turns true into Collapsed and every other value into Visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SELMELIO.Controls.Converters;

/// <summary>
/// IsVisibility转换器
/// </summary>
public class RevertBoolToVisible : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Parsing the value's text accepts a bool or a "True"/"False" string in any case; null or
        // unparsable input falls through to Visible.
        if (bool.TryParse(value?.ToString(), out var isVisible) && isVisible)
        {
            return Visibility.Collapsed;
        }

        return Visibility.Visible;
    }

    public object? ConvertBack(object? value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
