using System;

namespace SELMELIO.Attributes
{
    /// <summary>
    /// Declares the default value of a column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DefaultAttribute : Attribute
    {
        public object Value { get; private set; }

        public DefaultAttribute(object value)
        {
            Value = value;
        }
    }
}
