using System.Collections.Generic;
using System.Linq;
using SELMELIO.LocalDB;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Model;

namespace SELMELIO.CalveNix
{
    /// <summary>
    /// 教材资源数据访问: the resources table.
    /// </summary>
    public class ResourcesDataAccess
    {
        /// <summary>
        /// 教材的资源（按页码）；version是调用方读取的资源数据版本，本地只存一个版本
        /// </summary>
        public YResourcesModelList GetResourcesInfoByTbid(string tbId, string version = null)
        {
            var conn = SQLiteHelper.SqliteConn;
            conn.GetMapping<ResourcesModel>();
            List<YResourcesModel> rows = conn.Query<YResourcesModel>("select * from resources where tb_id = ? order by page_num, id", tbId);
            var list = new YResourcesModelList();
            foreach (var row in rows)
            {
                list.Add(row);
            }
            return list;
        }

        /// <summary>
        /// 写入资源；isReplace为false时跳过已有的资源（按resid）
        /// </summary>
        public int InsertResources(IEnumerable<YResourcesModel> resources, bool isReplace)
        {
            if (resources == null)
            {
                return 0;
            }
            var conn = SQLiteHelper.SqliteConn;
            conn.GetMapping<ResourcesModel>();
            int count = 0;
            conn.ExecuteCommand(c =>
            {
                foreach (var res in resources)
                {
                    if (!isReplace && !string.IsNullOrEmpty(res.ResID)
                        && c.ExecuteScalar<long>("select count(*) from resources where resid = ? and tb_id = ?", res.ResID, res.TbId) > 0)
                    {
                        continue;
                    }
                    count += c.InsertOrReplace(ToRow(res));
                }
                return true;
            });
            return count;
        }

        public int DelResourcesByTbid(string tbId)
        {
            SQLiteHelper.SqliteConn.GetMapping<ResourcesModel>();
            return SQLiteHelper.SqliteConn.Execute("delete from resources where tb_id = ?", tbId);
        }

        public int ResetTextBookID(string oldId, string newId)
        {
            SQLiteHelper.SqliteConn.GetMapping<ResourcesModel>();
            return SQLiteHelper.SqliteConn.Execute("update resources set tb_id = ? where tb_id = ?", newId, oldId);
        }

        /// <summary>
        /// 以resources表的模型写入（表由ResourcesModel定义）
        /// </summary>
        private static ResourcesModel ToRow(YResourcesModel res)
        {
            var row = new ResourcesModel();
            foreach (var property in typeof(ResourcesModel).GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                property.SetValue(row, property.GetValue(res, null), null);
            }
            return row;
        }
    }
}
