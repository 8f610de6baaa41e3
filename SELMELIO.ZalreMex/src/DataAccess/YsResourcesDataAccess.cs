/*
 * Reads the resource elements placed on one page of a textbook from the local SQLite database,
 * together with any matching definition path.
 */
using SELMELIO.LocalDB;
using SELMELIO.ZalreMex.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SELMELIO.ZalreMex.DataAccess
{
    /// <summary>
    ///艺术教材
    /// </summary>
    public class YsResourcesDataAccess
    {
        /// <summary>
        /// 获取教材资源元素列表
        /// </summary>
        /// <param name="pagenumber">页码</param>
        /// <returns></returns>
        public List<YResourcesModel> GetYResourcesByPageNumber(int pagenumber, string tbid)
        {
            // The LEFT JOIN keeps resources that have no definition row, leaving DefinitionPath
            // null, and only rows with DataVersion 0 are read. Within each module type, image rows
            // with an empty ImagePath sort after the others because the comparison evaluates to 0
            // or 1; ties then go by creation time.
            var sql = @"SELECT t.TBId,t.ModuleType,t.PageNumber,t.Content,t.ContentPath,t.Type,t.Left,t.Top,t.Width,t.Height,t.ImagePath,t.ImageDesc,t.CreateTime,d.DefinitionPath from TeachingBookResource t 
LEFT JOIN DefinitionResource d ON t.TBId = d.TBId AND t.DefinitionId = d.DefinitionId WHERE  t.PageNumber = ? and t.DataVersion=0 and t.TBId =? ORDER BY t.ModuleType,t.Type='图片' and ImagePath='' ,t.CreateTime;";
            // The arguments fill the two ? placeholders in order: page number first, then textbook
            // id.
            return SQLiteHelper.SqliteConn.Query<YResourcesModel>(sql, pagenumber, tbid);
        }
    }
}
