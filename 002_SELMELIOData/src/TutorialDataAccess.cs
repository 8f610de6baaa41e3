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
            // Always null, so callers must treat a missing tutorial record as the normal case.
            return null;
        }

        /// <summary>
        /// 保存用户交互数据.
        /// </summary>
        public void InsertOrReplace(TutorialModel data)
        {
        }
    }
}
