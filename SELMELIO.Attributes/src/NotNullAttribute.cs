using System;

namespace SELMELIO.Attributes
{
    /// <summary>
    /// Marks a column declared NOT NULL.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NotNullAttribute : Attribute
    {
    }
}
