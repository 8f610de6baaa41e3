/*
 * Manages a user's bookmarks for one textbook page as a list padded to 100 rows, with stored
 * bookmarks first and blank placeholder rows after them. BookmarkInfo must be set before Init,
 * which loads, sorts and pads the list; DelBookMark and SaveBookmark then change rows and write
 * through BookmarkDataAccess. Blank rows are read-only except the first one, and that one is left
 * editable only when the current page has no bookmark yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.Data;
using SELMELIO.Utilities;
using System.Collections;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.ZalreMex.ViewModel
{
    public class TextBookMarkViewModel : BaseModel
    {
        #region 变量
        private BookMarkModelList mlstBookmars = null;
        private BookMarkModel mSelectBookmark = null;
        private BookMarkParamter bookmarkInfo = null;
        /// <summary>
        /// True when any loaded bookmark sits on BookmarkInfo.PageNum; Init sets it, and it decides
        /// whether a blank row is offered for editing.
        /// </summary>
        private bool curPageExist;
        #endregion

        #region 属性
        public BookMarkModelList LstBookMark
        {
            get
            {
                return mlstBookmars;
            }
            set
            {
                mlstBookmars = value;
                this.OnPropertyChanged(() => this.LstBookMark);
            }
        }

        public BookMarkModel SelectBookmark
        {
            get
            {
                return mSelectBookmark;
            }
            set
            {
                mSelectBookmark = value;
                this.OnPropertyChanged(() => this.SelectBookmark);
            }
        }


        public BookMarkParamter BookmarkInfo
        {
            get
            {
                return bookmarkInfo;
            }
            set
            {
                bookmarkInfo = value;
            }
        }

        public bool CurPageExist
        {
            get
            {
                return curPageExist;
            }
            set
            {
                curPageExist = value;
            }
        }
        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            BookmarkDataAccess bookmarkData = new BookmarkDataAccess();
            // Loads this book and user's bookmarks; a null result is replaced with an empty list
            // so the steps below can enumerate it.
            LstBookMark = bookmarkData.GetBookMarkByTbid(BookmarkInfo.BookID, BookmarkInfo.UserID, 0);
            if (LstBookMark == null)
            {
                LstBookMark = new BookMarkModelList();
            }
            foreach (BookMarkModel bookmark in LstBookMark)
            {
                int number = 0;
                // FileName is parsed as the sort key; TryParse sets number to 0 on failure, so
                // non-numeric names sort first.
                int.TryParse(bookmark.FileName,out number);
                bookmark.SortNum = number;
            }
            List<BookMarkModel> bookmarkList = LstBookMark.OrderBy(m => m.SortNum).ToList();
            // The sorted rows are copied back into the same list instance instead of assigning a
            // new list to LstBookMark.
            LstBookMark.Clear();
            foreach (BookMarkModel bookmark in bookmarkList)
            {
                LstBookMark.Add(bookmark);
            }
            CurPageExist = false;
            IEnumerable<BookMarkModel> curBookMarks = LstBookMark.Where(m => m.PageNum == BookmarkInfo.PageNum);
            if (curBookMarks != null && curBookMarks.Count() > 0)
            {
                CurPageExist = true;
            }
            // Pads up to 100 rows; e.g. 97 stored bookmarks with none on the current page give 3
            // blank rows, the first left at its default flag and the other two read-only. With 100
            // or more stored, nothing is added.
            if (LstBookMark.Count < 100)
            {
                int blankCount = 100 - LstBookMark.Count;
                for (int i = 0; i < blankCount; i++)
                {
                    BookMarkModel markshow = new BookMarkModel()
                    {
                        PageNum = BookmarkInfo.PageNum,
                        FileName = BookmarkInfo.PdfFileName,
                        TbID = BookmarkInfo.BookID,
                        UsreID = BookmarkInfo.UserID,
                    };
                    if (CurPageExist)
                    {
                        markshow.ReadonlyMark = true;
                    }
                    else if (i > 0)
                    {
                        markshow.ReadonlyMark = true;
                    }
                    LstBookMark.Add(markshow);
                }
            }
        }

        /// <summary>
        /// 删除书签
        /// </summary>
        public void DelBookMark(string strTbid)
        {
            BookmarkDataAccess bookmarkDac = new BookmarkDataAccess();
            // Soft-deletes the stored record by setting its delete flag to 1 with the current
            // time; SelectBookmark must be non-null.
            bookmarkDac.UpdateBookmarkDelFlg(mSelectBookmark.ID,1,DateTime.Now.ToString(CommonConsts.DATE_TIME_FORMATE));
            LstBookMark.Remove(mSelectBookmark);
            // A read-only blank row replaces the removed one, so the list keeps its length.
            LstBookMark.Add(new BookMarkModel()
            {
                PageNum = BookmarkInfo.PageNum,
                FileName = BookmarkInfo.PdfFileName,
                TbID = strTbid,
                UsreID = BookmarkInfo.UserID,
                ReadonlyMark = true,
            });

            bool exist = false;
            // Unlike Init, only rows with a non-empty MarkName count as bookmarks on the current
            // page.
            IEnumerable<BookMarkModel> curBookMarks = LstBookMark.Where(m => m.PageNum == BookmarkInfo.PageNum && !string.IsNullOrEmpty(m.MarkName));
            if (curBookMarks != null && curBookMarks.Count() > 0)
            {
                exist = true;
            }
            bool isBlankRowFound = false;
            for (int i = 0; i < LstBookMark.Count; i++)
            {
                BookMarkModel item = LstBookMark[i];
                if (string.IsNullOrEmpty(item.MarkName))
                {
                    // Only the first blank row is considered; it is unlocked when no named
                    // bookmark is on the current page, and later blank rows keep their flags.
                    if (!isBlankRowFound && !exist)
                    {
                        item.ReadonlyMark = false;
                    }
                    isBlankRowFound = true;
                }
            }
        }

        /// <summary>
        /// 保存书签
        /// </summary>
        public void SaveBookmark(BookMarkModel bookmark)
        {
            if (bookmark == null)
            {
                return;
            }
            // The ID joins TbID and FileName, e.g. "B1" and "12" give "B112"; the row with that ID
            // is deleted and the bookmark re-inserted, so saving replaces rather than duplicates.
            bookmark.ID = bookmark.TbID + bookmark.FileName;
            BookmarkDataAccess bookmarkDac = new BookmarkDataAccess();
            bookmarkDac.DelBookMark(bookmark.ID);
            List<BookMarkModel> list = new List<BookMarkModel>();
            list.Add(bookmark);
            bookmarkDac.InsertBookMarks(list);
        }
    }
}
