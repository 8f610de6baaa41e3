using System;

namespace SELMELIO.Attributes
{
    /// <summary>
    /// Marks a column declared UNIQUE.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class UniqueAttribute : Attribute
    {
    }
}
