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

        /// <summary>
        /// Also declares the column's SQL type, such as "VARCHAR2".
        /// </summary>
        public ColumnAttribute(string name, string sqlType)
        {
            Name = name;
            SqlType = sqlType;
        }

        public string SqlType { get; set; }
    }
}
