using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.Models;
using SELMELIO.LocalDB;
using SELMELIO.Utilities;

namespace SELMELIO.Data
{
    /// <summary>
    /// Data access for app-center entries; every method opens its own context and disposes it
    /// before returning, so no entity outlives a call.
    /// </summary>
    public class AppCenterDataAccess
    {
        #region 私有静态字段

        /// <summary> 缓存实例 </summary>
        internal static AppCenterDataAccess Instance;

        #endregion

        #region 公开实例方法

        /// <summary>
        /// Deleting an id that is not stored is a no-op; SaveChanges then writes nothing.
        /// </summary>
        public void DelApplyCenterData(string applyId)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // SingleOrDefault throws if more than one row shares the id, so callers rely on id
                // being unique in applycenter.
                applycenter item = context.applycenter.SingleOrDefault(x =>x.id == applyId);

                if (item != null)
                {
                    context.applycenter.Remove(item);
                }

                // Called even when nothing was removed, so an absent id costs one empty save
                // rather than an error.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Acts as an upsert keyed on AppId: an existing row is overwritten field by field,
        /// otherwise a new row is added.
        /// </summary>
        public void InsertApplyCenterData(AppCenterModel model)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 校验是否已存在
                var item = context.applycenter.SingleOrDefault(curItem => curItem.id == model.AppId);

                // 已经数据库中存在则更新
                if (item != null)
                {
                    // The id is never changed on update; only these eight columns follow the
                    // model.
                    item.name = model.AppName;
                    item.xh = model.AppXH;
                    item.sealtype = model.AppSealType;
                    item.token = model.AppToken;
                    item.logo = model.AppLogo;
                    item.isshow = model.IsShow;
                    item.order = model.Order;
                    item.directaccess = model.DirectAccess;
                }
                else
                {
                    // 不存在则新增
                    applycenter apply = new applycenter();

                    apply.id = model.AppId;
                    apply.name = model.AppName;
                    apply.xh = model.AppXH;
                    apply.sealtype = model.AppSealType;
                    apply.logo = model.AppLogo;
                    apply.token = model.AppToken;
                    apply.isshow = model.IsShow;
                    apply.order = model.Order;
                    apply.directaccess = model.DirectAccess;
                    
                    context.applycenter.Add(apply);
                }

                context.SaveChanges();
            }
        }

        /// <summary>
        /// 获取应用中心数据
        /// </summary>
        /// <param name="applyId"></param>
        /// <returns></returns>
        public AppCenterModel GetApplyCenterData(string applyId)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                var item = context.applycenter.SingleOrDefault(x => x.id == applyId);

                if (item == null)
                {
                    return null;
                }

                // Only id, logo, name and seal type are filled; token, xh, show flag, order and
                // direct access stay at their defaults, so use GetApplyCenterAllData when those
                // are needed.
                AppCenterModel model = new AppCenterModel();
                model.AppId = item.id;
                model.AppLogo = item.logo;
                model.AppName = item.name;
                model.AppSealType = item.sealtype;

                return model;
            }
        }

        /// <summary>
        /// 获取应用中心所有数据
        /// </summary>
        /// <returns></returns>
        public List<AppCenterModel> GetApplyCenterAllData()
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // The projection runs inside the context and ToList materialises it before
                // disposal; returning the query itself would fail once the context is gone.
                return context.applycenter.Select(x => new AppCenterModel(){
                                                                               AppId = x.id,
                                                                               AppLogo = x.logo,
                                                                               AppName = x.name,
                                                                               AppSealType = x.sealtype,
                                                                               AppToken = x.token,
                                                                               AppXH = x.xh,
                                                                               IsShow =Convert.ToInt32(x.isshow),
                                                                               Order = Convert.ToInt32(x.order),
                                                                               DirectAccess = x.directaccess
                                                                           }).ToList();
            }
        }

        #endregion
    }
}
