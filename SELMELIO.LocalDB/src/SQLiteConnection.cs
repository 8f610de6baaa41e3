using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using SQLitePCL;

namespace SELMELIO.LocalDB
{
    /// <summary>
    /// A connection to one SQLite file in the manner of sqlite-net: objects are read and written
    /// through the TableMapping of their type, whose table is created on first use. Statements run
    /// one at a time under the connection's lock.
    /// </summary>
    public class SQLiteConnection : IDisposable
    {
        private readonly object mLocker = new object();
        private readonly Dictionary<Type, TableMapping> mMappings = new Dictionary<Type, TableMapping>();
        private readonly Dictionary<Type, TableMapping> mReadMappings = new Dictionary<Type, TableMapping>();
        private readonly SQLiteConnectionOptions mOptions;
        private sqlite3 mHandle;

        static SQLiteConnection()
        {
            // The SQLitePCL provider must be set before any raw call; the static constructor runs
            // before the first connection opens.
            Batteries_V2.Init();
        }

        public SQLiteConnection(string databasePath)
            : this(databasePath, null)
        {
        }

        public SQLiteConnection(string databasePath, SQLiteConnectionOptions options)
        {
            DatabasePath = databasePath;
            mOptions = options ?? new SQLiteConnectionOptions();
            // FULLMUTEX serialises use of the handle inside SQLite; CREATE makes the file when it
            // is absent.
            int rc = raw.sqlite3_open_v2(databasePath, out mHandle,
                raw.SQLITE_OPEN_READWRITE | raw.SQLITE_OPEN_CREATE | raw.SQLITE_OPEN_FULLMUTEX, null);
            if (rc != raw.SQLITE_OK)
            {
                // A failed open can still allocate a handle that holds the message; it is disposed
                // so it is not kept.
                string msg = mHandle != null ? raw.sqlite3_errmsg(mHandle).utf8_to_string() : rc.ToString();
                mHandle?.Dispose();
                mHandle = null;
                throw new InvalidOperationException("Could not open database file " + databasePath + ": " + msg);
            }
            // Waits up to 1000 ms for another connection's lock before a statement fails with
            // SQLITE_BUSY.
            raw.sqlite3_busy_timeout(mHandle, 1000);
        }

        public string DatabasePath { get; private set; }

        internal int Changes
        {
            get { return raw.sqlite3_changes(mHandle); }
        }

        /// <summary>
        /// Sets the encryption key of the file; it must come before the first statement that reads it.
        /// </summary>
        internal void SetKey(string key)
        {
            lock (mLocker)
            {
                Check(raw.sqlite3_key(mHandle, System.Text.Encoding.UTF8.GetBytes(key)));
            }
        }

        public TableMapping GetMapping(Type type)
        {
            lock (mLocker)
            {
                TableMapping map;
                if (!mMappings.TryGetValue(type, out map))
                {
                    // The mapping is cached only after its create succeeds, so a failed create is
                    // retried on the next call.
                    map = new TableMapping(type, this);
                    ExecuteNonQuery(map.GetCreateSql());
                    mMappings[type] = map;
                }
                return map;
            }
        }

        public TableMapping GetMapping<T>()
        {
            return GetMapping(typeof(T));
        }

        /// <summary>
        /// The rows of T's table, to narrow with Where, FirstOrDefault or Count.
        /// </summary>
        public TableQuery<T> Table<T>() where T : new()
        {
            return new TableQuery<T>(this, GetMapping(typeof(T)));
        }

        /// <summary>
        /// Runs every statement of the text with positional (?) arguments and returns the rows changed.
        /// </summary>
        public int Execute(string query, params object[] args)
        {
            return ExecuteNonQuery(query, args);
        }

        public int ExecuteNonQuery(string sql, params object[] args)
        {
            // The result sums sqlite3_changes read after each statement of the text.
            return Run(sql, args, stmt => BindArgs(stmt, args), stmt => { }, () => Changes);
        }

        public T ExecuteScalar<T>(string query, params object[] args)
        {
            object value = null;
            Run(query, args, stmt => BindArgs(stmt, args), stmt =>
            {
                // Keeps the first non-null value in column 0; later rows are still stepped.
                if (value == null && raw.sqlite3_column_count(stmt) > 0)
                    value = ReadColumn(stmt, 0, typeof(T));
            }, () => 0);
            // The cast unboxes, so ReadColumn must return exactly T's underlying type. No rows, a
            // NULL, or a value that does not convert all give default(T).
            return value == null ? default(T) : (T)value;
        }

