/*
 * Binding converter that returns its value unchanged, and as a side effect marks a
 * DependencyObject as on the front side of a ContentControl3D or not, depending on the parameter.
 */
namespace Thriple.Controls.Internal
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    [ValueConversion(typeof(DependencyObject), typeof(DependencyObject))]
    class ContentValueConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert( object value, Type targetType, object parameter,
                               System.Globalization.CultureInfo culture )
        {
            var elm = value as DependencyObject;
            var para = parameter as string;
            // Tagging is skipped for values that are not DependencyObjects and for a null or empty
            // parameter.
            if( elm != null && !string.IsNullOrEmpty( para ) )
            {
                // The match is case-sensitive, so "front" counts as the back side.
                bool? isFrontSide = para == "FRONT";
                ContentControl3D.SetIsOnFrontSide( elm, isFrontSide );
            }

            return value;
        }

        public object ConvertBack( object value, Type targetType, object parameter,
                                   System.Globalization.CultureInfo culture )
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
