/*
 * Keeps the local applycenter table in step with application-center models. Each public method
 * opens its own MySelmelioDbEntities context, works on rows matched by id, and disposes the
 * context before returning, so no tracked entity is kept between calls. InsertApplyCenterData acts
 * as an upsert and DelApplyCenterData removes a row if one is present. The two readers differ in
 * how much of a row they copy back. Because every call stands alone, callers need no set order of
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.Models;
using SELMELIO.LocalDB;
using SELMELIO.Utilities;

namespace SELMELIO.Data
{
    public class AppCenterDataAccess
    {
        #region 私有静态字段

        /// <summary> 缓存实例 </summary>
        internal static AppCenterDataAccess Instance;

        #endregion

        #region 公开实例方法

        /// <summary>
        /// Deletes the row whose id equals applyId. An unknown id leaves the table unchanged, and
        /// SingleOrDefault throws if more than one row shares the id.
        /// </summary>
        public void DelApplyCenterData(string applyId)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                applycenter item = context.applycenter.SingleOrDefault(x =>x.id == applyId);

                if (item != null)
                {
                    context.applycenter.Remove(item);
                }

                // SaveChanges runs even when nothing was removed; with no pending changes it
                // writes nothing.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Upsert keyed on model.ApplyId. An existing row has its eight descriptive columns
        /// overwritten, and a missing one is added with the id plus the same eight columns. Other
        /// columns, such as the logo, token, order and isshow read by ApplyToolDataAccess, are not
        /// touched on update and are left unset on insert.
        /// </summary>
        public void InsertApplyCenterData(AppCenterModel model)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 校验是否已存在
                var item = context.applycenter.SingleOrDefault(curItem => curItem.id == model.ApplyId);

                // 已经数据库中存在则更新
                if (item != null)
                {
                    // The id is not rewritten here because it is the match key.
                    item.name = model.ApplyName;
                    item.type = model.ApplyType;
                    item.bannerurl = model.BannerUrl;
                    item.downloadurl = model.DownloadUrl;
                    item.starturl = model.StartUrl;
                    item.md5 = model.Md5;
                    item.version = model.VersionNumber;
                    item.description = model.Description;
                }
                else
                {
                    // 不存在则新增
                    applycenter apply = new applycenter();

                    apply.id = model.ApplyId;
                    apply.name = model.ApplyName;
                    apply.type = model.ApplyType;
                    apply.bannerurl = model.BannerUrl;
                    apply.downloadurl = model.DownloadUrl;
                    apply.starturl = model.StartUrl;
                    apply.md5 = model.Md5;
                    apply.version = model.VersionNumber;
                    apply.description = model.Description;
                    
                    context.applycenter.Add(apply);
                }

                // A single SaveChanges commits either the update or the insert.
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
                // Returns null when no row has this id, so callers must check for null before
                // using the model.
                var item = context.applycenter.SingleOrDefault(x => x.id == applyId);

                if (item == null)
                {
                    return null;
                }

                // Only id, banner, name and type are filled; the urls, md5, version and
                // description stay at their defaults, so use GetApplyCenterAllData when those
                // are needed.
                AppCenterModel model = new AppCenterModel();
                model.ApplyId = item.id;
                model.BannerUrl = item.bannerurl;
                model.ApplyName = item.name;
                model.ApplyType = item.type;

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
                // The projection runs inside the query, so all nine columns come back for every
                // row, with no filter and no ordering. An empty table gives an empty list, not
                // null.
                return context.applycenter.Select(x => new AppCenterModel(){
                                                                               ApplyId = x.id,
                                                                               BannerUrl = x.bannerurl,
                                                                               ApplyName = x.name,
                                                                               ApplyType = x.type,
                                                                               DownloadUrl = x.downloadurl,
                                                                               StartUrl = x.starturl,
                                                                               Md5 = x.md5,
                                                                               VersionNumber = x.version,
                                                                               Description = x.description
                                                                           }).ToList();
            }
        }

        #endregion
    }
}
