/*
 * Reads the tool lists shown for the application center. GetApplyTools reads the joined view
 * v_applycenter_state for one user and keeps rows whose switchflag is 0. GetAllTools reads
 * applycenter directly and keeps rows whose isshow is 1, so it carries no per-user state. Both map
 * rows into AppToolModel the same way, converting order and isshow to int.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.Models;
using SELMELIO.LocalDB;
using SELMELIO.Utilities;

namespace SELMELIO.Data
{
    public class ApplyToolDataAccess
    {
        #region 私有静态字段

        /// <summary> 缓存实例 </summary>
        private static ApplyToolDataAccess instance;

        #endregion

        #region 公开公共方法

        /// <summary>
        /// 获取应用信息
        /// </summary>
        /// <param name="userid">用户Id</param>
        /// <returns></returns>
        public List<AppToolModel> GetApplyTools(string userid)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // Only rows for this user whose switchflag is 0 are kept; rows with any other
                // switchflag are dropped.
                var items = context.v_applycenter_state.Where(x => x.userid == userid && x.switchflag == 0);

                // UserId is taken from the argument rather than the row, since the filter makes
                // them equal.
                return items.Select(item => new AppToolModel{
                                                                AppId = item.id,
                                                                AppName = item.name,
                                                                AppXH = item.xh,
                                                                AppLogo = item.logo,
                                                                AppToken = item.token,
                                                                AppState = item.state,
                                                                AppSealType = item.sealtype,
                                                                UserId = userid,
                                                                Order = Convert.ToInt32(item.order),
                                                                ShowFlag = Convert.ToInt32( item.isshow),
                                                                DirectAccess = item.directaccess}).ToList();
            }
        }

        public List<AppToolModel> GetAllTools()
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // Because of the isshow == 1 filter, every returned tool has ShowFlag 1. AppState
                // and UserId are not set here because applycenter carries no per-user data.
                var items = context.applycenter.Where(x => x.isshow == 1);

                return items.Select(item => new AppToolModel
                {
                    AppId = item.id,
                    AppName = item.name,
                    AppXH = item.xh,
                    AppLogo = item.logo,
                    AppToken = item.token,
                    AppSealType = item.sealtype,
                    Order = Convert.ToInt32(item.order),
                    ShowFlag = Convert.ToInt32(item.isshow),
                    DirectAccess = item.directaccess
                }).ToList();
            }
        }

        #endregion
    }
}
