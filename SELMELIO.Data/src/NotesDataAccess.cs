/*
 * Stores and reads page notes in the local database, one row per note, keyed by tbid and user id.
 * Readers copy each row into a NoteModel and parse the text page back to an int. Writers build
 * rows from NoteModel lists and turn the page into text with Convert.ToString. The two Save
 * methods replace a scope inside one context: they queue removal of the old rows for a page or a
 * whole document, queue the new rows, and commit both with a single SaveChanges. Each method opens
 * and disposes its own context.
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
    /// Page notes keyed per user and tbid; pagenum is stored as text.
    /// </summary>
    public class NotesDataAccess
    {
        #region 私有静态字段

        /// <summary> 缓存实例 </summary>
        private static NotesDataAccess instance;

        #endregion

        #region 公开公共方法

        /// <summary>
        /// 根据TBID、用户Id获取文档笔记
        /// </summary>
        /// <param name="strTbid">文档Tbid</param>
        /// <returns></returns>
        public NoteModelList GetNoteListByTbid(string strTbid, string userid)
        {
            // The list is created before the context opens, so the method returns an empty list,
            // never null, when no row matches.
            NoteModelList lstNote = new NoteModelList();
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 查询指定tbid的笔记信息
                var query = context.note.Where(curNote => curNote.tbid == strTbid && curNote.userid == userid && curNote.status == 0);

                // 转换为object
                foreach (var item in query)
                {
                    // Only rows with status 0 reach this point. Each is copied field by field into
                    // a new model. Status itself is not copied, so the model keeps its default for
                    // it.
                    NoteModel Note = new NoteModel();
                    Note.m_nAnchor = item.anchor;
                    Note.m_nLeft = item.left;
                    Note.m_nLeftBarAH = item.leftbarah;
                    Note.m_nLeftBarAultV = item.leftbaraultv;
                    Note.m_nLeftBarH = item.leftbarh;
                    Note.m_nLeftBarV = item.leftbarv;
                    Note.m_nLockFlag = item.lockflag;
                    // Convert.ToInt32 throws on non-numeric page text and yields 0 for null.
                    Note.m_nPageNum = Convert.ToInt32(item.pagenum);
                    Note.m_nRight = item.right;
                    Note.m_nTop = item.top;
                    Note.m_nType = item.type;
                    Note.m_strContent = item.content;
                    Note.m_strCreateTime = item.createtime;
                    Note.m_strModifyTime = item.modifytime;
                    // Tbid and user id come from the arguments, not the row. The query matched
                    // both, so the values are the same.
                    Note.m_strTbid = strTbid;
                    Note.m_strUserid = userid;
                    Note.m_strXpsPath = item.xpspath;

                    lstNote.Add(Note);
                }

                // The list holds only models copied from the rows, so it stays usable after the
                // context is disposed on return.
                return lstNote;
            }
        }

        /// <summary>
        /// 插入笔记数据
        /// </summary>
        /// <param name="lstNote">笔记数据</param>
        public void InsertNotes(NoteModelList lstNote)
        {
            // All notes are saved in one SaveChanges, so a failure stores none of them.
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // No lookup runs before adding. Notes already stored for the same tbid and page
                // are kept, and the new ones are added beside them.
                foreach (var noteModel in lstNote)
                {
                    // The note type is stored as given here, while the two Save methods first pass
                    // it through ToolUtil.GetConfigNoteTypebyNoteType. The page number is written
                    // as text, so 7 becomes "7".
                    context.note.Add(new note
                                         {
                                             tbid = noteModel.m_strTbid,
                                             userid = noteModel.m_strUserid,
                                             pagenum = Convert.ToString(noteModel.m_nPageNum),
                                             xpspath = noteModel.m_strXpsPath,
                                             content = noteModel.m_strContent,
                                             type = noteModel.m_nType,
                                             top = noteModel.m_nTop,
                                             left = noteModel.m_nLeft,
                                             right = noteModel.m_nRight,
                                             createtime = noteModel.m_strCreateTime,
                                             modifytime = noteModel.m_strModifyTime,
                                             leftbarv = noteModel.m_nLeftBarV,
                                             leftbarh = noteModel.m_nLeftBarH,
                                             leftbaraultv = noteModel.m_nLeftBarAultV,
                                             leftbarah = noteModel.m_nLeftBarAH,
                                             lockflag = noteModel.m_nLockFlag,
                                             anchor = noteModel.m_nAnchor,
                                             status = noteModel.Status
                                         });
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// 插入笔记数据
        /// </summary>
        /// <param name="lstNote">笔记数据</param>
        public void InsertNotes(List<NoteModel> lstNote)
        {
            // Uses the same row mapping and the same single commit as the NoteModelList overload,
            // but accepts a plain List<NoteModel>.
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                foreach (var noteModel in lstNote)
                {
                    context.note.Add(new note
                    {
                        tbid = noteModel.m_strTbid,
                        userid = noteModel.m_strUserid,
                        pagenum = Convert.ToString(noteModel.m_nPageNum),
                        xpspath = noteModel.m_strXpsPath,
                        content = noteModel.m_strContent,
                        type = noteModel.m_nType,
                        top = noteModel.m_nTop,
                        left = noteModel.m_nLeft,
                        right = noteModel.m_nRight,
                        createtime = noteModel.m_strCreateTime,
                        modifytime = noteModel.m_strModifyTime,
                        leftbarv = noteModel.m_nLeftBarV,
                        leftbarh = noteModel.m_nLeftBarH,
                        leftbaraultv = noteModel.m_nLeftBarAultV,
                        leftbarah = noteModel.m_nLeftBarAH,
                        lockflag = noteModel.m_nLockFlag,
                        anchor = noteModel.m_nAnchor,
                        status = noteModel.Status
                    });
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// 根据Tbid删除Note数据
        /// </summary>
        /// <param name="strTbid">大Tbid</param>
        /// <param name="pageNum">指定页码</param>
        public void DelNotesByTbIdPage(string strTbid, int pageNum, string struserid)
        {
            // Only the one page is cleared. The page is compared as text, so page 12 matches a
            // stored "12" and nothing else.
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {

                // 查询指定tbid、页码的笔记信息
                var query = context.note.Where(curNote => curNote.tbid == strTbid && curNote.userid == struserid && curNote.pagenum == Convert.ToString(pageNum));

                // 逐条删除
                foreach (note note in query)
                {
                    // Remove only marks the row. The deletes reach the database at the SaveChanges
                    // below, all in one call, and with no match that save is empty.
                    context.note.Remove(note);
                }

                context.SaveChanges();
            }
        }


        /// <summary>
        /// 保存当前页的笔记
        /// </summary>
        /// <param name="tbid"></param>
        /// <param name="pageNum"></param>
        /// <param name="noteList"></param>
        public void SaveCurPageNotes(string tbid, int pageNum, string struserid, NoteModelList noteList)
        {
            // Replaces one page's notes. Removals and additions are queued in the same context and
            // committed by one SaveChanges, so the old and new sets are swapped together.
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                var item = context.note.Where(x => x.tbid == tbid && x.userid == struserid && x.pagenum == Convert.ToString(pageNum));

                // 清除已存在的数据
                foreach (note note in item)
                {
                    context.note.Remove(note);
                }

                // 插入本地缓存
                foreach (NoteModel modelNote in noteList)
                {
                    // Notes for other pages in the list are skipped rather than written under this
                    // page number.
                    if(modelNote.m_nPageNum != pageNum)
                    {
                        // For pageNum 5 and a list with notes on pages 5, 5 and 6, the old page-5
                        // rows are removed, two rows are added and the page-6 note is dropped. An
                        // empty list just clears the page.
                        continue;
                    }

                    // Tbid and user id come from the arguments, so the model's own m_strTbid and
                    // m_strUserid are not used. The type is cast to int, then to NoteTypeEnum, and
                    // mapped by ToolUtil.GetConfigNoteTypebyNoteType before it is stored.
                    note localNote = new note
                                         {
                                             tbid = tbid, 
                                             userid = struserid,
                                             pagenum = Convert.ToString(pageNum),
                                             xpspath = modelNote.m_strXpsPath,
                                             content = modelNote.m_strContent,
                                             type = ToolUtil.GetConfigNoteTypebyNoteType((NoteTypeEnum) (int) modelNote.m_nType),
                                             top = modelNote.m_nTop,
                                             left = modelNote.m_nLeft,
                                             right = modelNote.m_nRight,
                                             createtime = modelNote.m_strCreateTime,
                                             modifytime = modelNote.m_strModifyTime,
                                             leftbarv = modelNote.m_nLeftBarV,
                                             leftbarh = modelNote.m_nLeftBarH,
                                             leftbaraultv = modelNote.m_nLeftBarAultV,
                                             leftbarah = modelNote.m_nLeftBarAH,
                                             lockflag = modelNote.m_nLockFlag,
                                             anchor = modelNote.m_nAnchor,
                                             status = modelNote.Status
                                         };

                    context.note.Add(localNote);
                }

                // Neither the removals nor the additions exist in the database before this call,
                // so if it throws, the page keeps its earlier notes.
                context.SaveChanges();
            }
        }


        /// <summary>
        /// 保存页面的标签信息
        /// </summary>
        /// <param name="strTbid">tbid</param>
        /// <param name="noteList">标签列表</param>
        public void SaveNotesByTbid(string strTbid, string strUserid, NoteModelList noteList)
        {
            // Replaces every note the user has for this tbid, across all pages. Each new note is
            // written under its own m_nPageNum, and an empty list leaves the document with no
            // notes.
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 删除之前的数据
                var item = context.note.Where(x => x.tbid == strTbid && x.userid == strUserid);

                // 清除已存在的数据
                foreach (note note in item)
                {
                    context.note.Remove(note);
                }

                // 插入本地缓存
                foreach (NoteModel modelNote in noteList)
                {
                    // The mapping matches SaveCurPageNotes, except that the page comes from each
                    // model instead of from one argument and no note is skipped.
                    note localNote = new note
                    {
                        tbid = strTbid,
                        userid = strUserid,
                        pagenum = Convert.ToString(modelNote.m_nPageNum),
                        xpspath = modelNote.m_strXpsPath,
                        content = modelNote.m_strContent,
                        type = ToolUtil.GetConfigNoteTypebyNoteType((NoteTypeEnum)(int)modelNote.m_nType),
                        top = modelNote.m_nTop,
                        left = modelNote.m_nLeft,
                        right = modelNote.m_nRight,
                        createtime = modelNote.m_strCreateTime,
                        modifytime = modelNote.m_strModifyTime,
                        leftbarv = modelNote.m_nLeftBarV,
                        leftbarh = modelNote.m_nLeftBarH,
                        leftbaraultv = modelNote.m_nLeftBarAultV,
                        leftbarah = modelNote.m_nLeftBarAH,
                        lockflag = modelNote.m_nLockFlag,
                        anchor = modelNote.m_nAnchor,
                        status = modelNote.Status
                    };

                    context.note.Add(localNote);

                }

                // Removals and additions commit together here, as in SaveCurPageNotes.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// 根据Tbid删除Note数据
        /// </summary>
        /// <param name="strTbid">大Tbid的等于</param>
        public void DelNotesByTbid(string strTbid, string strUserid)
        {
            // Unlike DelNotesByTbIdPage, this clears every page of the document for the user.
            // Notes of other users with the same tbid stay.
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 查询指定tbid的笔记信息
                var query = context.note.Where(curNote => curNote.tbid == strTbid && curNote.userid == strUserid);

                // 逐条删除
                foreach (note note in query)
                {
                    context.note.Remove(note);
                }

                // An unknown tbid leaves the query empty, and this save writes nothing.
                context.SaveChanges();
            }
        }

        #endregion
    }
}
