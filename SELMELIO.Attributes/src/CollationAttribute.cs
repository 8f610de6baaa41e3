using System;

namespace SELMELIO.Attributes
{
    /// <summary>
    /// Declares the collation of a text column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CollationAttribute : Attribute
    {
        public string Value { get; private set; }

        public CollationAttribute(string collation)
        {
            Value = collation;
        }
    }
}
