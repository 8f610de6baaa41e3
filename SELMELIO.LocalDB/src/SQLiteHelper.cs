using System;
using System.IO;

namespace SELMELIO.LocalDB
{
    /// <summary>
    /// Holds the program's default connection, opened on first use.
    /// </summary>
    public class SQLiteHelper
    {
        private static readonly object sLocker = new object();
        private static SQLiteConnection sqliteConn;

        /// <summary>
        /// The default connection; when nobody set one before, opens userdata.s3db beside the program.
        /// </summary>
        public static SQLiteConnection SqliteConn
        {
            get
            {
                if (sqliteConn == null)
                {
                    lock (sLocker)
                    {
                        if (sqliteConn == null)
                            sqliteConn = new SQLiteConnection(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "userdata.s3db"));
                    }
                }
                return sqliteConn;
            }
            set { sqliteConn = value; }
        }
    }
}
