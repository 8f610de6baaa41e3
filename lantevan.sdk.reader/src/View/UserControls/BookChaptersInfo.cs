/*
 * Holds the book id, book name, chapter name, chapter id list and textbook group list for the
 * current page, with copying, clearing and an emptiness test over them. Four properties set
 * through the inherited UpdateProperties. LstBook and BookChapterInfo assign their fields
 * directly, and BookChapterInfo is left out of Newtonsoft.Json serialization.
 */
using SELMELIO.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// 点读机当前页面的op信息（用于通知h5）
    /// </summary>
    public class BookChaptersInfo : BaseModel
    {
        private string _bookName;
        private string _chapterName;
        private string _bookId;
        /// <summary>
        /// 章节的id
        /// </summary>
        private List<string> _LstChapterIds;

        public string BookId { get => _bookId; set => UpdateProperties(ref _bookId, value); }
        public string BookName { get => _bookName; set => UpdateProperties(ref _bookName, value); }
        public string ChapterName { get => _chapterName; set => UpdateProperties(ref _chapterName, value); }

        public List<string> LstChapterIds { get => _LstChapterIds; set => UpdateProperties(ref _LstChapterIds, value); }
        /// <summary>
        /// 复制对象
        /// </summary>
        /// <returns></returns>
        public BookChaptersInfo DeepClone()
        {
            // The clone gets the three strings but not BookChapterInfo, so that property starts as
            // null on the copy.
            var info = new BookChaptersInfo()
            {
                BookId = this.BookId,
                BookName = this.BookName,
                ChapterName = this.ChapterName,
            };
            if (this.LstChapterIds != null)
            {
                // ToList builds a new list, so adding or removing ids on the clone leaves this
                // object's list unchanged.
                info.LstChapterIds = this.LstChapterIds.ToList();
            }
            if (this.LstBook != null)
            {
                // The collection is new but holds the same TextBookIdNameModel instances, so
                // editing an item through the clone edits it here too.
                info.LstBook = new ObservableCollection<TextBookIdNameModel>();
                foreach (var book in this.LstBook)
                {
                    info.LstBook.Add(book);
                }
            }

            return info;
        }

        /// <summary>
        /// 清除章节和教材信息
        /// </summary>
        public void Clear()
        {
            // BookId and BookChapterInfo are kept. The names become empty rather than null, which
            // still satisfies IsEmpty.
            BookName = string.Empty;
            ChapterName = string.Empty;
            LstChapterIds = null;
            LstBook = null;
        }

        /// <summary>
        /// 是否没有任何的有用的书基本信息
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // BookId is not tested, so an object holding only a BookId counts as empty. An empty
            // but non-null LstBook makes this false.
            return string.IsNullOrEmpty(BookName) && string.IsNullOrEmpty(ChapterName) && LstBook == null && (LstChapterIds == null || LstChapterIds.Count == 0);
        }

        [JsonIgnore]
        public string BookChapterInfo { get => mBookChapterInfo; set => mBookChapterInfo = value; }
        private string mBookChapterInfo;

        private ObservableCollection<TextBookIdNameModel> mLstBook;
        /// <summary>
        /// 图书分组。
        /// 注意：有不为null的对象才是属教材章节
        /// </summary>
        public ObservableCollection<TextBookIdNameModel> LstBook
        {
            get { return mLstBook; }
            set
            {
                mLstBook = value;
            }
        }
    }
}
