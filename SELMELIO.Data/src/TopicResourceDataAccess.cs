/*
 * Reads topic resource rows of the p_textbook_element table and replaces them per textbook. The
 * query methods each build parameterised SQL filtered by textbook and optionally by group, page or
 * element id, and pass it to GetModelsBySQL. InserAllData first deletes a textbook's rows with raw
 * SQL and then bulk inserts the new list, while DelTopicRes removes the same rows through the
 * Delete helper without inserting.
 */
using System.Collections.Generic;
using System.Linq;
using SELMELIO.LocalDB;
using SELMELIO.Models;
using SELMELIO.Utilities;

namespace SELMELIO.Data
{
    public class TopicResourceDataAccess
    {
        public List<TopicResourceModel> GetTopicResByGroupidTbid(string tbid, string groupid)
        {
            string strSQL = @" select * from p_textbook_element where tb_id=@tbid and grp_id=@groupid ";
            List<DbParameter> param = new List<DbParameter>()
                {new DbParameter("tbid",tbid),new DbParameter("groupid",groupid)};
            List<TopicResourceModel> datalist = this.GetModelsBySQL<TopicResourceModel>(strSQL, param);
            return datalist;
        }

        public List<TopicResourceModel> GetTopicResByTbid(string tbid)
        {
            string strSQL = @" select * from p_textbook_element where tb_id=@tbid ";
            List<DbParameter> param = new List<DbParameter>()
                {new DbParameter("tbid",tbid)};
            List<TopicResourceModel> datalist = this.GetModelsBySQL<TopicResourceModel>(strSQL, param);
            return datalist;
        }

        /// <summary>
        /// The int overload narrows the textbook's rows to one page, and the page number is bound
        /// as a parameter rather than placed in the SQL text.
        /// </summary>
        public List<TopicResourceModel> GetTopicResByTbid(string tbid,int pageNum)
        {
            string strSQL = @" select * from p_textbook_element where tb_id=@tbid and page=@PageNum ";
            List<DbParameter> param = new List<DbParameter>()
                {new DbParameter("tbid",tbid),new DbParameter("PageNum",pageNum)};
            List<TopicResourceModel> datalist = this.GetModelsBySQL<TopicResourceModel>(strSQL, param);
            return datalist;
        }

        public TopicResourceModel GetTopicResByid(string id)
        {
            string strSQL = @" select * from p_textbook_element where id=@id ";
            List<DbParameter> param = new List<DbParameter>()
                {new DbParameter("id",id)};
            List<TopicResourceModel> datalist = this.GetModelsBySQL<TopicResourceModel>(strSQL, param);
            // Only the first matching row is returned; the result is null when GetModelsBySQL
            // gives null or an empty list.
            if (datalist != null && datalist.Count > 0)
                return datalist[0];
            return null;
        }

        public void DelTopicRes(string tbid)
        {
            this.Delete<TopicResourceModel>(x => x.TextbookId == tbid);
        }

        /// <summary>
        /// Replaces all topic resources of one textbook: rows for the first item's TextbookId are
        /// deleted, then the list is inserted. All items are expected to share that id, and an
        /// empty list throws on the index.
        /// </summary>
        public void InserAllData(List<TopicResourceModel> lstData)
        {
            SQLiteHelper.SqliteConn.GetMapping<TopicResourceModel>(); // makes the table the SQL names on first use
            DBHelper dbhelper = new DBHelper();
            SQLiteModel sqlmodel = dbhelper.GetSQLModel();
            // The delete must run before the insert; in the other order the freshly inserted rows
            // for this textbook would be wiped.
            sqlmodel.SQLString = "Delete from p_textbook_element where tb_id=@TBId";
            sqlmodel.Parameters = new List<DbParameter>() { new DbParameter("TBId", lstData[0].TextbookId) };
            dbhelper.ExecuteNonQuery(sqlmodel,null);
            // InsertAllData is a different name from this method, so this is not a recursive call.
            this.InsertAllData(lstData);
        }
    }
}
