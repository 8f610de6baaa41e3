namespace SELMELIO.LocalDB
{
    /// <summary>
    /// Runs a SQLiteModel's statement with its named parameters on a connection, the default one
    /// (SQLiteHelper.SqliteConn) when null is given.
    /// </summary>
    public class DBHelper
    {
        public SQLiteModel GetSQLModel()
        {
            return new SQLiteModel();
        }

        /// <summary>
        /// Returns the number of rows changed.
        /// </summary>
        public int ExecuteNonQuery(SQLiteModel sqlModel, SQLiteConnection conn)
        {
            conn = conn ?? SQLiteHelper.SqliteConn;
            return conn.Run(sqlModel.SQLString, sqlModel.Parameters, stmt => DbParameter.Bind(stmt, sqlModel.Parameters),
                            stmt => { }, () => conn.Changes);
        }

        /// <summary>
        /// Returns the first column of the first row, or null when there is no row.
        /// </summary>
        public object ExecuteScalar(SQLiteModel sqlModel, SQLiteConnection conn)
        {
            conn = conn ?? SQLiteHelper.SqliteConn;
            object value = null;
            bool read = false;
            conn.Run(sqlModel.SQLString, sqlModel.Parameters, stmt => DbParameter.Bind(stmt, sqlModel.Parameters), stmt =>
            {
                if (!read && SQLitePCL.raw.sqlite3_column_count(stmt) > 0)
                    value = SQLiteConnection.ReadColumn(stmt, 0, typeof(object));
                read = true;
            }, () => 0);
            return value;
        }
    }
}
