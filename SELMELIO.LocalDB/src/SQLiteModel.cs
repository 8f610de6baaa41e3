using System.Collections.Generic;

namespace SELMELIO.LocalDB
{
    /// <summary>
    /// A statement with named parameters (@name) for DBHelper.
    /// </summary>
    public class SQLiteModel
    {
        public string SQLString { get; set; }

        public List<DbParameter> Parameters { get; set; }
    }
}
