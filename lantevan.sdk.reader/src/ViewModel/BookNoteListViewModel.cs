/*
 * Loads a user's notes for one textbook, turns each into a NoteViewModel, then filters and pages
 * them for display. InitNote fills NoteAllList with every loaded note in a fixed page-number
 * order. It then narrows a copy by chapter prefix and by Keyword, computes the page count, clamps
 * CurPageNum and copies one page of at most PAGESIZE items into NoteList. SetPagingControlCallBack
 * runs at the end of every call. Keyword and CurPageNum are read during the call, so they must be
 * set first.
 */
namespace lantevan.sdk.reader.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Windows.Media;
    using System.Text;
    using SELMELIO.Models;
    using SELMELIO.CalveNix;
    using SELMELIO.Data;   
    using SELMELIO.SelvaRa.Paramter;

    public class BookNoteListViewModel : BaseModel
    {
        public delegate void SetPagingControl();
        /// <summary>
        /// Invoked from the finally block of InitNote, so it fires after every call, including an
        /// early return or a failed load.
        /// </summary>
        public SetPagingControl SetPagingControlCallBack { get; set; }
        public string TextbookId { get; set; }
        public string ChapterId { get; set; }
        private ObservableCollection<NoteViewModel> mNoteList = new ObservableCollection<NoteViewModel>();
        private ObservableCollection<NoteViewModel> mNoteAllList = new ObservableCollection<NoteViewModel>();
        /// <summary>
        /// 笔记所有列表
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
        /// 当前列表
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

        private string keyword = string.Empty;
        public string Keyword {
            get { return keyword; }
            set
            {
                keyword = value;
                OnPropertyChanged(() => Keyword);
            }
        }

        /// <summary>
        /// One-based page index; InitNote pulls it back to the last page when it is too large.
        /// </summary>
        private int mCurPageNum = 1;
        public int CurPageNum
        {
            get {
                return mCurPageNum;
            }
            set {
                mCurPageNum = value;
                OnPropertyChanged(() => CurPageNum);
            }
        }

        /// <summary>
        /// 分页表格总页数
        /// </summary>
        private int mTotlePage = 0;
        public int TotlePage
        {
            get { return mTotlePage; }
            set
            {
                mTotlePage = value;
                OnPropertyChanged(() => TotlePage);
            }
        }

        public static readonly int PAGESIZE = 12;

        public void InitNote(string strTbID, string chapterId)
        {
            try
            {
                // Checks the TextbookId property, while the query below uses the strTbID argument;
                // returning here still runs the finally block.
                if (string.IsNullOrEmpty(TextbookId))
                {
                    return;
                }
                NoteAllList.Clear();
                NoteList.Clear();

                List<NoteViewModel> lstNoteList = new List<NoteViewModel>();
                // Both lists were just cleared, so this branch runs on every call and notes are
                // reread from the data access layer each time.
                if (NoteAllList == null || NoteAllList.Count == 0)
                {
                    UserResourceDataAccess dataAccess = new UserResourceDataAccess();
                    var list = dataAccess.GetAllNotesByTbIdAndUserID(strTbID, CommonParamter.Instance.LoginUserId, "1");
                    if (list != null)
                    {
                        // Orders notes in three bands, each sorted by page number: 1001 to 1999
                        // first, then 0 to 999, then 3001 to 3999. For example, pages 5, 1500 and
                        // 3500 come out as 1500, 5, 3500; pages outside these bands, such as 1000,
                        // 2500 or negative numbers, are left out.
                        var lstNote1 = list.Where(a => a.PageNum > 1000 && a.PageNum < 2000).OrderBy(a => a.PageNum).ToList();
                        var lstNote2 = list.Where(a => a.PageNum >= 0 && a.PageNum < 1000).OrderBy(a => a.PageNum).ToList();
                        var lstNote3 = list.Where(a => a.PageNum > 3000 && a.PageNum < 4000).OrderBy(a => a.PageNum).ToList();
                        var lstNote = new List<SELMELIO.Models.UserResourceModel>();

                        lstNote.AddRange(lstNote1);
                        lstNote.AddRange(lstNote2);
                        lstNote.AddRange(lstNote3);


                        foreach (var item in lstNote)
                        {
                            var itemNote = new NoteViewModel();
                            if (string.IsNullOrEmpty(item.NoteContent) && File.Exists(item.FullPath))
                            {
                                // A note with no stored content is read from its file as UTF-8 and
                                // cached on the model, so later loads skip the disk; a note whose
                                // file is missing is listed with no content.
                                item.NoteContent = File.ReadAllText(item.FullPath, Encoding.UTF8);
                            }
                            itemNote.Content = NoteListViewModel.TextNoHTML(item.NoteContent);
                            itemNote.IsNewNote = false;
                            itemNote.ModifyDate = item.ModifyTime;
                            itemNote.PageNum = item.PageNum;
                            itemNote.ResourceID = item.ID;
                            itemNote.TextbookId = item.Tbid;
                            itemNote.ChapterId = item.OriTreeCode;//章节ID
                            itemNote.ChapterName = item.OriTreeName;//章节名称
                            itemNote.Title = item.Title;
                            itemNote.UserResourceModel = item;
                            var color = item.NoteColor;
                            // Normalises the stored colour text: a full-width ＃ becomes #, and a
                            // missing # is prepended, so '＃112233' and '112233' both become
                            // '#112233'.
                            if (!string.IsNullOrWhiteSpace(color))
                            {
                                if (color.Contains("＃")) {
                                    color = color.Replace("＃", "#");
                                }
                                if (!color.StartsWith("#")) {
                                    color="#"+ color;
                                }
                            }
                            // Notes without a colour, or with one that does not parse, fall back to
                            // the same orange as the first answer preset.
                            try
                            {
                                itemNote.SelectColor = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(string.IsNullOrEmpty(color) ? "#FFFFA500" : color));
                            }
                            catch (FormatException)
                            {
                                itemNote.SelectColor = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFA500"));
                            }
                            NoteAllList.Add(itemNote);
                        }
                    }
                }
                // Filters work on a copy, so NoteAllList keeps every loaded note.
                lstNoteList = NoteAllList.ToList();

                if (!string.IsNullOrEmpty(chapterId))
                {
                    // Prefix match, so chapter '01' also keeps notes in '0101' and '0102'; a note
                    // with no chapter ID is dropped whenever a chapter is given.
                    lstNoteList = lstNoteList.Where(d => (d.ChapterId ?? string.Empty).StartsWith(chapterId)).ToList();
                }


                // Reads the keyword field and keeps a note when its title or chapter name contains
                // it, ignoring case under the current culture.
                if (!string.IsNullOrEmpty(this.keyword))
                {
                    lstNoteList = lstNoteList.Where(u => (u.Title ?? string.Empty).Contains(this.keyword, StringComparison.CurrentCultureIgnoreCase) ||
                       (u.ChapterName ?? string.Empty).Contains(this.keyword, StringComparison.CurrentCultureIgnoreCase)).ToList();
                }

                // Ceiling division: 25 notes give 25 / 12 = 2 with remainder 1, so 3 pages; 24
                // give exactly 2; no notes give 0. The field is set directly, so no TotlePage
                // change notification is raised here.
                int remain = lstNoteList.Count() % PAGESIZE;
                mTotlePage = remain > 0 ? (lstNoteList.Count() / PAGESIZE + 1) : lstNoteList.Count() / PAGESIZE;
                // When the current page is past the end, moves to the last page, never below 1.
                if (CurPageNum > mTotlePage)
                {
                    // With 3 pages and CurPageNum 5 this sets 3; with no notes it sets 1.
                    CurPageNum = mTotlePage < 1 ? 1 : mTotlePage;
                }
                // Zero-based start index: page 3 starts at (3 - 1) * 12 = 24; a page of 0 or less
                // is read as page 1.
                int start = CurPageNum <= 1 ? 0 : (CurPageNum - 1) * PAGESIZE;
                lstNoteList = lstNoteList.Skip(start).Take(PAGESIZE).ToList();

                 // Items are added to the existing NoteList instance rather than replacing it, so
                 // bindings on that collection see each addition.
                 lstNoteList.ForEach(d => NoteList.Add(d));
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the lists keep whatever was added before the
                // failure.
                SELMELIO.Logs.LogHelper.Instance.Error("读取笔记失败！" + ex);
            }
            finally
            {
                SetPagingControlCallBack?.Invoke();
            }
        }
    }
}
