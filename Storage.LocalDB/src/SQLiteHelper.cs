/*
 * Holds process-wide SQLite connections: one default connection and a dictionary of named ones,
 * both set up empty by the static constructor. InitSQLiteConn builds the default connection from
 * an app setting, lets the caller override its data source and password, and registers it in the
 * dictionary under the key "SqliteConn".
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Configuration;

namespace Storage.LocalDB
{
    public class SQLiteHelper
    {
        public static SQLiteConnection SqliteConn;

        private static Dictionary<string, SQLiteConnection> multiSqliteConns;  //多数据库链接
        public static Dictionary<string, SQLiteConnection> MultiSqliteConns
        { get { return multiSqliteConns; } set { multiSqliteConns = value; } }

        //初始化默认连接
        public static void InitSQLiteConn(string strDataSource = "", string strPassword = "")
        {
            string strSqliteConn = "";
            //获取内部连接串
            if (System.Configuration.ConfigurationManager.AppSettings["LocalDB_DefaultDB"] == "LocalDB-sqlite-dll")
                strSqliteConn = System.Configuration.ConfigurationManager.AppSettings["LocalDB-sqlite-dll"];

            // Nothing changes when the selector setting doesn't match or the connection string is
            // missing, so SqliteConn keeps its earlier value, which is null before any successful
            // call.
            if (string.IsNullOrEmpty(strSqliteConn))
                return;

            // The data source is the text between "Data Source=" and the next ';'.
            string strTempData = strSqliteConn.Substring(strSqliteConn.IndexOf("Data Source=") + "Data Source=".Length);
            string strDefaultDataSource = strTempData.Substring(0, strTempData.IndexOf(";"));
            // Takes the text after "Password=" up to the next ';' or the end; empty if the key is absent.
            string strDefaultPassword = "";
            int iPasswordIndex = strSqliteConn.IndexOf("Password=");
            if (iPasswordIndex >= 0)
            {
                string strTempPassword = strSqliteConn.Substring(iPasswordIndex + "Password=".Length);
                int iPasswordEnd = strTempPassword.IndexOf(";");
                strDefaultPassword = iPasswordEnd >= 0 ? strTempPassword.Substring(0, iPasswordEnd) : strTempPassword;
            }

            // An empty argument keeps the configured value. For example, the setting "Data
            // Source=a.db;Password=p;" with strDataSource "b.db" gives "Data
            // Source=b.db;Version=3;Password=p;".
            strDefaultDataSource = strDataSource == "" ? strDefaultDataSource : strDataSource;
            strDefaultPassword = strPassword == "" ? strDefaultPassword : strPassword;

            string strInitSqliteConn = "Data Source=" + strDefaultDataSource + ";Version=3;Password=" + strDefaultPassword + ";";

            // The connection object is only constructed here, not opened.
            SqliteConn = new SQLiteConnection(strInitSqliteConn);
            // A repeated call replaces the connection already stored under this key through the
            // indexer.
            multiSqliteConns["SqliteConn"] = SqliteConn;
        }

        static SQLiteHelper()
        {
            SqliteConn = null;
            multiSqliteConns = new Dictionary<string, SQLiteConnection>();
        }
    }
}
