/*
 * Keeps the bindable state for a player overlay: button visibility flags, left and right expand
 * flags, previous and next page text, a list of page numbers and a selected value. Each setter
 * stores its field and calls OnPropertyChanged with the property name, except TotalPageNum, which
 * only stores. InitPage fills LstPage with the numbers 1 through the page count. Whenever the
 * count is one or more, SelectPage ends at 0.
 */
using SELMELIO.Logs;
using SELMELIO.Models;
using System.Collections.ObjectModel;

namespace SELMELIO.Player.ViewModel
{
    public class PlayersOverlayViewModel : BaseModel
    {
        private bool mIsLeftExpanded;
        private bool mIsRightExpanded;
        private int mTotalPageNum;
        /// <summary>
        /// Null until InitPage runs with a count of at least one, so any code that reads LstPage
        /// before then must allow for null.
        /// </summary>
        private ObservableCollection<int> mLstPage;
        /// <summary>
        /// InitPage sets this only to 0 or 1. Those values match positions in LstPage, not the page
        /// numbers it holds, because the page numbers start at 1.
        /// </summary>
        private int mSelectPage;

        private bool mShowPrevPage;
        private bool mShowPageInfo;
        private bool mShowNextPage;
        private bool mShowCataLog;
        private bool mShowPPt;
        private bool mShowRestore;
        private bool mShowZoomout;
        private bool mShowZoomin;
        private bool mShowSave;

        private string mPrevPageContent;
        private string mNextPageContent;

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
        /// This setter does not call OnPropertyChanged, and InitPage leaves the value untouched.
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
        /// Assigning a new collection raises LstPage; the Add calls that follow notify bound views
        /// through the collection itself.
        /// </summary>
        public ObservableCollection<int> LstPage
        {
            get { return mLstPage; }
            set
            {
                mLstPage = value;
                OnPropertyChanged("LstPage");
            }
        }

        public int SelectPage
        {
            get { return mSelectPage; }
            set { mSelectPage = value; OnPropertyChanged("SelectPage"); }
        }

        /// <summary>
        /// 初始化页码列表
        /// </summary>
        /// <param name="totalPage"></param>
        public void InitPage(int totalPage)
        {
            // Counts below one return early and leave LstPage, which may still be null, and
            // SelectPage as they were.
            if (totalPage < 1)
            {
                return;
            }
            // A new collection is created before any branch adds to it, so numbers from an earlier
            // call never remain.
            this.LstPage = new ObservableCollection<int>();
            if (totalPage == 1)
            {
                this.LstPage.Add(1);
                this.SelectPage = 0;
                return;
            }
            if (totalPage == 2)
            {
                this.LstPage.Add(1);
                this.LstPage.Add(2);
                this.SelectPage = 0;
                return;
            }
            // For three pages, SelectPage is set to 1 here, but the branch does not return, so the
            // last statement overwrites it with 0 and SelectPage is raised twice.
            if (totalPage == 3)
            {
                this.LstPage.Add(1);
                this.LstPage.Add(2);
                this.LstPage.Add(3);
                this.SelectPage = 1;
            }
            else
            {
                // Example: a totalPage of 4 gives LstPage the numbers 1, 2, 3 and 4.
                for (int i = 1; i <= totalPage; i++)
                {
                    this.LstPage.Add(i);
                }
            }
            // Reached for exactly three pages, and for more than three with LstPage holding every page;
            // both end with SelectPage 0.
            this.SelectPage = 0;
        }
    }
}
