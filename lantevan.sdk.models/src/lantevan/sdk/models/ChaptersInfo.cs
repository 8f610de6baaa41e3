/*
 * Holds a book and chapter selection, with its list of chapter ids, as a Prism NotificationObject,
 * and JsonIgnore keeps the computed properties out of JSON. The plain setters raise no change
 * notice, so Clear resets every field and then raises a single notice that covers all properties.
 * DeepClone gives a copy whose id list is separate from this one.
 */
#region

using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

#endregion

namespace lantevan.sdk.models
{
    public class ChaptersInfo : NotificationObject, IEquatable<ChaptersInfo>
    {
        private string _bookName;

        private string _chapterName;

        private string _bookId;

        private List<string> _chaptersid;

        public string BookId
        {
            get { return _bookId; }
            set
            {
                _bookId = value;
               
            }
        }

        public string BookName
        {
            get { return _bookName; }
            set
            {
                _bookName = value;
            }
        }

        public string ChapterName
        {
            get { return _chapterName; }
            set
            {
                _chapterName = value;
            }
        }

        public List<string> ChaptersId
        {
            get { return _chaptersid; }
            set
            {
                _chaptersid = value;
            }
        }

        /// <summary>
        /// Joins the two names with "-&gt;", and a null part joins as empty text, so BookName
        /// "Math" with a null ChapterName gives "Math-&gt;".
        /// </summary>
        [JsonIgnore]
        public string Names
        {
            get { return BookName + "->" + ChapterName; }
        }

        /// <summary>
        /// True only when BookId, BookName and ChapterName are each null, empty or whitespace and
        /// ChaptersId is null or has no items. For example, BookId " " with the other names null
        /// and an empty list gives true.
        /// </summary>
        [JsonIgnore]
        public bool IsEmpty
        {
            get
            {
                return string.IsNullOrWhiteSpace(BookId)
                       && string.IsNullOrWhiteSpace(BookName)
                       && string.IsNullOrWhiteSpace(ChapterName)
                       && (ChaptersId == null || ChaptersId.Count == 0);
            }
        }

        /// <summary>
        /// Checks only BookId, so a selection with a chapter name but a blank BookId still counts
        /// as an empty book.
        /// </summary>
        [JsonIgnore]
        public bool IsEmptyBook {
            get
            {
                return string.IsNullOrWhiteSpace(BookId);
            }
        }

        /// <summary>
        /// 大类，例如小学语文，和前端wiki展示相关，eg.pri_chinese
        /// </summary>
        [JsonIgnore]
        public string Tag
        { 
            get;
        }

        public ChaptersInfo DeepClone()
        {
            // MemberwiseClone shares field references. The strings can be shared because they are
            // immutable, but the list is copied so that edits to the clone's ids don't reach this
            // instance. A null list stays null in the clone.
            var newClone = (ChaptersInfo)this.MemberwiseClone();
            if (this.ChaptersId != null)
            {
                newClone.ChaptersId = new List<string>(this.ChaptersId);
            }
            return newClone;
        }

        /// <summary>
        /// Compares the three text fields by value. ChaptersId is not part of equality, so two
        /// entries that differ only in their id lists are equal.
        /// </summary>
        public bool Equals(ChaptersInfo other)
        {
            return 
                other != null
                && BookId == other.BookId 
                && BookName == other.BookName
                && ChapterName == other.ChapterName;
        }

        public void Clear()
        {
            BookId = string.Empty;
            BookName = string.Empty;
            ChapterName = string.Empty;
            ChaptersId = null;
            // An empty property name tells bindings that every property may have changed.
            RaisePropertyChanged("");
        }
    }
}
