using System.Linq;

namespace SELMELIO.LocalDB
{
    /// <summary>
    /// Formats a statement and its arguments for the trace of a SQLiteConnection.
    /// </summary>
    public class TraceFormatter
    {
        public static readonly TraceFormatter Default = new TraceFormatter();

        public virtual string Format(string sql, object[] args)
        {
            if (args == null || args.Length == 0)
                return "SQLite: " + sql;
            return "SQLite: " + sql + " [" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + "]";
        }
    }
}
