/*
 * Splits a full list of search hits into pages of 28 display rows, optionally sorted by text or by
 * page index. Callers fill SearchResultList, set the sort flags and CurPageNum, and then call
 * RefreshDisplayUserRes. That method rebuilds ShowSearchResultList on the UI dispatcher and
 * recomputes TotlePage, which in turn shows or hides the paging control. It fires
 * SetPagingControlCallBack whether or not it succeeds. Clear returns every field it touches to the
 * first-page, unsorted, empty state.
 */
using SELMELIO.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace lantevan.sdk.reader.ViewModel
{
    public class TextSearchViewModel : BaseModel
    {
        private int mCurPageNum = 1;
        public EventHandler SetPagingControlCallBack { get; set; }
        /// <summary>
        /// Example: 57 hits give pages of 28, 28 and 1.
        /// </summary>
        private const int PAGESIZE = 28;//每页显示的数量
        /// <summary>
        /// This is an auto-property, so setting it raises no change notice. RefreshDisplayUserRes
        /// and Clear both set it to false.
        /// </summary>
        public bool IsUpdateHighLight { get; set; }
        /// <summary>
        /// TotlePage raises no notice of its own; only PageControlVisibility notifies. A value of 0
        /// collapses the paging control, and any other value makes it visible.
        /// </summary>
        public int TotlePage
        {
            get { return mTotlePage; }
            set
            {
                mTotlePage = value;
                if (mTotlePage == 0)
                {
                    this.PageControlVisibility = System.Windows.Visibility.Collapsed;
                    return;
                }
                this.PageControlVisibility = System.Windows.Visibility.Visible;
            }
        }

        private Visibility mSearchTitleVisibility = Visibility.Collapsed;
        /// <summary>
        /// 搜索结果窗体标题栏的可见性
        /// </summary>
        public Visibility SearchTitleVisibility
        {
            get { return mSearchTitleVisibility; }
            set
            {
                this.mSearchTitleVisibility = value;
                this.OnPropertyChanged(() => this.SearchTitleVisibility);
            }
        }

        /// <summary>
        /// Both lists are emptied in place rather than replaced, so existing bindings keep the same
        /// collection instances. With all four sort flags false, the next refresh keeps the
        /// original order. SearchTitleVisibility is left as it is.
        /// </summary>
        internal void Clear()
        {
            CurPageNum = 1;
            TotlePage = 0;
            ShowSearchResultList.Clear();
            SearchResultList.Clear();
            HandledTextInput = "";
            IsUpdateHighLight = false;
            TitleSortAsc = false;
            TitleSortDesc = false;
            PosSortAsc = false;
            PosSortDesc = false;
            TextInput = "";
            ResultCount = 0;
        }

        private Visibility mPageControlVisibility = Visibility.Collapsed;
        public Visibility PageControlVisibility
        {
            get { return mPageControlVisibility; }
            // The setter is private, so PageControlVisibility changes only through the TotlePage
            // setter.
            private set
            {
                this.mPageControlVisibility = value;
                this.OnPropertyChanged(() => this.PageControlVisibility);

            }
        }
        /// <summary>
        /// CurPageNum is 1-based, and RefreshDisplayUserRes treats any value of 1 or less as the
        /// first page. It is not checked against TotlePage, so a page past the end yields an empty
        /// display list.
        /// </summary>
        public int CurPageNum
        {
            get { return mCurPageNum; }
            set
            {
                this.mCurPageNum = value;
                this.OnPropertyChanged(() => this.CurPageNum);
            }
        }

        /// <summary>
        /// RefreshDisplayUserRes checks the sort flags in a fixed order: TitleSortAsc,
        /// TitleSortDesc, PosSortAsc, then PosSortDesc. The first true flag wins, and no setter
        /// clears the other flags.
        /// </summary>
        private bool mTitleSortAsc;
        /// <summary>
        /// 标题列升序
        /// </summary>
        public bool TitleSortAsc
        {
            get { return mTitleSortAsc; }
            set
            {
                this.mTitleSortAsc = value;
                this.OnPropertyChanged(() => this.TitleSortAsc);
            }
        }

        private bool mTitleSortDesc;
        /// <summary>
        /// 标题列降序
        /// </summary>
        public bool TitleSortDesc
        {
            get { return mTitleSortDesc; }
            set
            {
                this.mTitleSortDesc = value;
                this.OnPropertyChanged(() => this.TitleSortDesc);
            }
        }

        private bool mPosSortAsc;
        /// <summary>
        /// 位置列升序
        /// </summary>
        public bool PosSortAsc
        {
            get { return mPosSortAsc; }
            set 
            {
                this.mPosSortAsc = value;
                this.OnPropertyChanged(() => this.PosSortAsc);
            }
        }

        private bool mPosSortDesc;
        /// <summary>
        /// 位置列降序
        /// </summary>
        public bool PosSortDesc
        {
            get { return mPosSortDesc; }
            set 
            {
                this.mPosSortDesc = value;
                this.OnPropertyChanged(() => this.PosSortDesc);
            }
        }

        private string mTextInput;
        public string TextInput
        {
            get { return mTextInput; }
            set 
            {
                this.mTextInput = value;
                this.OnPropertyChanged(() => this.TextInput);

            }
        }

        private string mHandledTextInput;
        public string HandledTextInput
        {
            get { return mHandledTextInput; }
            set
            {
                this.mHandledTextInput = value;
                this.OnPropertyChanged(() => this.HandledTextInput);

            }
        }

        private int mResultCount;
        /// <summary>
        /// 总结果数量
        /// </summary>
        public int ResultCount
        {
            get { return mResultCount; }
            set
            {
                this.mResultCount = value;
                this.OnPropertyChanged(() => this.ResultCount);

            }
        }

        /// <summary>
        /// ShowSearchResultList holds only the current page. RefreshDisplayUserRes writes the
        /// backing field directly, so recreating it there raises no property notice.
        /// </summary>
        private ObservableCollection<PDFTextSearchResult> mShowSearchResultList = new ObservableCollection<PDFTextSearchResult>();
        /// <summary>
        /// 要在列表中展示的搜索结果
        /// </summary>
        public ObservableCollection<PDFTextSearchResult> ShowSearchResultList
        {
            get { return mShowSearchResultList; }
            set
            {
                this.mShowSearchResultList = value;
                this.OnPropertyChanged(() => this.ShowSearchResultList);

            }
        }

        private int mTotlePage;

        /// <summary>
        /// 切换显示用户汇总列表
        /// </summary>
        public void RefreshDisplayUserRes()
        {
            try
            {
                // Dispatcher.Invoke is synchronous, so the old rows are gone before any new row is
                // added below.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (mShowSearchResultList == null)
                    {
                        mShowSearchResultList = new ObservableCollection<PDFTextSearchResult>();
                    }
                    else
                    {
                        mShowSearchResultList.Clear();
                    }
                }));
                // When there are no hits, the method returns after clearing the rows and leaves
                // TotlePage at its previous value; the finally block still fires the callback.
                if (mSearchResultList == null || mSearchResultList.Count == 0)
                {
                    return;
                }
                // Sorting this copy leaves the order of SearchResultList itself untouched.
                var lstUserResTemp = mSearchResultList.ToList();
                if (TitleSortAsc)
                {
                    // OrderBy is a stable sort, so hits with equal keys keep their original
                    // relative order.
                    lstUserResTemp = lstUserResTemp.OrderBy(a => a.Text).ToList<PDFTextSearchResult>();
                }
                else if (TitleSortDesc)
                {
                    lstUserResTemp = lstUserResTemp.OrderByDescending(a => a.Text).ToList<PDFTextSearchResult>();
                }
                else if (PosSortAsc)
                {
                    lstUserResTemp = lstUserResTemp.OrderBy(a => a.TextPageIndex).ToList<PDFTextSearchResult>();
                }
                else if (PosSortDesc)
                {
                    lstUserResTemp = lstUserResTemp.OrderByDescending(a => a.TextPageIndex).ToList<PDFTextSearchResult>();
                }
                // This is a ceiling division: 57 % 28 = 1, so 57 / 28 + 1 = 3 pages, while 56 hits
                // give exactly 2 pages.
                int remainder = lstUserResTemp.Count() % PAGESIZE;
                TotlePage = remainder > 0 ? lstUserResTemp.Count() / PAGESIZE + 1 : lstUserResTemp.Count() / PAGESIZE;
                // Example: page 3 skips (3 - 1) * 28 = 56 hits, and Take then returns hits 57 to
                // 84 of the sorted list.
                int skipCount = (this.CurPageNum <= 1) ? 0 : (this.CurPageNum - 1) * PAGESIZE;
                lstUserResTemp = lstUserResTemp.Skip(skipCount).Take(PAGESIZE).ToList();
                if (lstUserResTemp != null)
                {
                    // Rows are added on the UI dispatcher, and IsUpdateHighLight is reset in the
                    // same action, after the new rows are in.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        foreach (var item in lstUserResTemp)
                        {
                            this.ShowSearchResultList.Add(item);
                        }
                        IsUpdateHighLight = false;
                    }));
                }
            }
            finally
            {
                // The callback runs even on an early return or an exception, and it passes null
                // for both sender and args.
                this.SetPagingControlCallBack?.Invoke(null, null);
            }
        }

        /// <summary>
        /// SearchResultList is the full, unpaged set of hits that each refresh reads from.
        /// ResultCount is not derived from it here.
        /// </summary>
        private ObservableCollection<PDFTextSearchResult> mSearchResultList = new ObservableCollection<PDFTextSearchResult>();
        public ObservableCollection<PDFTextSearchResult> SearchResultList
        {
            get { return mSearchResultList; }
            set
            {
                this.mSearchResultList = value;
                this.OnPropertyChanged(() => this.SearchResultList);

            }
        }
    }
}
