namespace lantevan.sdk.reader.ViewModel
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Media;
    using SELMELIO.CalveNix;
    using SELMELIO.Models;
    using SELMELIO.SelvaRa.Paramter;

    /// <summary>
    /// The note list beside the page (NoteListUserControl): the user's notes of one book, narrowed
    /// to a chapter and, by Search, to a keyword in the title or the text.
    /// </summary>
    public class NoteListViewModel : BaseModel
    {
        private ObservableCollection<NoteViewModel> mNoteList = new ObservableCollection<NoteViewModel>();
        private ObservableCollection<NoteViewModel> mNoteAllList = new ObservableCollection<NoteViewModel>();
        private string keyword = string.Empty;

        public string TextbookId { get; set; }

        public string ChapterId { get; set; }

        /// <summary>
        /// 章节内的所有笔记
        /// </summary>
        public ObservableCollection<NoteViewModel> NoteAllList
        {
            get { return mNoteAllList; }
            set
            {
                mNoteAllList = value;
                OnPropertyChanged(() => NoteAllList);
            }
        }

        /// <summary>
        /// 显示的笔记
        /// </summary>
        public ObservableCollection<NoteViewModel> NoteList
        {
            get { return mNoteList; }
            set
            {
                mNoteList = value;
                OnPropertyChanged(() => NoteList);
            }
        }

        public string Keyword
        {
            get { return keyword; }
            set
            {
                keyword = value;
                OnPropertyChanged(() => Keyword);
            }
        }

        /// <summary>
        /// Loads the book's notes of the chapter (its id a prefix of the note's chapter code; all
        /// notes when empty), newest first, and shows them filtered by Keyword.
        /// </summary>
        public void InitNote(string strTbID, string chapterId)
        {
            NoteAllList.Clear();
            NoteList.Clear();
            var list = new UserResourceDataAccess().GetAllNotesByTbIdAndUserID(strTbID, CommonParamter.Instance.LoginUserId, "1");
            if (list == null)
            {
                return;
            }
            foreach (var item in list.Where(n => string.IsNullOrEmpty(chapterId) || (n.OriTreeCode ?? string.Empty).StartsWith(chapterId))
                .OrderByDescending(n => n.ModifyTime))
            {
                try
                {
                    if (string.IsNullOrEmpty(item.NoteContent) && File.Exists(item.FullPath))
                    {
                        item.NoteContent = File.ReadAllText(item.FullPath, Encoding.UTF8);
                    }
                    var color = item.NoteColor;
                    if (!string.IsNullOrWhiteSpace(color))
                    {
                        color = color.Replace("＃", "#");
                        if (!color.StartsWith("#"))
                        {
                            color = "#" + color;
                        }
                    }
                    NoteAllList.Add(new NoteViewModel
                    {
                        Content = TextNoHTML(item.NoteContent),
                        IsNewNote = false,
                        ModifyDate = item.ModifyTime,
                        PageNum = item.PageNum,
                        ResourceID = item.ID,
                        TextbookId = item.Tbid,
                        ChapterId = item.OriTreeCode,
                        ChapterName = item.OriTreeName,
                        Title = item.Title,
                        UserResourceModel = item,
                        SelectColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(string.IsNullOrEmpty(color) ? "#FFFFA500" : color))
                    });
                }
                catch (Exception ex)
                {
                    SELMELIO.Logs.LogHelper.Instance.Error("读取笔记失败！" + ex);
                }
            }
            Search();
        }

        /// <summary>
        /// Shows the notes whose title or text holds Keyword (case ignored); all when it is empty.
        /// </summary>
        public void Search()
        {
            NoteList.Clear();
            foreach (var note in NoteAllList.Where(n => string.IsNullOrEmpty(keyword)
                || (n.Title ?? string.Empty).IndexOf(keyword, StringComparison.CurrentCultureIgnoreCase) >= 0
                || (n.Content ?? string.Empty).IndexOf(keyword, StringComparison.CurrentCultureIgnoreCase) >= 0))
            {
                NoteList.Add(note);
            }
        }

        /// <summary>
        /// The plain text of a note saved by the note editor as HTML: tags dropped, the common
        /// entities decoded and runs of white space made one space.
        /// </summary>
        public static string TextNoHTML(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return string.Empty;
            }
            string text = Regex.Replace(html, @"<(script|style)[^>]*?>.*?</\1>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, @"<[^>]*>", " ");
            text = System.Net.WebUtility.HtmlDecode(text);
            return Regex.Replace(text, @"\s+", " ").Trim();
        }
    }
}
