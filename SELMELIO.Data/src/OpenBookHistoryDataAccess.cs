/*
 * Keeps the reading position of opened documents per user: file name, page, sheet layout, a
 * resswitch value and a last-open time. SaveOpenBookHistory is the usual entry point. It looks up
 * the rows for the user and tbid and updates the last one found; if there is none, it delegates to
 * InsertOpenBookHistory, which writes through its own context. The two getters map the last
 * enumerated row back to a model, and DelOpenBookHistory removes every row for a pair.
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
    /// Recently opened documents per user and tbid; more than one row per pair is tolerated by
    /// readers.
    /// </summary>
    public class OpenBookHistoryDataAccess
    {
        #region 私有静态字段

        /// <summary> 缓存实例 </summary>
        private static OpenBookHistoryDataAccess instance;

        #endregion

        #region 公开公共方法

        /// <summary>
        /// 插入最近的历史文档数据
        /// </summary>
        /// <param name="bookHistory">最近的历史文档数据</param>
        public void InsertOpenBookHistory(OpenBookHistoryModel bookHistory)
        {
            // Adds a row with no lookup first. SaveOpenBookHistory calls this only when no row for
            // the pair exists, but a direct call can add a second row for the same tbid and user.
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 新增OpenBookHistory数据
                openbookhistory insertData = new openbookhistory();

                // Copies the seven model fields the table keeps. The model's keys are not checked
                // for null or empty values.
                insertData.tbid = bookHistory.TbID;
                insertData.userid = bookHistory.UsreID;
                insertData.filename = bookHistory.FileName;
                insertData.pagenum = bookHistory.PageNum;

                // 文档类型
                insertData.sheetlayout = bookHistory.SheetLayout;
                insertData.resswitch = bookHistory.ResSwitch;
                insertData.lasttime = bookHistory.LastTime;

                // guidConvert builds the stored entity from insertData; that entity, not
                // insertData, is added.
                guidConvert<openbookhistory> model = new guidConvert<openbookhistory>(insertData);

                context.openbookhistory.Add(model.GetNewmodel());
                // Commits the new row at once, separately from any context the caller has open.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// 获取打开文档的数据
        /// </summary>
        /// <param name="strTbid">Tbid</param>
        /// <returns></returns>
        public OpenBookHistoryModel GetOpenBookHistoryInfo(string strTbid, string strUserID)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // Stays null when the query finds nothing, and the check below turns that into a
                // null result rather than an empty model.
                openbookhistory openBookData = null;
                // 查询打开的文档数据
                var query = context.openbookhistory.Where(curData => curData.tbid == strTbid
                                                                        && curData.userid == strUserID);
                // Loops to the end, so when duplicates exist the last enumerated row wins.
                foreach (var item in query)
                {
                    openBookData = item;
                }

                // 如果数据不存在返回null
                if (openBookData == null)
                {
                    return null;
                }

                // LastTime is not copied, so the returned model keeps its default value for it.
                OpenBookHistoryModel openBookHistoryModel = new OpenBookHistoryModel
                                                                {
                                                                    FileName = openBookData.filename,
                                                                    PageNum = openBookData.pagenum,
                                                                    SheetLayout = openBookData.sheetlayout,
                                                                    TbID = openBookData.tbid,
                                                                    UsreID = openBookData.userid,
                                                                    ResSwitch = openBookData.resswitch,
                                                                };

                return openBookHistoryModel;
            }
        }


        /// <summary>
        /// 根据用户id获取打开文档的数据
        /// </summary>
        /// <param name="strUserID">userId</param>
        /// <returns></returns>
        public OpenBookHistoryModel GetSettingHistoryInfo(string strUserID)
        {
            // Filters by user only, so the result can belong to any of the user's documents.
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                openbookhistory openBookData = null;

                // 查询打开的文档数据
                var query = context.openbookhistory.Where(curData => curData.userid == strUserID);

                foreach (var item in query)
                {
                    // The query has no ordering, so the last enumerated row is not necessarily the
                    // one with the latest lasttime.
                    openBookData = item;
                }

                // 如果数据不存在返回null
                if (openBookData == null)
                {
                    return null;
                }

                // Same mapping as GetOpenBookHistoryInfo, including LastTime left at its default.
                OpenBookHistoryModel openBookHistoryModel = new OpenBookHistoryModel
                                                                {
                                                                    FileName = openBookData.filename,
                                                                    PageNum = openBookData.pagenum,
                                                                    SheetLayout = openBookData.sheetlayout,
                                                                    TbID = openBookData.tbid,
                                                                    UsreID = openBookData.userid,
                                                                    ResSwitch = openBookData.resswitch
                                                                };

                return openBookHistoryModel;
            }
        }

        /// <summary>
        /// 保存最近的历史文档数据
        /// </summary>
        /// <param name="bookHistory">最近的历史文档数据</param>
        public void SaveOpenBookHistory(OpenBookHistoryModel bookHistory)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // Both are set together in the loop, so the update branch runs exactly when at
                // least one row matched.
                bool hasRecord = false;
                openbookhistory openBookData = null;

                // 查询打开的文档数据
                var query = context.openbookhistory.Where(curData => curData.tbid == bookHistory.TbID
                                                                        && curData.userid == bookHistory.UsreID);

                foreach (var item in query)
                {
                    hasRecord = true;
                    openBookData = item;
                }

                // 如果数据存在则更新
                if (hasRecord && openBookData != null)
                {
                    // Edits the tracked row in place and leaves the tbid and user keys unchanged.
                    // With duplicate rows, only the last enumerated one is updated and the rest
                    // keep their old values.
                    openBookData.filename = bookHistory.FileName;
                    openBookData.pagenum = bookHistory.PageNum;
                    openBookData.sheetlayout = bookHistory.SheetLayout;
                    openBookData.resswitch = bookHistory.ResSwitch;
                    openBookData.lasttime = bookHistory.LastTime;
                }
                else
                {
                    // 数据不存在则新增
                    InsertOpenBookHistory(bookHistory);
                }

                // In the update branch this commits the five edited columns. In the insert branch,
                // InsertOpenBookHistory's own context has already saved the row, so this context
                // has nothing to write.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// 根据Tbid删除OpenBook数据
        /// </summary>
        /// <param name="strTbid">tbid</param>
        /// <param name="strUserID">userid</param>
        public void DelOpenBookHistory(string strTbid, string strUserID)
        {
            // Empty user id returns early, so rows with null or empty userid are never deleted
            // here.
            if (String.IsNullOrEmpty(strUserID))
            {
                return;
            }

            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 查询打开的文档数据
                var query = context.openbookhistory.Where(curData => curData.tbid == strTbid && curData.userid == strUserID);

                // 循环删除，防止某些不可预估的原因导致出现多记录
                foreach (var item in query)
                {
                    // Remove only marks each row for deletion. The database sees the deletes at
                    // the SaveChanges below, all in one call.
                    context.openbookhistory.Remove(item);
                }

                // With no matching row, this save is empty and raises no error.
                context.SaveChanges();
            }
        }

        #endregion
    }
}
