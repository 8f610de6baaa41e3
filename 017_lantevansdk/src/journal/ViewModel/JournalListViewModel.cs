using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using SELMELIO.Controls;

namespace lantevan.sdk.journal.ViewModel
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;

    using SELMELIO.Controls;
    using SELMELIO.Logs;
    using SELMELIO.Models;
    using SELMELIO.Utilities;
    using SELMELIO.DataAnalytics;
    using SELMELIO.Windows;
    using lantevan.sdk.models;
    using lantevan.sdk.utility;
    using lantevan.sdk.journal.Common;
    using lantevan.sdk.reader.BookHistory;
    using lantevan.sdk.reader.model;
    using SELMELIO.LocalDB;
    using System.Windows.Forms;

    using SELMELIO.LocalDB.DAO.Download;
    using SELMELIO.Enums;

    internal partial class JournalListViewModel : BaseModel
    {
        #region 属性

        private object mSelectBookInfo;
        private ObservableCollection<JournalCenterModel> mBookLst;
        private object JournalCenterModels;
        private Visibility mShowNoDataMessage;
        private Visibility mShowWaitingControl;
        private object transFiel;
        private ObservableCollection<string> yearsObservableCollection;
        private int mCurPageNum;
        /// <summary>
        /// Readonly, so it can only be assigned in a field initializer or the constructor and stays
        /// fixed once the object exists.
        /// </summary>
        private readonly int PAGESIZE;
        private int mTotlePage;
        private bool isHasDownloadAccess;
        private bool isShowBookList;
        private object selectYear;
        /// <summary>
        /// Holds the delegate that the paging control is wired through; the public property below
        /// is the access point for it.
        /// </summary>
        private JournalListViewModel.SetPagingControl mSetPagingControlCallBack;
        private object keyword;
        /// <summary>
        /// Static and shared by all instances; whatever one screen adds is seen by the others for
        /// the life of the process.
        /// </summary>
        public static List<JournalVersion> JournalVersions = new List<JournalVersion>();
        /// <summary>
        /// Static, so a lock taken on it serializes requests across every instance of this view
        /// model, not just one screen.
        /// </summary>
        private static object rquestLocker = new object();
        public lantevan.sdk.journal.ViewModel.JournalListViewModel.SetPagingControl SetPagingControlCallBack
        {
            // NoInlining keeps the JIT from folding these accessors into callers, so each one
            // remains a real call frame that shows in stack traces and profiler output.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public ObservableCollection<string> YearsObservableCollection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public Visibility ShowNoDataMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(Visibility);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public Visibility ShowWaitingControl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(Visibility);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public int CurPageNum
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public int TotlePage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public ObservableCollection<JournalCenterModel> BookLst
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public JournalCenterModel SelectBookInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public string Keyword
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public bool IsHasDownloadAccess
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns true here, so bindings on this flag see download access as granted.
                return true;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public bool IsShowBookList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns true here, so bindings on this flag see the list as shown.
                return true;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Typed as string while the backing field is object, so values bound through here are
        /// strings.
        /// </summary>
        public string SelectYear
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JournalListViewModel()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitData()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitJournalListData()
        {
        }

        /// <summary>
        /// An empty string is the default when no year is passed in.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitComboxData(string selectedYear = "")
        {
        }

        /// <summary>
        /// Page numbers count from 1. With the defaults, page 1 at size 12 covers items 1 to 12,
        /// and page 3 covers items 25 to 36. Empty year and keyword strings are the defaults when
        /// no filter is passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitTextbookData(string year = "", string keyword = "", int pageNum = 1, int pageSize = 12)
        {
        }

        /// <summary>
        /// The optional key string defaults to empty when the caller gives none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearBookList(string keyStr = "")
        {
        }
    }
}
