/*
 * Manages one user's bookmarks for a textbook. Init loads the stored bookmarks for BookmarkInfo's
 * book and user and sorts them by a number parsed from FileName. It sets CurPageExist when one is
 * on the current page, then pads the list to 100 entries with blank bookmarks for that page, at
 * most one of them editable. DelBookMark flags the selected bookmark deleted in storage, puts a
 * read-only blank in its place and recomputes which blank is editable. SaveBookmark replaces one
 * stored bookmark by deleting and re-inserting it under an ID built from TbID and FileName.
 * BookmarkInfo must be set before Init or DelBookMark runs.
 */
using SELMELIO.Data;
using System.Linq;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using System;
using System.Collections.Generic;

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>
    /// 书签管理类
    /// </summary>
    public class TextbookMarkViewModel : BaseModel
    {
        private BookMarkModelList mlstBookmars;
        /// <summary>
        /// 书签数据集合
        /// </summary>
        public BookMarkModelList LstBookMark
        {
            get
            {
                return mlstBookmars;
            }
            set
            {
                mlstBookmars = value;
                OnPropertyChanged(() => LstBookMark);
            }
        }
        private BookMarkModel mSelectBookmark;
        /// <summary>
        /// 选中的书签
        /// </summary>
        public BookMarkModel SelectBookmark
        {
            get
            {
                return mSelectBookmark;
            }
            set
            {
                mSelectBookmark = value;
                OnPropertyChanged(() => SelectBookmark);
            }
        }
        /// <summary>
        /// 书签的相关参数信息
        /// </summary>
        public BookMarkParamter BookmarkInfo { get; set; }
        /// <summary>
        /// 当前页书签是否存在
        /// </summary>
        public bool CurPageExist { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            BookmarkDataAccess dataAccess = new BookmarkDataAccess();
            LstBookMark = dataAccess.GetBookMarkByTbid(BookmarkInfo.BookID, BookmarkInfo.UserID, 0);
            if (LstBookMark == null)
            {
                LstBookMark = new BookMarkModelList();
            }

            foreach (var item in LstBookMark)
            {
                int temp = 0;
                // FileName is used as an integer sort key. A name that is not a plain number
                // leaves temp at 0, so such bookmarks sort first.
                int.TryParse(item.FileName, out temp);
                item.SortNum = temp;
            }

            //重新排序
            var orderResult = LstBookMark.OrderBy(a=>a.SortNum).ToList();
            // The sorted copy is taken first and then written back into the same list object.
            // OrderBy is stable, so bookmarks with equal keys keep their loaded order.
            LstBookMark.Clear();
            foreach (var item in orderResult)
            {
                LstBookMark.Add(item);
            }

            CurPageExist = false;

            // This check runs before the padding blanks are added, so only stored bookmarks can
            // set CurPageExist.
            var pageExistResult = LstBookMark.Where(a => a.PageNum == BookmarkInfo.PageNum);
            if (pageExistResult != null && pageExistResult.Count() > 0)
            {
                CurPageExist = true;
            }

            // Example: 3 stored bookmarks give 97 blanks. If none is on the current page, only the
            // blank with i == 0 stays editable; if one is, every blank is read-only.
            if (LstBookMark.Count < 100)
            {
                int temp = 100 - LstBookMark.Count;
                for (int i = 0; i < temp; i++)
                {
                    var item = new BookMarkModel() { PageNum = BookmarkInfo.PageNum, FileName = BookmarkInfo.PdfFileName,
                        TbID = BookmarkInfo.BookID, UsreID = BookmarkInfo.UserID };
                    if (CurPageExist)
                    {
                        item.ReadonlyMark = true;
                    }
                    else
                    {
                        if (i > 0)
                        {
                            item.ReadonlyMark = true;
                        }
                    }
                    LstBookMark.Add(item);
                }
            }
        }

        /// <summary>
        /// 删除书签
        /// </summary>
        public void DelBookMark(string strTbid)
        {
            BookmarkDataAccess dataAccess = new BookmarkDataAccess();
            // The delete flag is set to 1 and the change time is formatted with
            // SdkConstants.DATE_TIME_FORMATE.
            dataAccess.UpdateBookmarkDelFlg(SelectBookmark.ID, 1, DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE));/// 假删除书签信息。
            LstBookMark.Remove(SelectBookmark);
            // Adding a read-only blank keeps the list length unchanged, and the new blank goes at
            // the end, after the existing ones.
            LstBookMark.Add(new BookMarkModel()
            {
                PageNum = BookmarkInfo.PageNum,
                FileName = BookmarkInfo.PdfFileName,
                TbID = strTbid,
                UsreID = BookmarkInfo.UserID,
                ReadonlyMark = true
            });

            bool curPadgeExist = false;
            // Here a bookmark counts for the current page only if it has a non-empty MarkName.
            // This excludes the padding blanks, which also carry the current PageNum.
            var pageExistResult = LstBookMark.Where(a => a.PageNum == BookmarkInfo.PageNum && !string.IsNullOrEmpty(a.MarkName));
            if (pageExistResult != null && pageExistResult.Count() > 0)
            {
                curPadgeExist = true;
            }

            // Only the first blank in list order (empty MarkName) is unlocked, and only when the
            // page has no named bookmark. Later blanks keep their current ReadonlyMark value.
            bool blflag = false;
            for (int i = 0; i < LstBookMark.Count; i++)
            {
                var item = LstBookMark[i];
                if (string.IsNullOrEmpty(item.MarkName))
                {
                    if (!blflag && !curPadgeExist)
                    {
                        item.ReadonlyMark = false;
                    }
                    blflag = true;
                }
            }
        }

        /// <summary>
        /// 调整书签
        /// </summary>
        /// <param name="bookmark"></param>
        public void SaveBookmark(BookMarkModel bookmark)
        {
            if (bookmark == null)
                return;
            // The ID is TbID followed by FileName, so TbID "B1" and FileName "12" give "B112". The
            // delete by that ID runs before the insert so that the new record replaces the old
            // one.
            bookmark.ID = bookmark.TbID + bookmark.FileName;
            BookmarkDataAccess bookMarkDataAccess = new BookmarkDataAccess();
            bookMarkDataAccess.DelBookMark(bookmark.ID);
            List<BookMarkModel> list = new List<BookMarkModel>();
            list.Add(bookmark);
            bookMarkDataAccess.InsertBookMarks(list);
        }
    }
}
