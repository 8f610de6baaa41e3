/*
 * Maps a 0–1 fraction to degrees and back: 0.25 converts to 90.0, and 90.0 converts back to 0.25.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace ObroRo
{
    public class PercentConverter : BaseValueConverter<PercentConverter>
    {
        public PercentConverter() : base()
        {
        }

        /// <summary>
        /// Unboxes value as double, so a boxed int throws InvalidCastException.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //0 - 1
            double NewAngle = 360.0 * (double)value;
            return NewAngle;
        }
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (double)value / 360;
        }
    }

}
