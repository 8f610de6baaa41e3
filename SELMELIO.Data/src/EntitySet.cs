using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.LocalDB;

namespace SELMELIO.Data
{
    /// <summary>
    /// The rows of one table in a MySelmelioDbEntities context, filtered with LINQ: read once on
    /// first use, then added, removed or changed in memory until SaveChanges writes them.
    /// </summary>
    public class EntitySet<T> : IEnumerable<T> where T : LocalEntity, new()
    {
        private readonly SQLiteConnection mConnection;
        private readonly TableMapping mMapping;
        private readonly string mTable;
        private readonly List<T> mAdded = new List<T>();
        private readonly List<T> mRemoved = new List<T>();
        private readonly Dictionary<T, object[]> mOriginals = new Dictionary<T, object[]>();
        private List<T> mRows;

        internal EntitySet(SQLiteConnection connection)
        {
            mConnection = connection;
            mMapping = connection.GetMapping(typeof(T));
            mTable = "\"" + mMapping.TableName + "\"";
        }

        public T Add(T entity)
        {
            mAdded.Add(entity);
            return entity;
        }

        public T Remove(T entity)
        {
            if (!mAdded.Remove(entity) && !mRemoved.Contains(entity))
            {
                mRemoved.Add(entity);
            }

            return entity;
        }

        public IEnumerator<T> GetEnumerator()
        {
            if (mRows == null)
            {
                mRows = mConnection.Query<T>("select rowid as RowId, * from " + mTable);
                foreach (T row in mRows)
                {
                    mOriginals[row] = Values(row);
                }
            }

            // A copy, so that rows may be removed while the caller enumerates.
            return mRows.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Deletes the removed rows, updates the read rows whose columns changed and inserts the
        /// added ones; returns the number of rows written.
        /// </summary>
        internal int Save()
        {
            int count = 0;
            foreach (T row in mRemoved)
            {
                count += mConnection.Execute("delete from " + mTable + " where rowid = ?", row.RowId);
                mRows?.Remove(row);
                mOriginals.Remove(row);
            }
            mRemoved.Clear();

            string update = "update " + mTable + " set "
                            + string.Join(", ", mMapping.Columns.Select(c => "\"" + c.Name + "\" = ?")) + " where rowid = ?";
            foreach (var pair in mOriginals.ToList())
            {
                object[] values = Values(pair.Key);
                if (!values.SequenceEqual(pair.Value))
                {
                    count += mConnection.Execute(update, values.Concat(new object[] { pair.Key.RowId }).ToArray());
                    mOriginals[pair.Key] = values;
                }
            }

            foreach (T row in mAdded)
            {
                count += mConnection.Insert(row);
                row.RowId = mConnection.ExecuteScalar<long>("select last_insert_rowid()");
                if (mRows != null)
                {
                    mRows.Add(row);
                    mOriginals[row] = Values(row);
                }
            }
            mAdded.Clear();

            return count;
        }

        private object[] Values(T row)
        {
            return mMapping.Columns.Select(c => c.GetValue(row)).ToArray();
        }
    }
}
