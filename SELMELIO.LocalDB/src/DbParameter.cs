using System.Collections.Generic;
using SQLitePCL;

namespace SELMELIO.LocalDB
{
    /// <summary>
    /// A named value for a @name (or :name, $name) placeholder.
    /// </summary>
    public class DbParameter
    {
        public DbParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public object Value { get; set; }

        public override string ToString()
        {
            return Name + "=" + Value;
        }

        internal static void Bind(sqlite3_stmt stmt, IEnumerable<DbParameter> parameters)
        {
            if (parameters == null) return;
            foreach (var p in parameters)
            {
                // The prefix is stripped and SQLite's three named forms are tried in turn, so
                // "id", "@id" and ":id" all reach a :id placeholder. A name the statement lacks is
                // skipped without error.
                string name = p.Name.TrimStart('@', ':', '$');
                int index = raw.sqlite3_bind_parameter_index(stmt, "@" + name);
                if (index == 0) index = raw.sqlite3_bind_parameter_index(stmt, ":" + name);
                if (index == 0) index = raw.sqlite3_bind_parameter_index(stmt, "$" + name);
                if (index > 0) SQLiteConnection.BindValue(stmt, index, p.Value);
            }
        }
    }
}