        public List<T> Query<T>(string query, params object[] args) where T : new()
        {
            return QueryRows<T>(query, args, stmt => BindArgs(stmt, args));
        }

        public T FindWithQuery<T>(string query, params object[] args) where T : new()
        {
            // Every row is read before the first is taken.
            return Query<T>(query, args).FirstOrDefault();
        }

        /// <summary>
        /// Inserts the object as a new row; null properties are left to the column defaults.
        /// </summary>
        public int Insert(object obj)
        {
            return Insert(obj, "insert");
        }

        public int InsertOrReplace(object obj)
        {
            return Insert(obj, "insert or replace");
        }

        /// <summary>
        /// As InsertOrReplace, into the table of objType (a derived model into its base's table).
        /// </summary>
        public int InsertOrReplace(object obj, Type objType)
        {
            return Insert(obj, "insert or replace", objType);
        }

        public int InsertAll(IEnumerable objects, bool runInTransaction = true)
        {
            return ForAll(objects, runInTransaction, Insert);
        }

        /// <summary>
        /// Writes the object's columns to the row with its primary key.
        /// </summary>
        public int Update(object obj)
        {
            if (obj == null) return 0;
            var map = GetMapping(obj.GetType());
            // An update needs a primary key and at least one non-key column to set.
            var cols = map.Columns.Where(c => !c.IsPK).ToList();
            if (map.PKs.Length == 0 || cols.Count == 0)
                throw new NotSupportedException("Cannot update " + map.TableName + ": it has no primary key");
            string sql = "update " + TableMapping.Quote(map.TableName) + " set "
                       + string.Join(", ", cols.Select(c => TableMapping.Quote(c.Name) + " = ?"))
                       + " where " + string.Join(" and ", map.PKs.Select(c => TableMapping.Quote(c.Name) + " = ?"));
            // SET values come first and then the key values, in the order of the placeholders.
            return Execute(sql, cols.Concat(map.PKs).Select(c => c.GetValue(obj)).ToArray());
        }

        public int UpdateAll(IEnumerable objects, bool runInTransaction = true)
        {
            return ForAll(objects, runInTransaction, Update);
        }

        /// <summary>
        /// Deletes the row with the object's primary key.
        /// </summary>
        public int Delete(object objectToDelete)
        {
            if (objectToDelete == null) return 0;
            var map = GetMapping(objectToDelete.GetType());
            if (map.PKs.Length == 0)
                throw new NotSupportedException("Cannot delete " + map.TableName + ": it has no primary key");
            string sql = "delete from " + TableMapping.Quote(map.TableName) + " where "
                       + string.Join(" and ", map.PKs.Select(c => TableMapping.Quote(c.Name) + " = ?"));
            return Execute(sql, map.PKs.Select(c => c.GetValue(objectToDelete)).ToArray());
        }

        /// <summary>
        /// Runs the command in one transaction: it commits when the command returns true and rolls
        /// back when it returns false or throws. Inside a transaction it simply runs.
        /// </summary>
        public bool ExecuteCommand(Func<SQLiteConnection, bool> command)
        {
            lock (mLocker)
            {
                // Autocommit is nonzero only when no transaction is open. A nested call runs
                // inside the outer transaction and leaves commit or rollback to it.
                bool outer = raw.sqlite3_get_autocommit(mHandle) != 0;
                if (outer) ExecuteNonQuery("begin transaction");
                try
                {
                    bool ok = command(this);
                    if (outer) ExecuteNonQuery(ok ? "commit" : "rollback");
                    return ok;
                }
                catch
                {
                    // Some errors make SQLite roll back by itself. A second rollback would then
                    // throw and hide the original exception.
                    if (outer && raw.sqlite3_get_autocommit(mHandle) == 0) ExecuteNonQuery("rollback");
                    throw;
                }
            }
        }

