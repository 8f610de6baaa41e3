using SELMELIO.LocalDB;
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
            // One row per user and type flag.
            this.Update(mdoel, x => x.UserId == mdoel.UserId && x.TypeFlg == mdoel.TypeFlg);
        }

        /// <summary>
        /// 删除用户章信息
        /// </summary>
        /// <returns></returns>
        public void DelUserChapterInfo(string userId, string typeFlg)
        {
            this.Delete<UserChapterInfoModel>(x => x.UserId == userId && x.TypeFlg == typeFlg);
        }

        /// <summary>
        /// 查询用户章信息
        /// </summary>
        /// <returns></returns>
        public UserChapterInfoModel GetUserChapterInfo(string userId, string typeFlg)
        {
            return this.GetModel<UserChapterInfoModel>((x, o) => 0, x => x.UserId == userId && x.TypeFlg == typeFlg);
        }
    }
}
