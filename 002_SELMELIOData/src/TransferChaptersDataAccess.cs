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
        /// Chapters of one user and textbook, first fetched in ChapterID order and then re-sorted
        /// by chapter, section and point name.
        /// </summary>
        public TransferChapterModelList GetTransedChapters(string userId, string tbId)
        {
            TransferChapterModelList lstTransChapter = new TransferChapterModelList(tbId);
            lstTransChapter.Chapters = this.GetModels<TransferChapterModel>(
                (x, o) => { return String.Compare(x.ChapterID, o.ChapterID); },
                x =>
                {
                    return x.UserID == userId &&
                            x.Textbook_ID == tbId;
                });
            // The sort is not stable, so rows that tie on all three names may come out in any
            // order.
            lstTransChapter.Chapters.Sort(
                new Comparison<TransferChapterModel>((x, o) =>
                {
                    if (String.Compare(x.Chapter_Name, o.Chapter_Name) != 0)
                        return String.Compare(x.Chapter_Name, o.Chapter_Name);
                    else if (String.Compare(x.Section_Name, o.Section_Name) != 0)
                        return String.Compare(x.Section_Name, o.Section_Name);
                    else if (String.Compare(x.Point_Name, o.Point_Name) != 0)
                        return String.Compare(x.Point_Name, o.Point_Name);
                    else
                        return 0;
                }));
            return lstTransChapter;
        }

        /// <summary>
        /// Same as the per-user overload but across all users, so a chapter can appear once per
        /// user.
        /// </summary>
        public TransferChapterModelList GetTransedChapters(string tbId)
        {
            TransferChapterModelList lstTransChapter = new TransferChapterModelList(tbId);
            lstTransChapter.Chapters = this.GetModels<TransferChapterModel>(
                (x, o) => { return String.Compare(x.ChapterID, o.ChapterID); },
                x =>
                {
                    return x.Textbook_ID == tbId;
                });
            lstTransChapter.Chapters.Sort(
                new Comparison<TransferChapterModel>((x, o) =>
                {
                    if (String.Compare(x.Chapter_Name, o.Chapter_Name) != 0)
                        return String.Compare(x.Chapter_Name, o.Chapter_Name);
                    else if (String.Compare(x.Section_Name, o.Section_Name) != 0)
                        return String.Compare(x.Section_Name, o.Section_Name);
                    else if (String.Compare(x.Point_Name, o.Point_Name) != 0)
                        return String.Compare(x.Point_Name, o.Point_Name);
                    else
                        return 0;
                }));

            return lstTransChapter;
        }

        /// <summary>
        /// Returns chapters of several textbooks whose transfer state is at least 2, the same
        /// threshold GetDownloadChapter uses, for all users.
        /// </summary>
        public List<TransferChapterModel> GetTransedChapters(List<string> lstTbid)
        {
            List<string> lstParamName = new List<string>();
            List<DbParameter> lstparam = new List<DbParameter>();
            for (int i = 0; i < lstTbid.Count; i++)
            {
                // Numbered placeholders such as @tbid0,@tbid1 keep the ids parameterised; an empty
                // list yields "in()", and how that behaves is up to SQLite.
                lstParamName.Add("@tbid" + i);
                lstparam.Add(new DbParameter("tbid" + i, lstTbid[i]));
            }
            string sql = "select * from TransferChapterModel where textbook_ID in(" + String.Join(",", lstParamName.ToArray()) + ") and translate_state>=2";
            return this.GetModelsBySQL<TransferChapterModel>(sql, lstparam);
        }

        /// <summary>
        /// With no matching row the result is whatever GetValue returns for a miss.
        /// </summary>
        public int GetTransState(string userId, string tbId, string chapterId)
        {
            int nTransState = this.GetValue<int, TransferChapterModel>(
                x => { return x.Translate_State; },
                (x, o) => { return 0; },
                x => { return x.UserID == userId && x.Textbook_ID == tbId && x.ChapterID == chapterId; });
            return nTransState;
        }

        /// <summary>
        /// Does nothing when the chapter row is not found, so a state is never created through this
        /// call.
        /// </summary>
        public void UpdateTransState(string userId, string tbId, string chapterID, int nTransState)
        {
            TransferChapterModel transChapter = this.GetModel<TransferChapterModel>(
                                                (x1, o) => { return String.Compare(x1.ChapterID, o.ChapterID); },
                                                x => { return x.UserID == userId && x.Textbook_ID == tbId && x.ChapterID == chapterID; });
            if (transChapter != null)
            {
                transChapter.Translate_State = nTransState;
                // The row is rewritten through delete and insert rather than updated in place.
                this.InsertTransChapterInfo(transChapter);
            }
        }

        /// <summary>
        /// Acts as an upsert keyed on textbook, chapter and user: the old row is deleted first so
        /// the insert cannot duplicate it. The two steps are separate calls, so a failing insert
        /// leaves the row removed.
        /// </summary>
        public void InsertTransChapterInfo(TransferChapterModel transChapterMdl)
        {
            DBHelper dbhelper=new DBHelper();
            SQLiteModel sqlmodel = dbhelper.GetSQLModel();
            sqlmodel.SQLString = "DELETE FROM TransferChapterModel WHERE Textbook_ID =@Textbook_ID AND ChapterID = @ChapterID AND UserID = @UserID";
            sqlmodel.Parameters = new List<DbParameter>() { new DbParameter("Textbook_ID", transChapterMdl.Textbook_ID),
                                                            new DbParameter("ChapterID", transChapterMdl.ChapterID),
                                                            new DbParameter("UserID", transChapterMdl.UserID) };
            dbhelper.ExecuteNonQuery(sqlmodel,null);
            this.Insert(transChapterMdl);
        }

        /// <summary>
        /// Each chapter is upserted on its own; a failure leaves earlier chapters already written.
        /// </summary>
        public void InsertTransChapters(TransferChapterModelList lstTransChapter)
        {
            foreach (TransferChapterModel transChapter in lstTransChapter.Chapters)
            {
                this.InsertTransChapterInfo(transChapter);
            }
        }

        public void DeleteTransChaptersByBookID(string userId, string tbId)
        {
            this.Delete(x => { return x.UserID == userId && x.Textbook_ID == tbId; });
        }

        /// <summary>
        /// Chapters whose transfer state is 2 or above, the same threshold the multi-textbook query
        /// uses.
        /// </summary>
        public List<TransferChapterModel> GetDownloadChapter(string userId, string tbId)
        {
            return this.GetModels<TransferChapterModel>((x, o) => { return String.Compare(x.ChapterID, o.ChapterID); },
                                                        x => { return x.UserID == userId && x.Translate_State >= 2 && x.Textbook_ID == tbId; });
        }
    }
}
