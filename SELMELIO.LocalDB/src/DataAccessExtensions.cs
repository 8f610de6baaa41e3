using System;
using System.Collections.Generic;
using System.Linq;

namespace SELMELIO.LocalDB
{
    /// <summary>
    /// Table access for the data-access classes (this.GetModels&lt;T&gt;(...) and the like), on the
    /// default connection SQLiteHelper.SqliteConn. Rows are chosen by a predicate on the mapped
    /// objects and written back by their rowid.
    /// </summary>
    public static class DataAccessExtensions
    {
        /// <summary>
        /// The rows of T's table that match, sorted by the comparison.
        /// </summary>
        public static List<T> GetModels<T>(this object dataAccess, Comparison<T> comparison, Func<T, bool> predicate) where T : new()
        {
            var rows = SQLiteHelper.SqliteConn.Table<T>().Where(predicate).ToList();
            rows.Sort(comparison);
            return rows;
        }

        /// <summary>
        /// The first of the sorted matching rows, or null.
        /// </summary>
        public static T GetModel<T>(this object dataAccess, Comparison<T> comparison, Func<T, bool> predicate) where T : new()
        {
            return dataAccess.GetModels(comparison, predicate).FirstOrDefault();
        }

        /// <summary>
        /// The selected value of the first sorted matching row, or the type's default.
        /// </summary>
        public static TValue GetValue<TValue, T>(this object dataAccess, Func<T, TValue> selector, Comparison<T> comparison, Func<T, bool> predicate) where T : new()
        {
            var model = dataAccess.GetModel(comparison, predicate);
            return model == null ? default(TValue) : selector(model);
        }

        /// <summary>
        /// Runs a query with named parameters (@name) and reads its rows as T; T's table is made first,
        /// as for the other extensions, so the query may name it on first use.
        /// </summary>
        public static List<T> GetModelsBySQL<T>(this object dataAccess, string sql, List<DbParameter> parameters) where T : new()
        {
            var conn = SQLiteHelper.SqliteConn;
            conn.GetMapping(typeof(T));
            return conn.QueryRows<T>(sql, parameters, stmt => DbParameter.Bind(stmt, parameters));
        }

        public static int Insert<T>(this object dataAccess, T model)
        {
            return SQLiteHelper.SqliteConn.Insert(model);
        }

        /// <summary>
        /// Inserts all models in one transaction; a model whose primary key is stored replaces that row.
        /// </summary>
        public static int InsertAllData<T>(this object dataAccess, List<T> models)
        {
            var conn = SQLiteHelper.SqliteConn;
            int count = 0;
            conn.ExecuteCommand(c =>
            {
                foreach (var model in models) count += c.InsertOrReplace(model);
                return true;
            });
            return count;
        }

        /// <summary>
        /// Writes the model's columns (the primary key aside) to every row that matches; inserts the
        /// model when none does.
        /// </summary>
        public static int Update<T>(this object dataAccess, T model, Func<T, bool> predicate) where T : new()
        {
            var conn = SQLiteHelper.SqliteConn;
            int count = 0;
            conn.ExecuteCommand(c =>
            {
                var ids = MatchingRowIds(c, predicate, out TableMapping map);
                if (ids.Count == 0)
                {
                    count = c.Insert(model);
                    return true;
                }
                var cols = map.Columns.Where(col => !col.IsPK).ToList();
                string sql = "update " + TableMapping.Quote(map.TableName) + " set "
                           + string.Join(", ", cols.Select(col => TableMapping.Quote(col.Name) + " = ?")) + " where rowid = ?";
                foreach (var id in ids)
                    count += c.Execute(sql, cols.Select(col => col.GetValue(model)).Concat(new object[] { id }).ToArray());
                return true;
            });
            return count;
        }

        /// <summary>
        /// Deletes every row of T's table that matches.
        /// </summary>
        public static int Delete<T>(this object dataAccess, Func<T, bool> predicate) where T : new()
        {
            var conn = SQLiteHelper.SqliteConn;
            int count = 0;
            conn.ExecuteCommand(c =>
            {
                var ids = MatchingRowIds(c, predicate, out TableMapping map);
                foreach (var id in ids)
                    count += c.Execute("delete from " + TableMapping.Quote(map.TableName) + " where rowid = ?", id);
                return true;
            });
            return count;
        }

        private static List<long> MatchingRowIds<T>(SQLiteConnection conn, Func<T, bool> predicate, out TableMapping map) where T : new()
        {
            map = conn.GetMapping(typeof(T));
            var ids = new List<long>();
            var rows = conn.QueryRows<T>("select rowid, * from " + TableMapping.Quote(map.TableName), null, stmt => { }, ids);
            return ids.Where((id, i) => predicate(rows[i])).ToList();
        }
    }
}
