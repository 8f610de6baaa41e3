/*
 * Reads and writes page bookmarks in the local bookmark table for each document (tbid) and user.
 * The two-argument GetBookMarkByTbid returns only live rows (delflg 0, status 0). The
 * three-argument overload also returns soft-deleted rows, chosen by their age and upflg. New
 * bookmarks are inserted with status, upflg and delflg all 0. UpdateBookmarkDelFlg soft-deletes by
 * setting delflg and modifytime, while DelBookMarks and DelBookMark remove rows outright. Every
 * method opens and disposes its own context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.Models;
using SELMELIO.LocalDB;
using SELMELIO.Utilities;

namespace SELMELIO.Data
{
    public class BookmarkDataAccess
    {
        #region 私有静态字段

        /// <summary> 缓存实例 </summary>
        private static BookmarkDataAccess instance;

        #endregion

        #region 公开公共方法

        /// <summary>
        /// 根据TBID、用户Id获取文档Bookmark
        /// </summary>
        /// <param name="strTbid">文档Tbid</param>
        /// <param name="strUserid">用户Id</param>
        /// <returns></returns>
        public BookMarkModelList GetBookMarkByTbid(string strTbid, string strUserID)
        {
            // The returned list is empty, not null, when nothing matches.
            BookMarkModelList lstBookMark = new BookMarkModelList();

            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 查询指定tbid、page的笔记信息
                var query = context.bookmark.Where(curBookmark => curBookmark.userid == strUserID
                                                                     && curBookmark.tbid == strTbid && curBookmark.delflg == 0
                                                                     && curBookmark.status == 0);
                // 转换为ture型
                foreach (var item in query)
                {
                    // Each row is copied field by field. DelFlg is not set here because the filter
                    // keeps only rows with delflg 0.
                    BookMarkModel bookMark = new BookMarkModel();
                    bookMark.ID = item.id;
                    bookMark.MarkName = item.bookmarkitem;
                    bookMark.FileName = item.filepath;
                    bookMark.PageNum = item.pageitem;
                    bookMark.LastModifyTime = item.modifytime;
                    bookMark.TbID = item.tbid;
                    bookMark.UsreID = strUserID;

                    lstBookMark.Add(bookMark);
                }
            }

            return lstBookMark;
        }

        /// <summary>
        /// 根据TBID、用户Id获取文档Bookmark
        /// </summary>
        /// <param name="strTbid">文档Tbid</param>
        /// <param name="strUserid">用户Id</param>
        /// <param name="nDelFlg">是否已删除</param>
        /// <returns></returns>
        public BookMarkModelList GetBookMarkByTbid(string strTbid, string strUserID, int nDelFlg)
        {
            BookMarkModelList lstBookMark = new BookMarkModelList();

            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 查询指定tbid、page的笔记信息
                var query = context.bookmark.Where(curBookmark => curBookmark.userid == strUserID
                                                                     && curBookmark.tbid == strTbid);

                // 已经删除3个月的，不再提示上传
                DateTime dtCurTime = DateTime.Now;
                // 90-day window: a row with delflg 1 and upflg 1 is returned only while now minus
                // modifytime is at most 90 days. Example: deleted 30 days ago gives 30 <= 90, so
                // it is kept; deleted 100 days ago gives 100 > 90, so it is skipped. Exactly 90
                // days still counts, since Compare returns 0.
                TimeSpan tsDelOver = new TimeSpan(90, 0, 0, 0);
                TimeSpan tsCurDelTime;
                DateTime dtCurDelTime;

                // 转换为ture型
                foreach (var item in query)
                {
                    // 根据时间间隔判断是否要生成记录
                    if (1 == item.delflg)
                    {
                        // modifytime is parsed with Convert.ToDateTime, so it must hold a date
                        // string the current culture can read, or a FormatException is thrown.
                        dtCurDelTime = Convert.ToDateTime(item.modifytime);
                        tsCurDelTime = dtCurTime - dtCurDelTime;
                        // 90天以内，仍保留记录（1：已删除；2：已提交）
                        if ((TimeSpan.Compare(tsCurDelTime, tsDelOver) <= 0 && 1 == item.upflg)
                            || (2 == item.upflg && 2 == nDelFlg))
                        {
                            // Reached when the row is recent enough and upflg is 1, or, whatever
                            // its age, when upflg is 2 and the caller passed nDelFlg 2. A row with
                            // delflg 1 and any other upflg is not returned.
                            BookMarkModel bookMark = new BookMarkModel();
                            bookMark.ID = item.id;
                            bookMark.MarkName = item.bookmarkitem;
                            bookMark.FileName = item.filepath;
                            bookMark.PageNum = item.pageitem;
                            bookMark.LastModifyTime = item.modifytime;
                            bookMark.TbID = item.tbid;
                            bookMark.UsreID = strUserID;
                            bookMark.DelFlg = item.delflg;

                            lstBookMark.Add(bookMark);
                        }
                    }
                    else
                    {
                        // Rows whose delflg is not 1 are returned with no age check. DelFlg is
                        // copied so callers can tell them apart.
                        BookMarkModel bookMark = new BookMarkModel();
                        bookMark.ID = item.id;
                        bookMark.MarkName = item.bookmarkitem;
                        bookMark.FileName = item.filepath;
                        bookMark.PageNum = item.pageitem;
                        bookMark.LastModifyTime = item.modifytime;
                        bookMark.TbID = item.tbid;
                        bookMark.UsreID = strUserID;
                        bookMark.DelFlg = item.delflg;

                        lstBookMark.Add(bookMark);
                    }
                }
            }

            return lstBookMark;
        }

        /// <summary>
        /// 插入页面书签数据
        /// </summary>
        /// <param name="lstBookMark">页面书签数据</param>
        public void InsertBookMarks(List<BookMarkModel> lstBookMark)
        {
            // Rows are added with status, upflg and delflg set to 0. This matches what the
            // two-argument reader selects, so a new bookmark appears there at once.
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                foreach (var bookMark in lstBookMark)
                {
                    context.bookmark.Add(new bookmark
                                             {
                                                 id = bookMark.ID,
                                                 tbid = bookMark.TbID,
                                                 userid = bookMark.UsreID,
                                                 filepath = bookMark.FileName,
                                                 pageitem = bookMark.PageNum,
                                                 bookmarkitem = bookMark.MarkName,
                                                 modifytime = bookMark.LastModifyTime,
                                                 status = 0,
                                                 upflg = 0,
                                                 delflg = 0
                                             });
                    // Saving inside the loop commits each bookmark on its own, so if a later
                    // insert fails, the earlier ones stay saved.
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// 根据Tbid删除Bookmark数据
        /// </summary>
        /// <param name="strTbid">大Tbid的等于</param>
        /// <param name="strUserID">用户id</param>
        public void DelBookMarks(string strTbid, string strUserID)
        {
            // Removes every row for this user and document, whatever its delflg, status or upflg.
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 查询指定tbid、page的笔记信息
                var query = (from curBookmark in context.bookmark
                             where curBookmark.userid == strUserID
                                   && curBookmark.tbid == strTbid
                             select curBookmark);

                // 逐条删除
                foreach (var item in query)
                {
                    bookmark delBookmark = new bookmark();
                    delBookmark = item;
                    context.bookmark.Remove(delBookmark);
                    // SaveChanges runs once per removed row, so each delete commits separately.
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Hard delete by id. An unknown id is a no-op, and SingleOrDefault throws if the id occurs
        /// twice.
        /// </summary>
        public void DelBookMark(string id)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                bookmark item = context.bookmark.SingleOrDefault(x => x.id == id);

                if (item != null)
                {
                    context.bookmark.Remove(item);
                }

                context.SaveChanges();
            }
        }

        /// <summary>
        /// 根据id标志Bookmark删除标志
        /// </summary>
        /// <param name="strid">书签Id</param>
        /// <param name="nDelFlg">删除标志</param>
        public void UpdateBookmarkDelFlg(string strid, int nDelFlg, string modifyTime)
        {
            // Soft delete: the row stays in the table with the given delflg and modifytime. The
            // three-argument reader measures its 90-day window from this modifytime, so it must be
            // a date string that Convert.ToDateTime can parse.
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 修改历史删除标志
                bookmark bookmarkData =
                    (from curBookmark in context.bookmark where curBookmark.id == strid select curBookmark).SingleOrDefault();

                // 如果数据记录已经创建，修改删除标志
                if (bookmarkData != null)
                {
                    bookmarkData.delflg = nDelFlg;
                    bookmarkData.modifytime = modifyTime;
                }

                // An unknown id leaves the table unchanged.
                context.SaveChanges();
            }
        }

        #endregion
    }
}
