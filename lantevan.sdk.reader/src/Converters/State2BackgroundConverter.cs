/*
 * Turns a review state value into a colour, a brush or a status label, depending on the converter
 * parameter. Parameter "2" gives a Color, "0" gives a SolidColorBrush, and anything else gives a
 * Chinese text label. States 0, 1 and 2 each have their own colour and label, matched by their
 * string form so that numeric and text values both work.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

using System.Windows.Data;

namespace lantevan.sdk.reader.Converters
{
    public class State2BackgroundConverter : IValueConverter
    {
        object System.Windows.Data.IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (parameter.ToString() == "2")
            {
                Color bgColor = Colors.Transparent;
                if (value.ToString() == "0")
                    bgColor = Color.FromRgb(247, 133, 1);
                else if (value.ToString() == "1")
                    bgColor = Color.FromRgb(79, 175, 137);
                else if (value.ToString() == "2")
                    bgColor = Color.FromRgb(245, 88, 99);
                else
                    bgColor = Colors.Transparent;
                return bgColor;
            }
            else if (parameter.ToString() == "0")
            {
                // A new brush is built on each call, using the same three colours as the Color
                // branch.
                var bgBrush = new SolidColorBrush();
                if (value.ToString() == "0")
                    bgBrush.Color = Color.FromRgb(247, 133, 1);
                else if (value.ToString() == "1")
                    bgBrush.Color = Color.FromRgb(79, 175, 137);
                else if (value.ToString() == "2")
                    bgBrush.Color = Color.FromRgb(245, 88, 99);
                else
                    bgBrush.Color = Colors.Transparent;
                return bgBrush;
            }
            else
            {
                // Unknown states show the same label as state 0.
                if (value.ToString() == "0")
                    return "未审核";
                else if (value.ToString() == "1")
                    return "已审核";
                else if (value.ToString() == "2")
                    return "未通过";
                else
                    return "未审核";
            }
        }

        /// <summary>
        /// These members are explicit interface implementations, so they are reachable only through
        /// IValueConverter. Converting back yields null.
        /// </summary>
        object System.Windows.Data.IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
