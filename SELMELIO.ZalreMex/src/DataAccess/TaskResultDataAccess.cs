/*
 * Keeps job results in the local SQLite taskresult table through the shared SQLiteHelper
 * connection. One method inserts a result and one lists a user's results. Two methods delete by
 * ResultID, either one ID or a list of IDs, and return the number of rows removed.
 */
using SELMELIO.ZalreMex.Model;
using SELMELIO.LocalDB;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SELMELIO.ZalreMex.DataAccess
{
    /// <summary>
    /// 作业结果缓存
    /// </summary>
    public class TaskResultDataAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InsertTaskResult(TaskResultModel resultmodel)
        {
            // A null result is ignored without error.
            if (null == resultmodel)
                return;

           var ret = SQLiteHelper.SqliteConn.Insert(resultmodel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<TaskResultModel> GetResultByUserID(string userid)
        {
            // A blank user ID returns null, while a user with no rows gets an empty list.
            if (string.IsNullOrEmpty(userid))
            {
                return null;
            }
            var lst = new List<TaskResultModel>();
            var sql = @"select * from taskresult where userid=?";

            SQLiteHelper.SqliteConn.GetMapping<TaskResultModel>(); // makes the table the SQL names on first use
            var result = SQLiteHelper.SqliteConn.Query<TaskResultModel>(sql, userid);
            if (null != result)
            {
                foreach (var item in result)
                {
                    lst.Add(item);
                }
            }
             
            return lst;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int DelSyncResult(int rstId)
        {
            var sql = @"delete from taskresult where ResultID=?";
            var result = SQLiteHelper.SqliteConn.Execute(sql, rstId);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int DelSyncListResult(List<string> lstRstId)
        {
            if (null==lstRstId || lstRstId.Count==0)
            {
                return 0;
            }
            var sql = @"delete from taskresult where ResultID=?";
            int v = 0;
            foreach (var item in lstRstId)
            {
                // Each ID runs its own delete and the counts are summed; if one row matches each
                // of x and y, the list x, x, y gives 1 + 0 + 1 = 2, since the repeat finds nothing
                // left.
                v += SQLiteHelper.SqliteConn.Execute(sql, item);
            }
            
            return v;
        }
    }
}
