/*
 * Keeps settings as rows of a SQLite table reached through a LocalDB connection. Load opens the
 * file, applies the password and creates the table if it is absent. Every other member first runs
 * EnsureConnCreated, which calls Load with the defaults from Constants when no connection exists
 * yet. Reads and writes fetch the row by key and change it at once, so nothing waits for Save.
 * Reload and Save both close the connection and run Load again on the same path and password.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SELMELIO.Configuration
{
    /// <summary>
    /// Stores settings as rows of lantevan_settings through the AppSetting mapping.
    /// </summary>
    public class SqliteConfiguration : IConfiguration, IDisposable
    {
        /// <summary>
        /// Null until Load runs; each Load replaces it with a new connection.
        /// </summary>
        private SELMELIO.LocalDB.SQLiteConnection mConnection;
        private readonly object mLocker = new object();
        /// <summary>
        /// Kept so that Reload and Save can reopen the file with the same password.
        /// </summary>
        private string mPwd;

        public SqliteConfiguration()
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="dataFile"></param>
        /// <param name="pwd"></param>
        public void Load(string dataFile, string pwd)
        {
            mPwd = pwd;
            mConnection = new SELMELIO.LocalDB.SQLiteConnection(dataFile, new SELMELIO.LocalDB.SQLiteConnectionOptions
            {
                TraceFormatter = LocalDB.TraceFormatter.Default
            });

            // The key comes before the first statement that reads the file: a wrong password makes
            // the create statement below fail. Single quotes are doubled so the password stays one
            // SQL string literal. A blank pwd skips this step.
            if (!string.IsNullOrWhiteSpace(pwd))
            {
                mConnection.Execute("PRAGMA key('" + pwd.Replace("'", "''") + "')");
            }

            EnsureConnCreated();
            mConnection.ExecuteCommand(msg =>
            {
                // SQLite matches table names case-insensitively, so this creates the
                // lantevan_settings table that AppSetting maps; "if not exists" lets Load run
                // again on an existing file.
                mConnection.ExecuteNonQuery(@"create table if not exists  LANTEVAN_Settings
                                                (
                                                    [key] nvarchar(100) NOT NULL,
                                                    [value] nvarchar(250) NOT NULL default '',
                                                    [comment] nvarchar(250) NOT NULL default '',                                                  
                                                    constraint pk_lantevan_settings primary key ([key])
                                                )");
                return true;
            });
        }

        public void Clear()
        {
            EnsureConnCreated();
            mConnection.ExecuteCommand(msg =>
            {
                mConnection.Execute(@"DELETE FROM lantevan_settings");
                Console.WriteLine("删除语句执行过了");
                return true;
            });
        }

        public string this[string key]
        {
            get
            {
                // A missing key or an empty stored value yields an empty string here rather than
                // an exception.
                return GetValueOrDefault(key);
            }

            set
            {
                AddOrUpdateValue(key, value);
            }
        }

        public List<AppSetting> AllSettings {
            // Each read returns a new list of all rows.
            get { EnsureConnCreated(); return mConnection.Table<AppSetting>().ToList(); }
            set
            {
                EnsureConnCreated();
                var tableMapping =
                 mConnection.GetMapping(typeof(AppSetting));
                foreach (var item in value)
                {
                    tableMapping.Update(item);
                }

            }
        }

        public string GetValueOrDefault(string key, string defaultValue = "")
        {
            EnsureConnCreated();
            var config = mConnection.Table<AppSetting>().FirstOrDefault(m => m.Key == key);
            // A missing row and a row whose value is empty both return defaultValue; only the
            // missing case prints a message.
            if (config == null)
            {
                Console.WriteLine($"配置参数未找到,Key={key}");
                return defaultValue;
            }

            return string.IsNullOrEmpty(config.Value) ? defaultValue : config.Value;
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            EnsureConnCreated();

            var oldConfig = mConnection.Table<AppSetting>().FirstOrDefault(m => m.Key == key);
            if (oldConfig != null)
            {
                // An unchanged value skips the update and still returns true; a changed value
                // returns whether the update touched a row.
                if (oldConfig.Value != value)
                {
                    oldConfig.Value = value;
                    var row = mConnection.Update(oldConfig);
                    return row > 0;
                }

                return true;
            }
            else
            {
                AppSetting newConfig = new AppSetting()
                {
                    Key = key,
                    Value = value
                };
                var row = mConnection.Insert(newConfig);
                return row > 0;
            }
        }

        public void Remove(string key)
        {
            EnsureConnCreated();
            var oldConfig = mConnection.Table<AppSetting>().FirstOrDefault(m => m.Key == key);
            if (oldConfig != null)
            {
                // A missing key does nothing, and the delete count is not reported to the caller.
                var row = mConnection.Delete(oldConfig);
            }
        }

        public bool Contains(string key)
        {
            EnsureConnCreated();
            var config = mConnection.Table<AppSetting>().FirstOrDefault(m => m.Key == key);
            return config != null;
        }

        /// <summary>
        /// 重新加载配置
        /// </summary>
        public void Reload()
        {
            EnsureConnCreated();
            mConnection.Close();
            Load(mConnection.DatabasePath, mPwd);
        }

        public void Save()
        {
            // Rows are written as they change; this reopens the file with the same password.
            EnsureConnCreated();
            mConnection.Close();
            Load(mConnection.DatabasePath, mPwd);
        }

        public void Dispose()
        {
            // Does nothing when Load never ran.
            mConnection?.Close();
        }

        private void EnsureConnCreated()
        {
            // Load sets the connection before it calls this method, so the check passes there and
            // Load is not re-entered.
            if (mConnection == null)
            {
                Load(Constants.SqliteConfig_Name as string, Constants.SqliteConfig_Pwd as string);
            }
        }
    }
}
