using System;
using System.Collections.ObjectModel;
using System.Linq;
using SELMELIO.LocalDB;
using SELMELIO.Models;

namespace lantevan.sdk.utility.Common
{
    /// <summary>
    /// The user's own database file: the list of the user's books (id and name), in the order they
    /// were stored.
    /// </summary>
    public class CopyDataBaseTool
    {
        private readonly string mDatabasePath;

        public CopyDataBaseTool(string databasePath)
        {
            mDatabasePath = databasePath;
        }

        public ObservableCollection<TextBookIdNameModel> GetBookData()
        {
            // A connection is opened per call and closed before returning. The list is built
            // before the close.
            using (var conn = new SQLiteConnection(mDatabasePath))
            {
                return new ObservableCollection<TextBookIdNameModel>(conn.Table<TextBookIdNameModel>().ToList());
            }
        }

        public InnerResult ClearBookList()
        {
            // Every row of the model's mapped table is removed. The table name comes from the
            // mapping and is quoted as an identifier. Count is the number of rows deleted.
            return Run(conn => conn.Execute("delete from \"" + conn.GetMapping<TextBookIdNameModel>().TableName + "\""));
        }

        public InnerResult SetBookData(TextBookIdNameModel book)
        {
            return Run(conn => conn.Insert(book));
        }

        /// <summary>
        /// Any exception becomes Success false with its message. On success, Count is the action's
        /// return value.
        /// </summary>
        private InnerResult Run(Func<SQLiteConnection, int> action)
        {
            try
            {
                using (var conn = new SQLiteConnection(mDatabasePath))
                {
                    return new InnerResult { Success = true, Count = action(conn) };
                }
            }
            catch (Exception ex)
            {
                return new InnerResult { Success = false, Message = ex.Message };
            }
        }
    }
}
