using SELMELIO.LocalDB;

namespace lantevan.sdk.transfer
{
    /// <summary>
    /// The local database that the transfer module writes through.
    /// </summary>
    internal static class Database_Util
    {
        /// <summary>
        /// Closes the program's default connection; a later use opens it again.
        /// </summary>
        public static void Dispose()
        {
            SQLiteConnection conn = SQLiteHelper.SqliteConn;
            SQLiteHelper.SqliteConn = null;
            conn.Dispose();
        }
    }
}
