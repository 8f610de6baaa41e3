using System;

namespace SELMELIO.Attributes
{
    /// <summary>
    /// Marks an integer primary key whose value the database assigns on insert.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute
    {
    }
}
