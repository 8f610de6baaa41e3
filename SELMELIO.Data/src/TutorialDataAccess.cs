using SELMELIO.LocalDB;
using SELMELIO.Models;

namespace SELMELIO.Data
{
    /// <summary>
    /// 教学交互的数据访问处理类.
    /// </summary>
    public class TutorialDataAccess
    {
        /// <summary>
        /// Never assigned within this class, so it stays null.
        /// </summary>
        static private TutorialDataAccess _dataAccess = null;

        /// <summary>
        /// 根据用户名获取用户交互信息.
        /// </summary>
        public TutorialModel GetTutorialData(string userid)
        {
            // Null when the user has no tutorial record yet.
            return this.GetModel<TutorialModel>((x, o) => 0, x => x.UserId == userid);
        }

        /// <summary>
        /// 保存用户交互数据.
        /// </summary>
        public void InsertOrReplace(TutorialModel data)
        {
            SQLiteHelper.SqliteConn.InsertOrReplace(data);
        }
    }
}
