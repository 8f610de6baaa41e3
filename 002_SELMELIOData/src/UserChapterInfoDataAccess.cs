using SELMELIO.Models;

namespace SELMELIO.Data
{
    /// <summary>
    /// 用户章信息的本地访问类
    /// </summary>
    public class UserChapterInfoDataAccess
    {
        /// <summary>
        /// Stays null unless assigned elsewhere in the assembly.
        /// </summary>
        internal static UserChapterInfoDataAccess Instance = null;

        /// <summary>
        /// 保存用户章信息
        /// </summary>
        /// <returns></returns>
        public void SaveUserChapterInfo(UserChapterInfoModel mdoel)
        {
        }

        /// <summary>
        /// 删除用户章信息
        /// </summary>
        /// <returns></returns>
        public void DelUserChapterInfo(string userId, string typeFlg)
        {
        }

        /// <summary>
        /// 查询用户章信息
        /// </summary>
        /// <returns></returns>
        public UserChapterInfoModel GetUserChapterInfo(string userId, string typeFlg)
        {
            // Always null, even right after a save with the same user id and type flag, since
            // saves store nothing.
            return null;
        }
    }
}
