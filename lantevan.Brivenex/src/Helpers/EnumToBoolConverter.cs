using System;
using System.Globalization;
using System.Windows.Data;

namespace lantevan.Brivenex.Helpers
{
    /// <summary>
    /// A radio button per enum member: checked when the value is the member named by the
    /// parameter; checking it sets that member.
    /// </summary>
    public class EnumToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString() == parameter?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isChecked && isChecked ? Enum.Parse(targetType, parameter.ToString()) : Binding.DoNothing;
        }
    }
}
