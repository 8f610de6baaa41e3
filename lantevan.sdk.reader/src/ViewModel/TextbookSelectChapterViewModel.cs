using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using lantevan.sdk.transfer;
using SELMELIO.CalveNix;
using SELMELIO.Data;
using SELMELIO.Models;

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>
    /// The books on this computer (or only the user's activated ones) and the chapter tree of the
    /// book chosen, for picking a book and a chapter.
    /// </summary>
    public class TextbookSelectChapterViewModel : BaseModel
    {
        private ObservableCollection<TextBookInfoModel> mBookLst = new ObservableCollection<TextBookInfoModel>();
        private TextBookInfoModel mSelectBookInfo;
        private ChaptersModelList mChapterList = new ChaptersModelList();
        private ChaptersModel mSelectChapterInfo;

        public ObservableCollection<TextBookInfoModel> BookLst
        {
            get { return mBookLst; }
            set
            {
                mBookLst = value;
                OnPropertyChanged(() => BookLst);
            }
        }

        /// <summary>
        /// Choosing a book shows its chapters.
        /// </summary>
        public TextBookInfoModel SelectBookInfo
        {
            get { return mSelectBookInfo; }
            set
            {
                if (mSelectBookInfo == value)
                {
                    return;
                }
                mSelectBookInfo = value;
                OnPropertyChanged(() => SelectBookInfo);
                SetChapterList(string.Empty);
            }
        }

        /// <summary>
        /// The chapters without a parent (the rest hang below them in SubChaptersList).
        /// </summary>
        public ChaptersModelList ChapterList
        {
            get { return mChapterList; }
            set
            {
                mChapterList = value;
                OnPropertyChanged(() => ChapterList);
            }
        }

        public ChaptersModel SelectChapterInfo
        {
            get { return mSelectChapterInfo; }
            set
            {
                mSelectChapterInfo = value;
                OnPropertyChanged(() => SelectChapterInfo);
            }
        }

        /// <summary>
        /// Lists the books (those of bookIds when given; with isShowActivedBooks only the books the
        /// SDK counts as activated, TransferHelper.CheckBookIsActived) and starts on strTbid and its
        /// chapter strChapterid.
        /// </summary>
        public void InitData(string strTbid, string strChapterid, bool isShowActivedBooks, List<string> bookIds)
        {
            var dataAccess = new TextBookInfoDataAccess();
            var books = (bookIds == null ? dataAccess.GetAllTextBookInfo() : dataAccess.GetModel(bookIds)) ?? new List<TextBookInfoModel>();
            if (isShowActivedBooks)
            {
                books = books.Where(b => TransferHelper.Instance.CheckBookIsActived(b.Id)).ToList();
            }
            BookLst = new ObservableCollection<TextBookInfoModel>(books);
            mSelectBookInfo = BookLst.FirstOrDefault(b => b.Id == strTbid) ?? (string.IsNullOrEmpty(strTbid) ? BookLst.FirstOrDefault() : null);
            OnPropertyChanged(() => SelectBookInfo);
            SetChapterList(strChapterid);
        }

        /// <summary>
        /// Builds the chosen book's chapter tree; the chapter strInitChapterid starts selected.
        /// </summary>
        public void SetChapterList(string strInitChapterid)
        {
            var roots = new ChaptersModelList();
            SelectChapterInfo = null;
            var chapters = mSelectBookInfo == null ? null : new ChaptersDataAccess().GetChaptersByTbId(mSelectBookInfo.Id);
            if (chapters != null)
            {
                var byId = chapters.Where(c => !string.IsNullOrEmpty(c.ID)).GroupBy(c => c.ID).ToDictionary(g => g.Key, g => g.First());
                foreach (var chapter in chapters)
                {
                    ChaptersModel parent;
                    if (!string.IsNullOrEmpty(chapter.PId) && chapter.PId != chapter.ID && byId.TryGetValue(chapter.PId, out parent))
                    {
                        chapter.ParentChapter = parent;
                        if (parent.SubChaptersList == null)
                        {
                            parent.SubChaptersList = new ChaptersModelList();
                        }
                        parent.SubChaptersList.Add(chapter);
                    }
                    else
                    {
                        roots.Add(chapter);
                    }
                    if (!string.IsNullOrEmpty(strInitChapterid) && chapter.ID == strInitChapterid)
                    {
                        chapter.IsSelected = true;
                        SelectChapterInfo = chapter;
                        for (var p = chapter.ParentChapter; p != null; p = p.ParentChapter)
                        {
                            p.IsExpanded = true;
                        }
                    }
                }
            }
            ChapterList = roots;
        }

        /// <summary>
        /// The chapter's id and those of all chapters below it, the chapter first.
        /// </summary>
        public List<string> GetSelectedChapterAndChildIDs(ChaptersModel currentChapter)
        {
            var ids = new List<string>();
            if (currentChapter == null || string.IsNullOrEmpty(currentChapter.ID))
            {
                return ids;
            }
            ids.Add(currentChapter.ID);
            if (currentChapter.SubChaptersList != null)
            {
                foreach (var sub in currentChapter.SubChaptersList)
                {
                    ids.AddRange(GetSelectedChapterAndChildIDs(sub));
                }
            }
            return ids;
        }
    }
}
