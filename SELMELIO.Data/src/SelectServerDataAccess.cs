/*
 * Holds the selected-server record in the local selectserver table. GetSelectServer reads the
 * first row, or returns null if the table is empty. DelSelectServer clears the table with raw SQL.
 * InsertSelectServer adds a row without removing existing ones, so keeping a single record depends
 * on callers deleting before they insert.
 */
using System.Linq;
using SELMELIO.Models;
using SELMELIO.LocalDB;
using SELMELIO.Utilities;

namespace SELMELIO.Data
{
    public class SelectServerDataAccess
    {
        #region 私有静态字段

        /// <summary> 缓存实例 </summary>
        internal static SelectServerDataAccess Instance;

        #endregion

        #region 公开实例方法

        /// <summary>
        /// 获取服务器数据
        /// </summary>
        /// <returns>服务器数据模型</returns>
        public SelectServerModel GetSelectServer()
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // FirstOrDefault is used with no ordering, so if several rows exist, which one is
                // returned is not fixed.
                var item = context.selectserver.FirstOrDefault();

                if (item == null)
                {
                    return null;
                }

                SelectServerModel model = new SelectServerModel{ServerType = item.servertype, Comment = item.comment};
                return model;
            }
        }

        /// <summary>
        /// 删除服务器记录
        /// </summary>
        public void DelSelectServer()
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // Removes every row directly in the database, so no SaveChanges is needed.
                context.Database.ExecuteSqlCommand("delete from selectserver");
            }

            return;
        }

        /// <summary>
        /// 插入服务器记录
        /// </summary>
        /// <param name="data">服务器数据</param>
        public void InsertSelectServer(SelectServerModel data)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                selectserver model = new selectserver();

                // Only servertype and comment are stored; these are the same two fields
                // GetSelectServer reads back.
                model.servertype = data.ServerType;
                model.comment = data.Comment;

                context.selectserver.Add(model);
                context.SaveChanges();
            }
        }
        #endregion
    }
}
