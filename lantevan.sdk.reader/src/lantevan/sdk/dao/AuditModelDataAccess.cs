/*
 * Reads and writes AuditModel rows in the local SQLite store through SQLiteHelper.SqliteConn.
 * Queries filter by TbId, page number, object id and type, and filter values are bound as ?
 * parameters. List results pass through DataTableToIList, which wraps them in an AuditModelList
 * without null entries. Single and batch inserts and updates return quietly on null or empty
 * input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.Models;
using SELMELIO.Logs;
using SELMELIO.LocalDB;

namespace lantevan.sdk.dao
{
    class AuditModelDataAccess
    {
        /// <summary>
        /// 根据教材ID查询资源个数
        /// </summary>
        /// <param name="strTbid"></param>
        /// <returns></returns>
        public int GetResourcesCountByTbid(string strTbid)
        {
            // Counts rows for strTbid whose State is anything other than 1; rows with State 1 are
            // left out.
            return SQLiteHelper.SqliteConn.Table<AuditModel>().Count(item=>item.TbId==strTbid&&item.State!=1);
        }

        public void DelAuditData(string objId, int objType)
        {
            try
            {
                // Removes every row matching both the object id and the type. Errors are logged
                // and not rethrown, so callers cannot tell a failure from a success.
                string strSql = "DELETE FROM " + AuditModel.TableName + " WHERE ObjectId = ? and ObjectType = ?";
                SQLiteHelper.SqliteConn.Execute(strSql, objId, objType);
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("删除(DelAuditData)出错：" + e.Message);
            }
        }

        /// <summary>
        /// 新建教材添加数据
        /// </summary>
        public void Insert(AuditModel audit)
        {
            // Null input is ignored. Errors from the insert itself are not caught here and reach
            // the caller.
            if (audit == null)
                return;
            SQLiteHelper.SqliteConn.Insert(audit);
        }

        /// <summary>
        /// 新建教材添加数据(批量）
        /// </summary>
        /// <param name="auditList"></param>
        public void InsertAuditModels(AuditModelList auditList)
        {
            if (auditList == null || auditList.Count == 0)
                return;
            SQLiteHelper.SqliteConn.InsertAll(auditList,true);
        }

        /// <summary>
        /// 编辑，添加教材新数据,删除教材新数据，
        /// </summary>
        /// <param name="res"></param>
        public void Update(AuditModel audit)
        {
            if (audit == null)
                return;
            SQLiteHelper.SqliteConn.Update(audit);
        }

        /// <summary>
        /// 编辑，添加教材新数据,删除教材新数据，（批量）
        /// </summary>
        /// <param name="auditList"></param>
        public void Updates(AuditModelList auditList)
        {
            if(auditList==null||auditList.Count==0)
                return;
            SQLiteHelper.SqliteConn.UpdateAll(auditList, true);
        }

        /// <summary>
        /// 通过教材ID，和页码，查询该页的所有带音频的资源
        /// </summary>
        /// <param name="strTbid"></param>
        /// <param name="nPageNum"></param>
        /// <returns></returns>
        public AuditModelList GetAuditResListByPageNum(string strTbid, int nPageNum)
        {
            // ObjectType 1 is excluded, and results are ordered by ObjectId.
            string strSql = "SELECT * FROM " + AuditModel.TableName + " WHERE TbId = ? and ObjectType<>1 AND page_num = ? ORDER BY ObjectId";
            List<AuditModel> retList = SQLiteHelper.SqliteConn.Query<AuditModel>(strSql, strTbid, nPageNum);
            return DataTableToIList(retList);
        }

        /// <summary>
        /// 通过教材ID，和页码，查询该页的所有带音频的资源
        /// </summary>
        /// <param name="strTbid"></param>
        /// <param name="nPageNum"></param>
        /// <returns></returns>
        public AuditModelList GetAuditResListByPageNum(string strTbid, int nPageNum, int nPageNumEnd)
        {
            // Matches exactly the two pages given, not the range between them: 3 and 5 return
            // pages 3 and 5 but not 4. The page numbers are bound as strings.
            string strSql = "SELECT * FROM " + AuditModel.TableName + " WHERE TbId = ? and ObjectType<>1 AND page_num in(?,?) ORDER BY ObjectId";
            List<AuditModel> retList = SQLiteHelper.SqliteConn.Query<AuditModel>(strSql, strTbid, nPageNum.ToString(), nPageNumEnd.ToString());
            return DataTableToIList(retList);
        }

        /// <summary>
        /// 通过教材资源ID和类型值，取对象
        /// </summary>
        /// <param name="strResID"></param>
        /// <param name="nResType"></param>
        /// <returns></returns>
        public AuditModel GetAuditModel(string objId, int objType)
        {
            string strSql = "SELECT * FROM " + AuditModel.TableName + " WHERE ObjectId = ? and ObjectType = ?";
            return SQLiteHelper.SqliteConn.FindWithQuery<AuditModel>(strSql, objId, objType);
        }

        /// <summary>
        /// 通过TBID取出数据
        /// </summary>
        /// <param name="strTbid"></param>
        /// <returns></returns>
        public AuditModelList GetAllByTbid(string strTbid)
        {
            // Returns every row for the id, regardless of ObjectType or State.
            string strSql = "SELECT * FROM " + AuditModel.TableName + " WHERE TbId = ?";
            List<AuditModel> retList = SQLiteHelper.SqliteConn.Query<AuditModel>(strSql, strTbid);
            return DataTableToIList(retList);
        }

        /// <summary>
        /// Returns null when the query gave null and an empty list for no rows. Otherwise it
        /// returns the rows in query order with null entries dropped.
        /// </summary>
        private AuditModelList DataTableToIList(List<AuditModel> retList)
        {
            AuditModelList reslist = new AuditModelList();
            if (retList == null)
            {
                return null;
            }
            foreach (AuditModel audit in retList)
            {
                if (audit != null)
                {
                    reslist.Add(audit);
                }
            }
            return reslist;
        }
    }
}