        public void Close()
        {
            lock (mLocker)
            {
                if (mHandle != null)
                {
                    // close_v2 defers the real close until any statements still open are
                    // finalised.
                    raw.sqlite3_close_v2(mHandle);
                    mHandle.Dispose();
                    mHandle = null;
                }
                mMappings.Clear();
            }
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Reads the rows of a query into new T objects by column name. With rowIds the first result
        /// column is the rowid, collected there.
        /// </summary>
        internal List<T> QueryRows<T>(string sql, object trace, Action<sqlite3_stmt> bind, List<long> rowIds = null) where T : new()
        {
            var result = new List<T>();
            TableMapping map;
            lock (mLocker)
            {
                // Types read only by queries are mapped without issuing create table, so a query
                // never creates a table.
                if (!mMappings.TryGetValue(typeof(T), out map) && !mReadMappings.TryGetValue(typeof(T), out map))
                    mReadMappings[typeof(T)] = map = new TableMapping(typeof(T), this);
            }
            TableMapping.Column[] cols = null;
            Run(sql, trace, bind, stmt =>
            {
                int n = raw.sqlite3_column_count(stmt);
                // The match from result columns to properties is made once, from the first row.
                if (cols == null)
                {
                    cols = new TableMapping.Column[n];
                    for (int i = 0; i < n; i++)
                        cols[i] = map.FindReadColumn(raw.sqlite3_column_name(stmt, i).utf8_to_string());
                }
                var obj = new T();
                // The rowid is collected but never set on the object, so the loop starts at column
                // 1.
                if (rowIds != null) rowIds.Add(raw.sqlite3_column_int64(stmt, 0));
                for (int i = rowIds != null ? 1 : 0; i < n; i++)
                {
                    if (cols[i] == null) continue;
                    object value = ReadColumn(stmt, i, cols[i].ColumnType);
                    // A NULL or unconvertible value leaves the property at its constructor value.
                    if (value != null) cols[i].SetValue(obj, value);
                }
                result.Add(obj);
            }, () => 0, firstOnly: true);
            return result;
        }

        /// <summary>
        /// Prepares and steps each statement of the text, binding it first and handing each row on.
        /// </summary>
        internal int Run(string sql, object trace, Action<sqlite3_stmt> bind, Action<sqlite3_stmt> row,
                         Func<int> result, bool firstOnly = false)
        {
            lock (mLocker)
            {
                if (mHandle == null)
                    throw new ObjectDisposedException("SQLiteConnection", DatabasePath);
                if (mOptions.TraceFormatter != null)
                    Trace.WriteLine(mOptions.TraceFormatter.Format(sql, trace as object[] ?? (trace as IEnumerable)?.Cast<object>().ToArray()));
                int total = 0;
                string rest = sql;
                while (!string.IsNullOrWhiteSpace(rest))
                {
                    sqlite3_stmt stmt;
                    string tail;
                    // The tail is the text after the prepared statement. Whitespace or a comment
                    // alone yields no statement, and the loop moves on.
                    Check(raw.sqlite3_prepare_v2(mHandle, rest, out stmt, out tail));
                    rest = firstOnly ? null : tail;
                    if (stmt == null || stmt.IsInvalid) continue;
                    using (stmt)
                    {
                        bind(stmt);
                        int rc;
                        while ((rc = raw.sqlite3_step(stmt)) == raw.SQLITE_ROW)
                            row(stmt);
                        // Any code other than DONE, such as BUSY or a constraint failure, throws
                        // here.
                        if (rc != raw.SQLITE_DONE) Check(rc);
                        total += result();
                    }
                }
                return total;
            }
        }

        private int Insert(object obj, string verb, Type objType = null)
        {
            if (obj == null) return 0;
            var map = GetMapping(objType ?? obj.GetType());
            // Null properties are left out so column defaults apply. With none left, the insert
            // uses default values.
            var cols = map.Columns.Where(c => c.GetValue(obj) != null).ToList();
            string sql = cols.Count == 0
                ? verb + " into " + TableMapping.Quote(map.TableName) + " default values"
                : verb + " into " + TableMapping.Quote(map.TableName)
                  + " (" + string.Join(", ", cols.Select(c => TableMapping.Quote(c.Name))) + ") values ("
                  + string.Join(", ", cols.Select(c => "?")) + ")";
            // Returns the rows changed, not the new rowid.
            return Execute(sql, cols.Select(c => c.GetValue(obj)).ToArray());
        }

        private int ForAll(IEnumerable objects, bool runInTransaction, Func<object, int> action)
        {
            if (objects == null) return 0;
            int count = 0;
            if (!runInTransaction)
            {
                foreach (var obj in objects) count += action(obj);
                return count;
            }
            // If an action throws, every write of the batch is rolled back and the exception
            // propagates.
            ExecuteCommand(conn =>
            {
                foreach (var obj in objects) count += action(obj);
                return true;
            });
            return count;
        }

        private void Check(int rc)
        {
            if (rc != raw.SQLITE_OK && rc != raw.SQLITE_ROW && rc != raw.SQLITE_DONE)
                throw new InvalidOperationException("SQLite error " + rc + ": " + raw.sqlite3_errmsg(mHandle).utf8_to_string());
        }

        private void BindArgs(sqlite3_stmt stmt, object[] args)
        {
            if (args == null) return;
            // Extra arguments are ignored. Placeholders without an argument stay unbound, which
            // SQLite reads as NULL.
            int n = Math.Min(raw.sqlite3_bind_parameter_count(stmt), args.Length);
            for (int i = 0; i < n; i++)
                BindValue(stmt, i + 1, args[i]);
        }

        internal static void BindValue(sqlite3_stmt stmt, int index, object value)
        {
            value = ToDbValue(value);
            if (value == null)
                raw.sqlite3_bind_null(stmt, index);
            else if (value is long l)
                raw.sqlite3_bind_int64(stmt, index, l);
            else if (value is double d)
                raw.sqlite3_bind_double(stmt, index, d);
            else if (value is byte[] b)
                raw.sqlite3_bind_blob(stmt, index, b);
            else
                raw.sqlite3_bind_text(stmt, index, (string)value);
        }

        /// <summary>
        /// The stored form of a value: integer (long), real (double), text, blob or null.
        /// </summary>
        internal static object ToDbValue(object value)
        {
            if (value == null || value is DBNull) return null;
            if (value is string || value is byte[]) return value;
            // bool is tested before the primitive branch so it is always stored as 1 or 0.
            if (value is bool flag) return flag ? 1L : 0L;
            if (value is Enum) return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            // Stored as invariant text to the millisecond; finer ticks and Kind are not kept.
            if (value is DateTime time) return time.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            // decimal is stored as double and can lose digits.
            if (value is float || value is double || value is decimal) return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            // char falls through to ToString and is stored as one-character text. A ulong above
            // long.MaxValue throws OverflowException.
            if (value is IConvertible && value.GetType().IsPrimitive && !(value is char))
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            // Guid and other types are stored as their ToString text.
            return value.ToString();
        }

        /// <summary>
        /// Reads column i as the given type; null when the column is NULL or does not convert.
        /// </summary>
        internal static object ReadColumn(sqlite3_stmt stmt, int i, Type type)
        {
            int colType = raw.sqlite3_column_type(stmt, i);
            if (colType == raw.SQLITE_NULL) return null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                // && binds tighter than ||, so an object target takes the text branch only when
                // the column holds text.
                if (type == typeof(string) || type == typeof(object) && colType == raw.SQLITE_TEXT)
                    return raw.sqlite3_column_text(stmt, i).utf8_to_string();
                if (type == typeof(byte[]) || type == typeof(object) && colType == raw.SQLITE_BLOB)
                    return raw.sqlite3_column_blob(stmt, i).ToArray();
                // An object target receives an integer column as long.
                if (type == typeof(object))
                    return colType == raw.SQLITE_FLOAT ? (object)raw.sqlite3_column_double(stmt, i) : raw.sqlite3_column_int64(stmt, i);
                if (colType == raw.SQLITE_TEXT)
                {
                    string text = raw.sqlite3_column_text(stmt, i).utf8_to_string();
                    // DateTime text is parsed invariantly, which reads back the format ToDbValue
                    // writes.
                    if (type == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture);
                    if (type == typeof(Guid)) return new Guid(text);
                    if (type.IsEnum) return Enum.Parse(type, text, true);
                    if (type == typeof(bool)) return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
                    return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                }
                // An integer column read as DateTime is taken as ticks.
                if (type == typeof(DateTime)) return new DateTime(raw.sqlite3_column_int64(stmt, i));
                if (type == typeof(bool)) return raw.sqlite3_column_int64(stmt, i) != 0;
                if (type.IsEnum) return Enum.ToObject(type, raw.sqlite3_column_int64(stmt, i));
                if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                    return Convert.ChangeType(raw.sqlite3_column_double(stmt, i), type, CultureInfo.InvariantCulture);
                if (colType == raw.SQLITE_FLOAT)
                    return Convert.ChangeType(raw.sqlite3_column_double(stmt, i), type, CultureInfo.InvariantCulture);
                return Convert.ChangeType(raw.sqlite3_column_int64(stmt, i), type, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
                return null;
            }
        }
    }
}
