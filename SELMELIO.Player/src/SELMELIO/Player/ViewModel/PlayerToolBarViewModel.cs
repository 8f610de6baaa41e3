/*
 * Holds the state a player toolbar binds to: a visibility flag for each button, expand flags for
 * the left and right sides, text for the previous and next page controls, and a list of page
 * entries with one of them selected. Each setter stores its field and then calls OnPropertyChanged
 * with the property name, except TotalPageNum, which only stores. InitPage rebuilds the page list
 * from a page count and chooses the selected entry. A count below one leaves the earlier list and
 * selection untouched.
 */
using SELMELIO.Logs;
using SELMELIO.Models;
using System.Collections.ObjectModel;
using System.Windows;

namespace SELMELIO.Player.ViewModel
{
    /// <summary>
    /// Every notifying property passes its own name to OnPropertyChanged as a string literal, so
    /// renaming a property also means changing that string.
    /// </summary>
    public class PlayerToolBarViewModel : BaseModel
    {
        #region field

        private bool mIsLeftExpanded;
        private bool mIsRightExpanded;
        /// <summary>
        /// Backing value for TotalPageNum; InitPage neither reads nor writes it, so it keeps
        /// whatever a caller last assigned.
        /// </summary>
        private int mTotalPageNum;
        /// <summary>
        /// Null until InitPage runs with at least one page; after that it refers to an entry of
        /// mLstPageInfo.
        /// </summary>
        private PageInfoModel mSelectPageInfo;

        /// <summary>
        /// These flags all start false and change only when a caller assigns the matching Show
        /// property.
        /// </summary>
        private bool mShowPrevPage;
        private bool mShowPageInfo;
        private bool mShowNextPage;
        private bool mShowCataLog;
        private bool mShowPPt;
        private bool mShowRestore;
        private bool mShowZoomout;
        private bool mShowZoomin;
        private bool mShowSave;
        private bool mShowKeybord;

        /// <summary>
        /// Flags for the window-level buttons, also false until assigned.
        /// </summary>
        private bool mShowClose;
        private bool mShowMinimize;
        private bool mShowMore;
        private bool mShowFold;

        /// <summary>
        /// Text for the previous and next page controls; null until assigned.
        /// </summary>
        private string mPrevPageContent;
        private string mNextPageContent;
        private object objLock = new object();
        /// <summary>
        /// Starts as an empty collection, so LstPageInfo is never null even before InitPage;
        /// InitPage assigns a new instance instead of clearing this one.
        /// </summary>
        private ObservableCollection<PageInfoModel> mLstPageInfo = new ObservableCollection<PageInfoModel>();
        #endregion

        #region property
        public string PrevPageContent
        {
            get { return mPrevPageContent; }
            set { mPrevPageContent = value; OnPropertyChanged("PrevPageContent"); }
        }

        public string NextPageContent
        {
            get { return mNextPageContent; }
            set { mNextPageContent = value; OnPropertyChanged("NextPageContent"); }
        }

        public bool ShowPrevPage
        {
            get { return mShowPrevPage; }
            set { mShowPrevPage = value; OnPropertyChanged("ShowPrevPage"); }
        }

        public bool ShowPageInfo
        {
            get { return mShowPageInfo; }
            set { mShowPageInfo = value; OnPropertyChanged("ShowPageInfo"); }
        }

        public bool ShowNextPage
        {
            get { return mShowNextPage; }
            set { mShowNextPage = value; OnPropertyChanged("ShowNextPage"); }
        }

        public bool ShowCataLog
        {
            get { return mShowCataLog; }
            set { mShowCataLog = value; OnPropertyChanged("ShowCataLog"); }
        }

        public bool ShowPPt
        {
            get { return mShowPPt; }
            set { mShowPPt = value; OnPropertyChanged("ShowPPt"); }
        }

        public bool ShowRestore
        {
            get { return mShowRestore; }
            set { mShowRestore = value; OnPropertyChanged("ShowRestore"); }
        }

        public bool ShowZoomout
        {
            get { return mShowZoomout; }
            set { mShowZoomout = value; OnPropertyChanged("ShowZoomout"); }
        }

        public bool ShowZoomin
        {
            get { return mShowZoomin; }
            set { mShowZoomin = value; OnPropertyChanged("ShowZoomin"); }
        }

        public bool ShowSave
        {
            get { return mShowSave; }
            set { mShowSave = value; OnPropertyChanged("ShowSave"); }
        }

