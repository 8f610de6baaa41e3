/*
 * Reads and writes per-user operation records, each found by the pair of record id and user id.
 * One insert overload stamps the current date and starts the time counter at zero. The update
 * overloads either overwrite the operation count or add to the time counter, and do nothing when
 * the pair is not found. The deletes remove one pair or the whole table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.Models;
using SELMELIO.LocalDB;
using SELMELIO.Utilities;

namespace SELMELIO.Data
{
    /// <summary>
    /// Daily usage counters per user; datekey holds a yyyyMMdd date string.
    /// </summary>
    public class OperateRecordsDataAccess
    {
        #region 私有静态字段

        /// <summary> 缓存实例 </summary>
        internal static OperateRecordsDataAccess Instance;

        #endregion

        #region 公开公共方法

        /// <summary>
        /// 根据id获取软件操作记录
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public OperateRecordModel GetOperateRecordById(string id, string userid)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // SingleOrDefault throws if two rows share this id and user pair, so the pair must
                // stay unique. A missing pair returns null.
                var item = context.operaterecord.SingleOrDefault(x => x.id == id && x.userid == userid);

                if (item != null)
                {
                    // Only id, user and the operation count are mapped, so datekey and the time
                    // counter stay out of the model. Convert.ToInt32 turns the stored count into
                    // an int.
                    return new OperateRecordModel
                               {
                                   ID = item.id,
                                   UserID = item.userid,
                                   Num = Convert.ToInt32(item.opertecounts),
                               };
                }

                return null;
            }
        }

        /// <summary>
        /// 插入用户操作记录
        /// </summary>
        /// <param name="userModel">软件操作记录</param>
        public void InsertOperateRecord(OperateRecordModel userModel)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 新增操作记录
                operaterecord opRc = new operaterecord();
                // This overload leaves datekey and the time counter unset, so they keep the
                // entity's defaults. Nothing checks for an existing pair before adding.
                opRc.id = userModel.ID;
                opRc.userid = userModel.UserID;
                opRc.opertecounts = userModel.Num;

                context.operaterecord.Add(opRc);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// 插入用户操作记录
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userid"></param>
        /// <param name="type"></param>
        /// <param name="num"></param>
        public void InsertOperateRecord(string id, string userid, string type, int num)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // Unlike the model overload, this one stamps the date and starts the time counter
                // at 0.
                operaterecord opRc = new operaterecord();
                opRc.id = id;
                opRc.userid = userid;
                // Stores today's local date, e.g. 20240305 style text; the type argument is not
                // used.
                opRc.datekey = System.DateTime.Now.Date.ToString("yyyyMMdd");
                opRc.opertecounts = num;
                // The zero start lets the three-argument UpdateOperateRecord add durations onto
                // it, so a first call with 45 leaves 45.
                opRc.operetespantmcounts = 0;

                context.operaterecord.Add(opRc);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// 删除指定记录
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userId"></param>
        public void DelOperateRecord(string id, string userId)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 删除当前对象
                operaterecord[] deleteInfo = context.operaterecord.Where(curData => curData.id == id
                    && curData.userid == userId).ToArray();

                // ToArray has already loaded the matches, so the loop removes items from a fixed
                // array rather than from an open query. Zero matches give an empty save.
                for (int i = 0; i < deleteInfo.Count(); i++)
                {
                    context.operaterecord.Remove(deleteInfo[i]);
                }

                context.SaveChanges();
            }
        }

        /// <summary>
        /// 删除所有历史记录
        /// </summary>
        public void DelAllOperateRecords()
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // The raw SQL runs straight against the table named in the text and needs no
                // SaveChanges. It removes the rows of every user and id.
                context.Database.ExecuteSqlCommand("delete from operate_records");
            }
        }

        /// <summary>
        /// 更新历史数据
        /// </summary>
        /// <param name="userModel">使用情况模型</param>
        public void UpdateOperateRecord(OperateRecordModel userModel)
        {
            // A null model is ignored instead of failing in the lookup below.
            if (userModel == null)
            {
                return;
            }

            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 根据id更新数据
                var opRecord = context.operaterecord.SingleOrDefault(curUser => curUser.id == userModel.ID && curUser.userid == userModel.UserID);

                // 记录不存在则返回
                if (opRecord == null)
                {
                    // A missing pair ends the call without saving. No record is created, so a
                    // record must be inserted before it can be updated.
                    return;
                }

                // 更新记录数据
                opRecord.userid = userModel.UserID;
                // The stored count is replaced, not increased: passing 3 when 5 is stored leaves
                // 3.
                opRecord.opertecounts = userModel.Num;

                context.SaveChanges();
            }
        }

        /// <summary>
        /// 更新历史数据
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userid"></param>
        /// <param name="type"></param>
        /// <param name="num"></param>
        public void UpdateOperateRecord(string id, string userid, string type, int num)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 根据id更新数据
                var opRecord = context.operaterecord.SingleOrDefault(curUser => curUser.id == id && curUser.userid == userid);

                // 记录不存在则返回
                if (opRecord == null)
                {
                    return;
                }

                // This is the same overwrite as the model overload. The type argument is not read.
                opRecord.opertecounts = num;

                context.SaveChanges();
            }
        }

        /// <summary>
        /// 累加操作时长
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userid"></param>
        /// <param name="num"></param>
        public void UpdateOperateRecord(string id, string userid, int num)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 根据id更新数据
                var opRecord = context.operaterecord.SingleOrDefault(curUser => curUser.id == id && curUser.userid == userid);

                // 记录不存在则返回
                if (opRecord == null)
                {
                    return;
                }

                // Adds to the running time counter instead of replacing it. For example, a stored
                // 120 plus num 30 gives 150, and a negative num lowers the total.
                opRecord.operetespantmcounts += num;

                // The save is reached only when the pair exists; otherwise the early return above
                // skips it.
                context.SaveChanges();
            }
        }

        #endregion
    }
}
