using System;

namespace SELMELIO.Attributes
{
    /// <summary>
    /// Marks the primary key column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }
}
