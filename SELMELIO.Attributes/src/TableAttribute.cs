using System;

namespace SELMELIO.Attributes
{
    /// <summary>
    /// Maps a model class to a local SQLite table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public string Name { get; set; }

        public TableAttribute(string name)
        {
            Name = name;
        }
    }
}