        public bool ShowKeybord
        {
            get { return mShowKeybord; }
            set { mShowKeybord = value; OnPropertyChanged("ShowKeybord"); }
        }

        public bool IsLeftExpanded
        {
            get { return mIsLeftExpanded; }
            set { mIsLeftExpanded = value; OnPropertyChanged("IsLeftExpanded"); }
        }

        public bool IsRightExpanded
        {
            get { return mIsRightExpanded; }
            set { mIsRightExpanded = value; OnPropertyChanged("IsRightExpanded"); }
        }

        /// <summary>
        /// Unlike the other setters, this one does not call OnPropertyChanged, so a bound view is
        /// not told when the value changes.
        /// </summary>
        public int TotalPageNum
        {
            get { return mTotalPageNum; }
            set
            {
                mTotalPageNum = value;
            }
        }

        /// <summary>
        /// Assigning a whole new collection raises LstPageInfo; items added to it afterwards reach
        /// bound views through the collection's own change events.
        /// </summary>
        public ObservableCollection<PageInfoModel> LstPageInfo
        {
            get { return mLstPageInfo; }
            set
            {
                mLstPageInfo = value;
                OnPropertyChanged("LstPageInfo");
            }
        }

        public PageInfoModel SelectPageInfo
        {
            get { return mSelectPageInfo; }
            set { mSelectPageInfo = value; OnPropertyChanged("SelectPageInfo"); }
        }

        public bool ShowClose
        {
            get { return mShowClose; }
            set { mShowClose = value; OnPropertyChanged("ShowClose"); }
        }

        public bool ShowMinimize
        {
            get { return mShowMinimize; }
            set { mShowMinimize = value; OnPropertyChanged("ShowMinimize"); }
        }

        public bool ShowMore
        {
            get { return mShowMore; }
            set { mShowMore = value; OnPropertyChanged("ShowMore"); }
        }

        public bool ShowFold
        {
            get { return mShowFold; }
            set { mShowFold = value; OnPropertyChanged("ShowFold"); }
        }

        #endregion

        #region method

        /// <summary>
        /// 初始化页码列表
        /// </summary>
        /// <param name="totalPage"></param>
        public void InitPage(int totalPage)
        {
            // A zero or negative count returns before anything changes, keeping the previous list
            // and SelectPageInfo.
            if (totalPage < 1)
            {
                return;
            }
            // A new collection is assigned first, so every branch below adds into an empty list
            // and old entries never mix with new ones.
            LstPageInfo = new ObservableCollection<PageInfoModel>();
            // PageIndex is 1-based: one page gives a single entry with PageIndex 1 at position 0.
            if (totalPage == 1)
            {
                PageInfoModel model = new PageInfoModel();
                model.PageIndex = 1;
                this.LstPageInfo.Add(model);
                this.SelectPageInfo = this.LstPageInfo[0];
                return;
            }
            if (totalPage == 2)
            {
                PageInfoModel model = new PageInfoModel();
                model.PageIndex = 1;
                this.LstPageInfo.Add(model);
                PageInfoModel model2 = new PageInfoModel();
                model2.PageIndex = 2;
                this.LstPageInfo.Add(model2);
                this.SelectPageInfo = this.LstPageInfo[0];
                return;
            }
            // Three pages give entries 1, 2 and 3, and the selection is set to the middle entry.
            // Because there is no return here, control falls through to the final block, which
            // moves the selection back to position 0 and raises SelectPageInfo a second time.
            if (totalPage == 3)
            {
                PageInfoModel model = new PageInfoModel();
                model.PageIndex = 1;
                this.LstPageInfo.Add(model);
                PageInfoModel model2 = new PageInfoModel();
                model2.PageIndex = 2;
                this.LstPageInfo.Add(model2);
                PageInfoModel model3 = new PageInfoModel();
                model3.PageIndex = 3;
                this.LstPageInfo.Add(model3);
                this.SelectPageInfo = this.LstPageInfo[1];
            }
            if (totalPage > 3)
            {
                // Example: a totalPage of 5 gives entries with PageIndex 1 to 5 at positions 0 to
                // 4.
                for (int i = 1; i <= totalPage; i++)
                {
                    PageInfoModel pageModel = new PageInfoModel();
                    pageModel.PageIndex = i;
                    this.LstPageInfo.Add(pageModel);
                }
            }
            // For three or more pages the first model is selected.
            if (this.LstPageInfo.Count > 0)
            {
                this.SelectPageInfo = this.LstPageInfo[0];
            }
        }
        #endregion
    }
}
