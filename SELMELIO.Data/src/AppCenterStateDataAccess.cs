/*
 * Stores per-user state for application-center entries, keyed by the pair of application id and
 * user id. Insert upserts that pair, delete removes it if present, and the reader returns the rows
 * of every user for one application. Each method uses its own short-lived context, so calls share
 * no state.
 */
using System.Collections.Generic;
using System.Linq;
using SELMELIO.Models;
using SELMELIO.LocalDB;
using SELMELIO.Utilities;

namespace SELMELIO.Data
{
    public class AppCenterStateDataAccess
    {
        #region 私有字段

        /// <summary> 缓存实例 </summary>
        private static AppCenterStateDataAccess m_instance;

        #endregion

        #region 公开公共方法

        /// <summary>
        /// 删除历史服务状态数据
        /// </summary>
        /// <param name="applyId">应用id</param>
        /// <param name="userid">用户id</param>
        public void DelApplyCenterStateData(string applyId, string userid)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // Both id and userid must match. SingleOrDefault throws if the same pair is stored
                // twice, and a missing pair is a no-op.
                applystate item =
                    context.applystate.SingleOrDefault(curItem => curItem.id == applyId && curItem.userid == userid);

                if (item != null)
                {
                    context.applystate.Remove(item);
                }

                // SaveChanges runs even when nothing was removed; with no pending changes it
                // writes nothing.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// 插入服务状态数据
        /// </summary>
        /// <param name="model">服务状态模型</param>
        public void InsertApplyCenterStateData(AppCenterStateModel model)
        {
            // Upsert on (ApplyId, UserId): an existing pair only has state and download time replaced.
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 校验是否已存在
                var item =
                    context.applystate.SingleOrDefault(
                        curItem => curItem.id == model.ApplyId && curItem.userid == model.UserId);

                // 已经数据库中存在则更新
                if (item != null)
                {
                    // ApplyId and UserId are not rewritten because together they form the match
                    // key.
                    item.state = model.State;
                    item.downloadtime = model.DownloadTime;
                }
                else
                {
                    // 不存在则新增
                    applystate apply = new applystate();

                    apply.id = model.ApplyId;
                    apply.userid = model.UserId;
                    apply.state = model.State;
                    apply.downloadtime = model.DownloadTime;

                    // A new row is added with all four fields taken from the model.
                    context.applystate.Add(apply);
                }

                context.SaveChanges();
            }
        }

        /// <summary>
        /// 获取历史服务状态
        /// </summary>
        /// <param name="applyId">应用id</param>
        public List<AppCenterStateModel> GetApplyToolSate(string applyId)
        {
            // Filters only on id, so rows for every user of the application are returned. An
            // application with no rows gives an empty list.
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 查询访问历史的数据
                var item = context.applystate.Where(curAcc => curAcc.id == applyId);

                // 没有查到
                if (item == null)
                {
                    return new List<AppCenterStateModel>();
                }

                // find
                return
                    item.Select(
                        x =>
                        new AppCenterStateModel
                            {ApplyId = x.id, State = x.state, DownloadTime = x.downloadtime, UserId = x.userid}).ToList();
            }
        }

        #endregion
    }
}
