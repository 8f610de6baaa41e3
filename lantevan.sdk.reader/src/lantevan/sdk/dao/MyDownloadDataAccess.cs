/*
 * Data access for the mydownload table through SQLiteHelper.SqliteConn: batch and single inserts,
 * delete by id, lookups by user_id or tbid, and updates. Query results are copied into a
 * MyDownloadModelList with null entries dropped.
 */
using System;
using System.Collections.Generic;
using SELMELIO.Models;
using SELMELIO.LocalDB;
using lantevan.sdk.models;

namespace lantevan.sdk.dao
{
    class MyDownloadDataAccess
    {

        /// <summary>
        /// Spliced into the raw SQL of the delete and query methods, so it must match the table the
        /// model is stored in.
        /// </summary>
        private static readonly String TB_NAME = "mydownload";

        public void Insert(MyDownloadModelList resList)
        {
            if (resList == null || resList.Count == 0)
                return;

            // Mutates the caller's items before inserting: every ID is cleared to null, and null
            // or empty titles become an empty string.
            foreach (var item in resList)
            {
                item.ID = null;

                //考虑到老的版本有些教材标题为空
                if (String.IsNullOrEmpty(item.Title))
                {
                    item.Title = "";
                }

            }
            SQLiteHelper.SqliteConn.InsertAll(resList, true);
        }

        public void Insert(MyDownloadModel model)
        {
            if (model == null)
                return;
            SQLiteHelper.SqliteConn.Insert(model);
        }

        public void DelByID(int nID)
        {
            // Id 0 is treated as no record and skipped.
            if (nID == 0)
            {
                return;
            }

            string strSql = "DELETE FROM " + TB_NAME + " WHERE id = ?";
            SQLiteHelper.SqliteConn.Execute(strSql, nID);

        }

        public MyDownloadModelList GetListByUserId(string userId)
        {
            List<MyDownloadModel> ret = SQLiteHelper.SqliteConn.Query<MyDownloadModel>("SELECT * FROM " + TB_NAME + " WHERE user_id = ?", userId);
            return DataTableToIList(ret);
        }

        public MyDownloadModelList GetListInfoByTbid(String bookId)
        {
            List<MyDownloadModel> ret = SQLiteHelper.SqliteConn.Query<MyDownloadModel>("SELECT * FROM " + TB_NAME + " WHERE tbid = ?", bookId);
            return DataTableToIList(ret);
        }

        /// <summary>
        /// A null input gives null; otherwise the result is a new list of the non-null rows.
        /// </summary>
        private MyDownloadModelList DataTableToIList(List<MyDownloadModel> retList)
        {
            MyDownloadModelList reslist = new MyDownloadModelList();
            if (retList == null)
            {
                return null;
            }
            foreach (MyDownloadModel model in retList)
            {
                if (model != null)
                {
                    reslist.Add(model);
                }
            }

            return reslist;
        }

        /// <summary>
        /// 更新实体
        /// </summary>
        /// <returns></returns>
        public void Update(MyDownloadModelList resList)
        {
            if (resList == null || resList.Count == 0)
                return;
            SQLiteHelper.SqliteConn.UpdateAll(resList, true);
        }

        /// <summary>
        /// 更新实体
        /// </summary>
        /// <returns></returns>
        public void Update(MyDownloadModel model)
        {
            // A null or 0 ID leaves no row to target, so the model is skipped. The list overload
            // does no such check.
            if (model == null || model.ID==null || model.ID == 0)
                return;
            SQLiteHelper.SqliteConn.Update(model);
        }
    }
}
