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
            string strSQL = @" select * from TopicResourceModel where TBId=@tbid and GroupId=@groupid ";
            List<DbParameter> param = new List<DbParameter>()
                {new DbParameter("tbid",tbid),new DbParameter("groupid",groupid)};
            List<TopicResourceModel> datalist = this.GetModelsBySQL<TopicResourceModel>(strSQL, param);
            return datalist;
        }

        public List<TopicResourceModel> GetTopicResByTbid(string tbid)
        {
            string strSQL = @" select * from TopicResourceModel where TBId=@tbid ";
            List<DbParameter> param = new List<DbParameter>()
                {new DbParameter("tbid",tbid)};
            List<TopicResourceModel> datalist = this.GetModelsBySQL<TopicResourceModel>(strSQL, param);
            return datalist;
        }

        public List<TopicResourceModel> GetTopicResByTbid(string tbid,int pageNum)
        {
            string strSQL = @" select * from TopicResourceModel where TBId=@tbid and PageNum=@PageNum ";
            List<DbParameter> param = new List<DbParameter>()
                {new DbParameter("TBId",tbid),new DbParameter("PageNum",pageNum)};
            List<TopicResourceModel> datalist = this.GetModelsBySQL<TopicResourceModel>(strSQL, param);
            return datalist;
        }

        public TopicResourceModel GetTopicResByid(string id)
        {
            string strSQL = @" select * from TopicResourceModel where TopicID=@id ";
            List<DbParameter> param = new List<DbParameter>()
                {new DbParameter("id",id)};
            List<TopicResourceModel> datalist = this.GetModelsBySQL<TopicResourceModel>(strSQL, param);
            if (datalist != null && datalist.Count > 0)
                return datalist[0];
            return null;
        }

        public void DelTopicRes(string tbid)
        {
            this.Delete(x => x.TBId == tbid);
        }

        /// <summary>
        /// Replaces all topic resources of one textbook: rows for the first item's TBId are
        /// deleted, then the list is inserted. All items are expected to share that TBId, and an
        /// empty list throws on the index.
        /// </summary>
        public void InserAllData(List<TopicResourceModel> lstData)
        {
            DBHelper dbhelper = new DBHelper();
            SQLiteModel sqlmodel = dbhelper.GetSQLModel();
            sqlmodel.SQLString = "Delete from TopicResourceModel where TBId=@TBId";
            sqlmodel.Parameters = new List<DbParameter>() { new DbParameter("TBId", lstData[0].TBId) };
            dbhelper.ExecuteNonQuery(sqlmodel,null);
            this.InsertAllData(lstData);
        }
    }
}
