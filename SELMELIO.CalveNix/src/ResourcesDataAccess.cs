using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SELMELIO.LocalDB;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Model;

namespace SELMELIO.CalveNix
{
    /// <summary>
    /// 教材资源数据访问: the resources table, the books' embedded resources keyed by their
    /// resource id (ResID).
    /// </summary>
    public class ResourcesDataAccess
    {
        private static SQLiteConnection Conn()
        {
            SQLiteHelper.SqliteConn.GetMapping<ResourcesModel>();
            return SQLiteHelper.SqliteConn;
        }

        private static TableQuery<ResourcesModel> Rows()
        {
            return SQLiteHelper.SqliteConn.Table<ResourcesModel>();
        }

        /// <summary>The resource with the resource id, or null.</summary>
        public ResourcesModel GetResInfoByResId(string resId)
        {
            return Rows().Where(r => r.ResID == resId).ToList().FirstOrDefault();
        }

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

        /// <summary>The resources placed in any of the chapters.</summary>
        public List<ResourcesModel> GetResByChapterIds(IEnumerable<string> chapterIds)
        {
            var ids = new HashSet<string>(chapterIds ?? Enumerable.Empty<string>());
            return Rows().ToList().Where(r => r.OriTreeCode != null && ids.Contains(r.OriTreeCode)).ToList();
        }

        /// <summary>Stores a resource, replacing the row with its resource id.</summary>
        public void SaveResInfoByResId(ResourcesModel model)
        {
            if (model == null)
            {
                return;
            }
            Conn().ExecuteCommand(conn =>
            {
                conn.Execute("DELETE FROM resources WHERE resid = ?", model.ResID);
                conn.Insert(model);
                return true;
            });
        }

        /// <summary>Where a resource's file is: its local copy (the full path when <paramref name="isFullPath"/>), else its server path.</summary>
        public Task<string> GetResourceDownLaodPathAsync(string resId, bool isFullPath)
        {
            return Task.Run(() =>
            {
                var res = GetResInfoByResId(resId);
                if (res == null)
                {
                    return string.Empty;
                }
                if (isFullPath && !string.IsNullOrEmpty(res.FullPath))
                {
                    return res.FullPath;
                }
                return !string.IsNullOrEmpty(res.FilePathLocal) ? res.FilePathLocal : res.FilePath;
            });
        }

        /// <summary>
        /// A resource's value of one property: "downloadpath" is where its file is (the local copy
        /// when it exists, else its server path); other names are its columns.
        /// </summary>
        public Task<string> GetModeResPropertyAsync(int mode, string property, string resId)
        {
            return Task.Run(() =>
            {
                var res = GetResInfoByResId(resId);
                if (res == null)
                {
                    return string.Empty;
                }
                if (string.Equals(property, "downloadpath", System.StringComparison.OrdinalIgnoreCase))
                {
                    return !string.IsNullOrEmpty(res.FullPath) && File.Exists(res.FullPath) ? res.FullPath : res.FilePath;
                }
                var column = typeof(ResourcesModel).GetProperties().FirstOrDefault(p =>
                    string.Equals(p.Name, property, System.StringComparison.OrdinalIgnoreCase)
                    || p.GetCustomAttributes(typeof(SELMELIO.Attributes.ColumnAttribute), false).Cast<SELMELIO.Attributes.ColumnAttribute>().Any(c => string.Equals(c.Name, property, System.StringComparison.OrdinalIgnoreCase)));
                return column?.GetValue(res)?.ToString() ?? string.Empty;
            });
        }

        /// <summary>
        /// Whether a book's flash resources play at once ("1"). No table of the client carries that
        /// setting, so it is "0" (they wait for the play button).
        /// </summary>
        public Task<string> GetBookShouldTCountNumberFromDBByBookIdAsync(string bookId)
        {
            return Task.FromResult("0");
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
