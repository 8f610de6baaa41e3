/*
 * Reads and writes a user's answers to textbook topics in the textbook_answer table. Reads use
 * parameterized SQL filtered by user and by textbook, topic group or topic. Writes first look the
 * row up by user and topic through GetTopicAnswerByTopicid, then update the matched row or insert
 * a new one, so the user and topic pair acts as the key. Deletes remove by user together with
 * either one topic or a whole textbook.
 */
using System.Collections.Generic;
using System.Linq;
using SELMELIO.LocalDB;
using SELMELIO.Models;


namespace SELMELIO.Data
{
    public class TopicAnswerDataAccess
    {
        public List<TopicAnswerModel> GetTopicAnswerByGroupidTbid(string userid, string tbid, string groupid)
        {
            string strSQL = @" select * from textbook_answer where user_id=@userid and tb_id=@tbid and topic_grp_id = @groupid";
            List<DbParameter> param = new List<DbParameter>()
                {new DbParameter("tbid",tbid),
                 new DbParameter("groupid",groupid),
                new DbParameter("userid",userid)};
            List<TopicAnswerModel> datalist = this.GetModelsBySQL<TopicAnswerModel>(strSQL, param);
            return datalist;
        }

        public List<TopicAnswerModel> GetTopicAnswerByTbid(string userid, string tbid)
        {
            string strSQL = @" select * from textbook_answer where tb_id=@tbid  and user_id=@userid";
            List<DbParameter> param = new List<DbParameter>()
                {new DbParameter("tbid",tbid),new DbParameter("userid",userid)};
            List<TopicAnswerModel> datalist = this.GetModelsBySQL<TopicAnswerModel>(strSQL, param);
            return datalist;
        }

        /// <summary>
        /// Returns the first row for this user and topic, or null when none match. The SQL has no
        /// ORDER BY, so if several rows share the pair, which one comes first is not fixed.
        /// </summary>
        public TopicAnswerModel GetTopicAnswerByTopicid(string userid, string topicid)
        {
            string strSQL = @" select * from textbook_answer where topic_id=@id and user_id=@userid";
            List<DbParameter> param = new List<DbParameter>()
                {new DbParameter("id",topicid),new DbParameter("userid",userid)};
            List<TopicAnswerModel> datalist = this.GetModelsBySQL<TopicAnswerModel>(strSQL, param);
            if (datalist != null && datalist.Count > 0)
                return datalist[0];
            return null;
        }

        /// <summary>
        /// 更新字段
        /// </summary>
        public void UpdateTopicAnswer(TopicAnswerModel data)
        {
            // Matches on user and topic, the same key as the existence check.
            this.Update(data, x => { return x.TopicId == data.TopicId && x.UserId == data.UserId; });
        }

        /// <summary>
        /// 添加字段
        /// </summary>
        public void InsertTopicAnswer(TopicAnswerModel data)
        {
            // Insert and update share the user and topic key, so a second call with the same pair
            // changes the stored row instead of adding another.
            if (this.ChechIsExist(data.UserId, data.TopicId))
            {
                this.UpdateTopicAnswer(data);
                return;
            }
            this.Insert(data);
        }
        /// <summary>
        /// As an instance method, this is chosen over any same-named extension when called on this
        /// class. Each item is checked and written in turn, costing one lookup query per item. If
        /// the list holds the same user and topic twice, the first is inserted and the second then
        /// updates it. An empty list writes nothing.
        /// </summary>
        public void InsertAllData(List<TopicAnswerModel> lstData)
        {
            foreach (TopicAnswerModel data in lstData)
            {
                if (this.ChechIsExist(data.UserId, data.TopicId))
                {
                    this.UpdateTopicAnswer(data);
                    continue;
                }
                this.Insert(data);
            }
        }

        /// <summary>
        /// 添加字段
        /// </summary>
        public void SaveTopicAnswer(TopicAnswerModel data)
        {
            if (this.ChechIsExist(data.UserId, data.TopicId))
            {
                this.UpdateTopicAnswer(data);
                return;
            }
            this.Insert(data);
        }
        /// <summary>
        /// 删除字段
        /// </summary>
        public void DeleteTopicAnswer(string userid, string topicid)
        {
            this.Delete<TopicAnswerModel>(x => { return x.TopicId == topicid && x.UserId == userid; });
        }

        /// <summary>
        /// Removes every answer of the user in one textbook, whatever its topic or group.
        /// </summary>
        public void DeleteBookTopicAnswer(string userid, string bookId)
        {
            this.Delete<TopicAnswerModel>(x => { return x.Tbid == bookId && x.UserId == userid; });
        }

        private bool ChechIsExist(string userid, string topicid)
        {
            TopicAnswerModel data = this.GetTopicAnswerByTopicid(userid, topicid);
            return data != null;
        }
    }
}
