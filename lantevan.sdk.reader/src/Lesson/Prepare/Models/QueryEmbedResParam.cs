/*
 * Models for querying resources to embed. ChaptersInfo holds the chosen book and chapters and
 * derives display text and emptiness from them. EmbedResFormatModel gives a format entry a
 * selection flag and a matching text colour. EmbedResItemModel maps one resource record from JSON.
 * QueryEmbedResParam gathers format, keyword, chapter and page into one notifying object, and its
 * Clear resets the search.
 */
using SELMELIO.Models;
using SELMELIO.SelvaRa.Model;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace lantevan.sdk.reader.Lesson.Prepare.Models
{
    public class ChaptersInfo : NotificationObject, IEquatable<ChaptersInfo>
    {
        private string _bookName = string.Empty;
        private string _chapterName = string.Empty;
        private string _bookId = string.Empty;
        
        /// <summary>
        /// 教材id    
        /// </summary>
        public string BookId
        {
            get { return _bookId; }
            set
            {
                _bookId = value;
                // Each of the three string setters raises a change for Tag only, since Tag is the
                // text built from them.
                RaisePropertyChanged(() => Tag);
            }
        }

        /// <summary>
        /// 教材名称  
        /// </summary>
        public string BookName
        {
            get { return _bookName; }
            set
            {
                _bookName = value;
                RaisePropertyChanged(() => Tag);
            }
        }

        /// <summary>
        /// 章节名称 
        /// </summary>
        public string ChapterName
        {
            get { return _chapterName; }
            set
            {
                _chapterName = value;
                RaisePropertyChanged(() => Tag);
            }
        }

        /// <summary>
        /// 章节id 
        /// </summary>
        public List<string> ChaptersId { get; set; }= new List<string>();

        [JsonIgnore]
        public string Names
        {
            get
            {
                // With book A and chapter B this gives "  A--B "; without a chapter it gives "  A
                // ".
                if(!string.IsNullOrEmpty(ChapterName))
                    return $"  {BookName}--{ChapterName} ";
                return $"  {BookName}  ";
            }
        }

        /// <summary>
        /// True when no book id is set or the chapter id list is empty.
        /// </summary>
        [JsonIgnore]
        public bool IsEmpty { get { return IsEmptyBook || ChaptersId.Count < 1; } }

        [JsonIgnore]
        public bool IsEmptyBook { get { return string.IsNullOrEmpty(BookId); } }

        [JsonIgnore]
        public string Tag
        {
            get
            {
                // Shows the names once a book id is set; otherwise it shows a prompt to choose a
                // textbook chapter.
                if(!string.IsNullOrEmpty(BookId))
                    return Names;
                return "选择教材章节";
            }
        }

        public ChaptersInfo DeepClone()
        {
            // The copy is made by a JSON round trip. The ignored properties are all derived, so
            // the copy keeps the book, the names and the chapter ids, and gets its own chapter
            // list.
            var ser = JsonConvert.SerializeObject(this);
            var cl = JsonConvert.DeserializeObject<ChaptersInfo>(ser);
            return cl;
        }

        public bool Equals(ChaptersInfo other)
        {
            // Only the first chapter id is compared. Book id and names are ignored, and two
            // objects without chapters count as equal.
            return string.Equals(ChaptersId.FirstOrDefault(), other?.ChaptersId.FirstOrDefault());
        }

        internal void Clear()
        {
            // These setters raise Tag changes, so bound text falls back to the prompt.
            BookName = string.Empty;
            ChapterName = string.Empty;
            BookId = string.Empty;
            // Emptying the old list first also clears it for anything else that holds it, before a
            // new list replaces it.
            ChaptersId.Clear();
            ChaptersId = new List<string>();
        }
    }

    public class EmbedResFormatModel:MetaModel
    {
        public string ForeColor
        {
            get
            {
                // Selected and unselected entries get different fixed text colours.
                if (_isSelected)
                    return "#00714C";
                return "#565656";
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged(() => IsSelected);
                // ForeColor depends on the flag, so its change is raised too.
                OnPropertyChanged(() => ForeColor);
            }
        }

        public string Image { get; set; } = string.Empty;
    }

    public class EmbedResItemModel
    {
        /// <summary>
        /// The JsonProperty names map the record's snake_case fields onto these properties.
        /// </summary>
        [JsonProperty("display_info")]
        public string DisplayInfo { get; set; } = string.Empty;
        [JsonProperty("id")] public string Id { get; set; }
        [JsonProperty("title")] public string Title { get; set; }
        [JsonProperty("keywords")] public string Keywords { get; set; }
        [JsonProperty("file_path")] public string FilePath { get; set; }
        [JsonProperty("file_size")] public int FileSize { get; set; }
        [JsonProperty("down_numb")] public int DownNumb { get; set; }
        [JsonProperty("score")] public int Score { get; set; }
        [JsonProperty("file_format")] public string FileFormat { get; set; }
        [JsonProperty("ori_tree_code")] public string OriTreeCode { get; set; }
        [JsonProperty("s_modify_time")] public string SModifyTime { get; set; }
        [JsonProperty("resume")] public string Resume { get; set; }
        [JsonProperty("ctree_pos")] public string CtreePos { get; set; }
        [JsonProperty("ex_zynrlx")] public string ExZynrlx { get; set; }
        [JsonProperty("ex_zynrlx_name")] public string ExZynrlxName { get; set; }
        [JsonProperty("ex_rely")] public string ExRely { get; set; }
        [JsonProperty("dzwjlx")] public string Dzwjlx { get; set; }
        [JsonProperty("dzwjlx_name")] public string DzwjlxName { get; set; }
        [JsonProperty("tb_id")] public string TbId { get; set; }
        [JsonProperty("s_create_time")] public string SCreateTime { get; set; }
        [JsonProperty("res_type")] public string ResType { get; set; }
        [JsonProperty("file_path_d")] public string FilePathD { get; set; }
        [JsonProperty("thumb_url")] public string ThumbUrl { get; set; }
        [JsonProperty("prev_url")] public string PrevUrl { get; set; }
        [JsonProperty("images_url")] public IList<object> ImagesUrl { get; set; }

        /// <summary>
        /// Derived from TbId and Id through the book reader and left out of JSON.
        /// </summary>
        [JsonIgnore]
        public string ThumbFullPath=>reader.View.Textbook.BaseBookReader.Instance.GetResThumbUrl(TbId, Id);
    }

    public class QueryEmbedResParam : NotificationObject
    {
        private EmbedResFormatModel _embedResFormat;
        public EmbedResFormatModel EmbedResFormat
        {
            get { return _embedResFormat; }
            set
            {
                _embedResFormat = value;
                RaisePropertyChanged(()=>EmbedResFormat);
            }
        }

        /// <summary>
        /// Kept as text, and setting it raises no change notification.
        /// </summary>
        public string PageSize { get; set; } = "24";

        private string _keyword = String.Empty;
        public string Keyword
        {
            get { return _keyword; }
            set
            {
                _keyword = value;
                RaisePropertyChanged(() => Keyword);
            }
        }

        private ChaptersInfo _chapter = new ChaptersInfo();
        public ChaptersInfo Chapter
        {
            get { return _chapter; }
            set
            {
                // ChaptersInfo does not overload ==, so this compares references: a different
                // object with the same chapter still raises a change.
                if(value == _chapter)
                    return;
                _chapter = value;
                RaisePropertyChanged(() => Chapter);
            }
        }

        private int _currentPage = 1;
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                // Setting the same page again raises nothing.
                if(value == _currentPage)
                    return;
                _currentPage = value;
                RaisePropertyChanged(() => CurrentPage);
            }
        }
        public void Clear()
        {
            Keyword = string.Empty;
            CurrentPage = 1;
            // The chapter is cleared in place, so Chapter keeps the same object and raises no
            // change of its own; bindings on its Tag still update.
            Chapter.Clear();
        }

    }
}
