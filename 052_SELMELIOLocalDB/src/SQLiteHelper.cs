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
        /// The default connection; opened by InitSQLiteConn with its defaults when nobody did so before.
        /// </summary>
        public static SQLiteConnection SqliteConn
        {
            get
            {
                if (sqliteConn == null)
                {
                    lock (sLocker)
                    {
                        if (sqliteConn == null) InitSQLiteConn();
                    }
                }
                return sqliteConn;
            }
            set { sqliteConn = value; }
        }

        /// <summary>
        /// Opens the default connection on the data source (default userdata.s3db; a relative path is
        /// taken beside the program), keyed with the password when one is given.
        /// </summary>
        public static void InitSQLiteConn(string strDataSource = "", string strPassword = "")
        {
            if (string.IsNullOrEmpty(strDataSource)) strDataSource = "userdata.s3db";
            strDataSource = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strDataSource);
            var conn = new SQLiteConnection(strDataSource);
            if (!string.IsNullOrEmpty(strPassword)) conn.SetKey(strPassword);
            lock (sLocker)
            {
                var old = sqliteConn;
                sqliteConn = conn;
                old?.Close();
            }
        }
    }
}
