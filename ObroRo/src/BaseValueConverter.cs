using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace ObroRo
{
    /// <summary>
    /// Base of the value converters. Each is also a markup extension that hands out one shared
    /// instance, so XAML can write Converter={local:PercentConverter}.
    /// </summary>
    public abstract class BaseValueConverter<T> : MarkupExtension, IValueConverter where T : class, new()
    {
        private static T Converter = null;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Converter ?? (Converter = new T());
        }

        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public abstract object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}
