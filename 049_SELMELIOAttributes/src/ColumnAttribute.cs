using System;

namespace SELMELIO.Attributes
{
    /// <summary>
    /// Maps a model property to a column of its table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnAttribute : Attribute
    {
        public string Name { get; set; }

        public ColumnAttribute(string name)
        {
            Name = name;
        }
    }
}
