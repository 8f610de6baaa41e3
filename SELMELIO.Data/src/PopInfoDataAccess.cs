using System;
using System.Linq;
using SELMELIO.Models;
using SELMELIO.LocalDB;
using SELMELIO.Utilities;

namespace SELMELIO.Data
{
    /// <summary>
    /// Popup flags per user and popup type.
    /// </summary>
    public class PopInfoDataAccess
    {
        #region 私有字段

        /// <summary> 缓存实例 </summary>
        private static PopInfoDataAccess instance;

        #endregion

        #region 公开方法

        /// <summary>
        /// GetPopInfo
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public PopInfoModel GetPopInfo(string type, string userId)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 查询访问历史的数据
                var items = context.popinfo.Where(x => x.id == type && x.userid == userId);
                var item = items.FirstOrDefault();

                // 没有查到
                if (item == null)
                {
                    // Null tells the caller that this popup was not shown to the user yet.
                    return null;
                }

                return new PopInfoModel() {TypeFlg = item.id, UserId = item.userid, Comment = item.comment};
            }
        }

        /// <summary>
        /// InsertPopInfo
        /// </summary>
        /// <param name="data"></param>
        public void InsertPopInfo(PopInfoModel data)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                guidConvert<popinfo> basicInfo = new guidConvert<popinfo>(data);
                context.popinfo.Add(basicInfo.GetNewmodel());
                context.SaveChanges();
            }
        }

        #endregion
    }
}
