using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SELMELIO.Attributes;

namespace SELMELIO.LocalDB
{
    /// <summary>
    /// The table of a model type, read from its SELMELIO.Attributes: [Table] names the table (the class
    /// name when absent); when any property carries [Column] only the [Column]/[PrimaryKey] properties
    /// are columns, otherwise every readable and writable property of a storable type is one.
    /// </summary>
    public class TableMapping
    {
        private readonly SQLiteConnection mConnection;
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, Column> mReadColumns =
            new System.Collections.Concurrent.ConcurrentDictionary<string, Column>(StringComparer.OrdinalIgnoreCase);

        public Type MappedType { get; private set; }

        public string TableName { get; private set; }

        public Column[] Columns { get; private set; }

        public Column[] PKs { get; private set; }

        internal TableMapping(Type type, SQLiteConnection connection)
        {
            mConnection = connection;
            MappedType = type;
            var table = type.GetCustomAttribute<TableAttribute>(true);
            TableName = table != null && !string.IsNullOrEmpty(table.Name) ? table.Name : type.Name;

            var props = new List<PropertyInfo>();
            // The walk goes from derived to base, so a derived property hides a base one of the
            // same name, and derived columns come first.
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    // Private setters count, so such properties map too; indexers never do.
                    if (p.CanRead && p.GetSetMethod(true) != null && p.GetIndexParameters().Length == 0
                        && props.All(x => x.Name != p.Name))
                        props.Add(p);
                }
            }
            // A single [Column] on any property switches the whole type to opt-in columns.
            bool hasColumnAttrs = props.Any(p => p.IsDefined(typeof(ColumnAttribute), true));
            Columns = props.Where(p => hasColumnAttrs
                                    ? p.IsDefined(typeof(ColumnAttribute), true) || p.IsDefined(typeof(PrimaryKeyAttribute), true)
                                    : Column.IsStorable(p.PropertyType))
                           .Select(p => new Column(p)).ToArray();
            PKs = Columns.Where(c => c.IsPK).ToArray();
        }

        public Column FindColumn(string columnName)
        {
            // Matching is case-insensitive, by column name first and then by property name.
            return Columns.FirstOrDefault(c => string.Equals(c.Name, columnName, StringComparison.OrdinalIgnoreCase))
                ?? Columns.FirstOrDefault(c => string.Equals(c.PropertyName, columnName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The column that a result column fills: a mapped column, else a storable property of that name.
        /// </summary>
        internal Column FindReadColumn(string columnName)
        {
            // Misses are cached as null too, so an unmatched result column is not looked up by
            // reflection again.
            return FindColumn(columnName) ?? mReadColumns.GetOrAdd(columnName, name =>
            {
                PropertyInfo p;
                try
                {
                    // IgnoreCase can match two properties differing only in case; such a name maps
                    // to no column.
                    p = MappedType.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                }
                catch (AmbiguousMatchException)
                {
                    return null;
                }
                return p != null && p.GetSetMethod(true) != null && p.GetIndexParameters().Length == 0
                       && Column.IsStorable(p.PropertyType) ? new Column(p) : null;
            });
        }

        /// <summary>
        /// Writes the object's columns to the row with the same primary key; a row that is not there
        /// stays absent.
        /// </summary>
        public int Update(object obj)
        {
            return mConnection.Update(obj);
        }

        internal string GetCreateSql()
        {
            // A single key is declared inline, and a lone "integer primary key" becomes SQLite's
            // rowid alias. A composite key becomes a table constraint.
            var defs = Columns.Select(c => c.GetDefinition(PKs.Length == 1)).ToList();
            if (PKs.Length > 1)
                defs.Add("primary key (" + string.Join(", ", PKs.Select(c => Quote(c.Name))) + ")");
            // An existing table is left as it is, so properties added to the model later get no
            // column.
            return "create table if not exists " + Quote(TableName) + " (" + string.Join(", ", defs) + ")";
        }

        internal static string Quote(string name)
        {
            // Inner quotes are doubled: a"b becomes "a""b".
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        public class Column
        {
            private readonly PropertyInfo mProperty;

            public string Name { get; private set; }

            public string PropertyName { get { return mProperty.Name; } }

            public Type ColumnType { get; private set; }

            public bool IsPK { get; private set; }

            public bool IsNullable { get; private set; }

            public bool IsUnique { get; private set; }

            public int? MaxStringLength { get; private set; }

            public string Collation { get; private set; }

            public object DefaultValue { get; private set; }

            public string SqlType { get; private set; }

            internal Column(PropertyInfo prop)
            {
                mProperty = prop;
                var column = prop.GetCustomAttribute<ColumnAttribute>(true);
                Name = column != null && !string.IsNullOrEmpty(column.Name) ? column.Name : prop.Name;
                SqlType = column?.SqlType;
                ColumnType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                IsPK = prop.IsDefined(typeof(PrimaryKeyAttribute), true);
                // A primary key column is always not null.
                IsNullable = !IsPK && !prop.IsDefined(typeof(NotNullAttribute), true);
                IsUnique = prop.IsDefined(typeof(UniqueAttribute), true);
                MaxStringLength = prop.GetCustomAttribute<MaxLengthAttribute>(true)?.Value;
                Collation = prop.GetCustomAttribute<CollationAttribute>(true)?.Value;
                var def = prop.GetCustomAttribute<DefaultAttribute>(true);
                DefaultValue = def?.Value;
            }

            public object GetValue(object obj)
            {
                return mProperty.GetValue(obj, null);
            }

            public void SetValue(object obj, object value)
            {
                mProperty.SetValue(obj, value, null);
            }

            internal static bool IsStorable(Type type)
            {
                type = Nullable.GetUnderlyingType(type) ?? type;
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(Guid) || type == typeof(byte[]);
            }

            internal string GetDefinition(bool singlePK)
            {
                string sqlType;
                if (!string.IsNullOrEmpty(SqlType))
                    sqlType = SqlType;
                else if (ColumnType == typeof(string))
                    sqlType = MaxStringLength.HasValue ? "varchar(" + MaxStringLength.Value + ")" : "varchar";
                else if (ColumnType == typeof(float) || ColumnType == typeof(double) || ColumnType == typeof(decimal))
                    sqlType = "float";
                else if (ColumnType == typeof(DateTime))
                    sqlType = "datetime";
                else if (ColumnType == typeof(byte[]))
                    sqlType = "blob";
                else if (ColumnType == typeof(Guid))
                    sqlType = "varchar(36)";
                else
                    sqlType = "integer";

                var def = Quote(Name) + " " + sqlType;
                if (IsPK && singlePK) def += " primary key";
                if (!IsNullable) def += " not null";
                if (IsUnique) def += " unique";
                if (DefaultValue != null)
                {
                    // Defaults go through ToDbValue like stored values. Strings are quoted with
                    // doubled single quotes, so it's becomes 'it''s'.
                    var v = SQLiteConnection.ToDbValue(DefaultValue);
                    def += " default " + (v is string s ? "'" + s.Replace("'", "''") + "'"
                                                        : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                }
                // The collation name is appended as given, unquoted.
                if (!string.IsNullOrEmpty(Collation)) def += " collate " + Collation;
                return def;
            }
        }
    }
}
