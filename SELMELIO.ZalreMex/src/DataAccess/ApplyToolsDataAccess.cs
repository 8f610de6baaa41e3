/*
 * Loads one user's tool rows from the local SQLite database through the shared SQLiteHelper
 * connection and returns them as a list without null or repeated entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SELMELIO.ZalreMex.Model;
using SELMELIO.LocalDB;

namespace SELMELIO.ZalreMex.DataAccess
{
    public class ApplyToolsDataAccess
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<AppToolsModel> GetApplyTools(string userid)
        {
            // A blank user ID returns null rather than an empty list, so callers must check for
            // null.
            if (String.IsNullOrEmpty(userid))
                return null;

            var sql = @"select * from appTools where userid = ? order by createtime";
             
                // Only the given user's tools are returned, sorted by creation time.
                var parameters = new string[] { userid };
                var models = SQLiteHelper.SqliteConn.Query<AppToolsModel>(sql, parameters);

                if (null == models)
                    return null;

                var res = new List<AppToolsModel>();
                foreach (var item in models)
                {
                    // Contains compares with AppToolsModel's Equals, so what counts as a repeat
                    // depends on that type.
                    if (null != item && !res.Contains(item))
                    {
                        res.Add(item);
                    }
                }
                return res;
             
        }
    }
}
