/*
 * Tracks per-chapter download records in the chapters_download table, each carrying a transfer
 * state. Records are keyed by user, textbook and chapter: InsertTransChapterInfo deletes any row
 * with that triple before inserting, and UpdateTransState and InsertTransChapters both write
 * through it. Reads return chapters for one user and textbook, for a textbook across all users, or
 * only those whose state is at least 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.LocalDB;
using SELMELIO.Models;
using SELMELIO.Utilities;


namespace SELMELIO.Data
{
    public class TransferChaptersDataAccess
    {
        /// <summary>
        /// Chapters of one user and textbook in ChapterId order.
        /// </summary>
        public TransferChapterModelList GetTransedChapters(string userId, string tbId)
        {
            // ChapterId is ordered by a culture string compare, not numerically, so "10" sorts
            // before "2".
            TransferChapterModelList lstTransChapter = new TransferChapterModelList();
            this.GetModels<TransferChapterModel>(
                (x, o) => { return String.Compare(x.ChapterId, o.ChapterId); },
                x =>
                {
                    return x.UserID == userId &&
                            x.TextBookId == tbId;
                }).ForEach(lstTransChapter.Add);
            return lstTransChapter;
        }

        /// <summary>
        /// Works like the overload above but has no user filter, so the chapters of every user for
        /// this textbook are returned.
        /// </summary>
        public TransferChapterModelList GetTransedChapters(string tbId)
        {
            TransferChapterModelList lstTransChapter = new TransferChapterModelList();
            this.GetModels<TransferChapterModel>(
                (x, o) => { return String.Compare(x.ChapterId, o.ChapterId); },
                x =>
                {
                    return x.TextBookId == tbId;
                }).ForEach(lstTransChapter.Add);

            return lstTransChapter;
        }

        public List<TransferChapterModel> GetTransedChapters(List<string> lstTbid)
        {
            List<string> lstParamName = new List<string>();
            List<DbParameter> lstparam = new List<DbParameter>();
            for (int i = 0; i < lstTbid.Count; i++)
            {
                lstParamName.Add("@tbid" + i);
                lstparam.Add(new DbParameter("tbid" + i, lstTbid[i]));
            }
            string sql = "select * from chapters_download where textbook_id in(" + String.Join(",", lstParamName.ToArray()) + ") and trans_state>=2";
            return this.GetModelsBySQL<TransferChapterModel>(sql, lstparam);
        }

        public int GetTransState(string userId, string tbId, string chapterId)
        {
            // The comparer returns 0 for all pairs, so no row is preferred when several match the
            // triple.
            int nTransState = this.GetValue<int, TransferChapterModel>(
                x => { return x.TransState; },
                (x, o) => { return 0; },
                x => { return x.UserID == userId && x.TextBookId == tbId && x.ChapterId == chapterId; });
            return nTransState;
        }

        public void UpdateTransState(string userId, string tbId, string chapterID, int nTransState)
        {
            TransferChapterModel transChapter = this.GetModel<TransferChapterModel>(
                                                (x1, o) => { return String.Compare(x1.ChapterId, o.ChapterId); },
                                                x => { return x.UserID == userId && x.TextBookId == tbId && x.ChapterId == chapterID; });
            // A missing record stays missing: the new state is written only when a row already
            // exists.
            if (transChapter != null)
            {
                transChapter.TransState = nTransState;
                this.InsertTransChapterInfo(transChapter);
            }
        }

        public void InsertTransChapterInfo(TransferChapterModel transChapterMdl)
        {
            SQLiteHelper.SqliteConn.GetMapping<TransferChapterModel>(); // makes the table the SQL names on first use
            DBHelper dbhelper=new DBHelper();
            SQLiteModel sqlmodel = dbhelper.GetSQLModel();
            // Deleting before inserting keeps at most one row per textbook, chapter and user
            // through this path.
            sqlmodel.SQLString = "DELETE FROM chapters_download WHERE textbook_id =@Textbook_ID AND chapter_id = @ChapterID AND user_id = @UserID";
            sqlmodel.Parameters = new List<DbParameter>() { new DbParameter("Textbook_ID", transChapterMdl.TextBookId),
                                                            new DbParameter("ChapterID", transChapterMdl.ChapterId),
                                                            new DbParameter("UserID", transChapterMdl.UserID) };
            dbhelper.ExecuteNonQuery(sqlmodel,null);
            this.Insert(transChapterMdl);
        }

        public void InsertTransChapters(TransferChapterModelList lstTransChapter)
        {
            // Each item is written separately; if two items share a triple, the later one replaces
            // the earlier.
            foreach (TransferChapterModel transChapter in lstTransChapter)
            {
                this.InsertTransChapterInfo(transChapter);
            }
        }

        public void DeleteTransChaptersByBookID(string userId, string tbId)
        {
            this.Delete<TransferChapterModel>(x => { return x.UserID == userId && x.TextBookId == tbId; });
        }

        public List<TransferChapterModel> GetDownloadChapter(string userId, string tbId)
        {
            // Uses the same state threshold of 2 as the list query, limited to one user and
            // textbook.
            return this.GetModels<TransferChapterModel>((x, o) => { return String.Compare(x.ChapterId, o.ChapterId); },
                                                        x => { return x.UserID == userId && x.TransState >= 2 && x.TextBookId == tbId; });
        }
    }
}
