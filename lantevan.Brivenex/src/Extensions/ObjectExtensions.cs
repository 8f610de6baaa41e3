using System;
using System.ComponentModel;
using System.Reflection;

namespace lantevan.Brivenex.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The value as an int (a whole number's text, or a number rounded); defaultValue when it
        /// isn't one.
        /// </summary>
        public static int ToInt(this object value, int defaultValue = 0)
        {
            if (value == null)
            {
                return defaultValue;
            }
            if (value is IConvertible && !(value is string))
            {
                try
                {
                    return Convert.ToInt32(value);
                }
                catch (Exception)
                {
                    return defaultValue;
                }
            }
            return int.TryParse(value.ToString().Trim(), out var result) ? result : defaultValue;
        }

        /// <summary>
        /// The [Description] of an enum value, or its name.
        /// </summary>
        public static string Description(this Enum value)
        {
            var attr = value.GetType().GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>();
            return attr?.Description ?? value.ToString();
        }

        /// <summary>
        /// The [Category] of an enum value, or its number.
        /// </summary>
        public static string Category(this Enum value)
        {
            var attr = value.GetType().GetField(value.ToString())?.GetCustomAttribute<CategoryAttribute>();
            return attr?.Category ?? Convert.ToInt32(value).ToString();
        }
    }
}
