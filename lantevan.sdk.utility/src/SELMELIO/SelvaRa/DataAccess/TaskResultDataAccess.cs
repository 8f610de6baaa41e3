using System.Collections.Generic;
using System.Linq;
using SELMELIO.LocalDB;
using SELMELIO.SelvaRa.Model;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Utilities;

namespace SELMELIO.SelvaRa.DataAccess
{
    /// <summary>
    /// The finished transfers the manager window lists (table taskresult of the program's
    /// database), kept per signed-in user.
    /// </summary>
    public class TaskResultDataAccess
    {
        private static readonly TaskResultDataAccess sInstance = new TaskResultDataAccess();

        public static TaskResultDataAccess GetInstance()
        {
            return sInstance;
        }

        /// <summary>
        /// The signed-in user's records, newest first, each with its file shown by its type's icon.
        /// </summary>
        public List<TaskResultModel> GetAllTaskResults()
        {
            string userId = CommonParamter.Instance.LoginUserId;
            var list = SQLiteHelper.SqliteConn.Table<TaskResultModel>().Where(t => t.UserID == userId).ToList()
                .OrderByDescending(t => t.FinishTime).ToList();
            foreach (var item in list)
            {
                item.ResourceList = new List<LocalResource> { new LocalResource { ResIconPath = ResourcesHelper.GetResIconByExtension(item.FileFormat) } };
            }
            return list;
        }

        public void InsertTaskResult(TaskResultModel result)
        {
            SQLiteHelper.SqliteConn.Insert(result);
        }

        public int Delete(string taskId)
        {
            return SQLiteHelper.SqliteConn.Delete(new TaskResultModel { ResultID = taskId });
        }
    }
}
