/*
 * Describes a selected textbook and its chapters, and builds the label a chapter picker shows. The
 * book id, book name and chapter name setters raise a change for Tag rather than for themselves,
 * so bindings to Tag refresh whenever any of them changes. Tag falls back to a placeholder prompt
 * while no book id is set. The computed members are JsonIgnore, so DeepClone copies only the
 * stored data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace lantevan.Brivenex.Models
{
    //备课的教材章节
    public class ChaptersInfo:NotificationObject
    {
        private string _bookName = string.Empty;

        public string BookName
        {
            get { return _bookName; }
            set
            {
                _bookName = value;
                RaisePropertyChanged(() => Tag);
            }
        }

        private string _chapterName = string.Empty;

        public string ChapterName
        {
            get { return _chapterName; }
            set
            {
                _chapterName = value;
                RaisePropertyChanged(() => Tag);
            }
        }

        private string _bookId = string.Empty;

        public string BookId
        {
            get { return _bookId; }
            set
            {
                _bookId = value;
                RaisePropertyChanged(() => Tag);
            }
        }

        /// <summary>
        /// Not observable: replacing or editing this list raises no change, even though IsEmpty
        /// depends on it.
        /// </summary>
        public List<string> ChaptersId { get; set; } = new List<string>();

        [JsonIgnore]
        public string Names
        {
            get
            {
                // Book "Math" with chapter "Unit 1" gives "  Math--Unit 1 "; with no chapter name
                // it gives "  Math  ".
                if (!string.IsNullOrEmpty(ChapterName))
                {
                    return $"  {BookName}--{ChapterName} ";
                }
                return $"  {BookName}  ";
            }
        }

        [JsonIgnore]
        public bool IsEmpty => IsEmptyBook || (ChaptersId.Count < 1);
        [JsonIgnore]
        public bool IsEmptyBook => string.IsNullOrEmpty(BookId);

        [JsonIgnore]
        public string Tag
        {
            get
            {
                if (!string.IsNullOrEmpty(BookId))
                {
                    return Names;
                }
                return "选择教材章节";
            }
        }

        public ChaptersInfo DeepClone()
        {
            // The JSON round trip yields a new object with its own ChaptersId list and no event
            // subscribers.
            return JsonConvert.DeserializeObject<ChaptersInfo>(JsonConvert.SerializeObject(this));
        }

        internal void Clear()
        {
            BookName = string.Empty;
            ChapterName = string.Empty;
            BookId = string.Empty;
            // Emptying the old list first also empties it for any caller still holding that
            // reference, before a new list replaces it.
            ChaptersId.Clear();
            ChaptersId = new List<string>();
        }
    }
}
