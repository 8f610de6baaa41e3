/*
 * Holds the state of a paged journal list for a WPF view, filtered by year and keyword: the bound
 * collections, the selection, the paging numbers and the visibility flags, each setter raising a
 * change notification. Loading journals from JournalsDataAccess fills AllTypeData and
 * CurrentTypeData with JournalCenterModel copies and picks the journal the logged-in user opened
 * last. InitData reloads everything and then reapplies the current year and keyword.
 * InitTextbookData sets the filter, loads the data, and only then sets the page and pages it. When
 * no journals exist, the lists are replaced with empty ones and the no-data message is shown.
 */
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
    using lantevan.sdk.reader.View.Controls;
    using lantevan.sdk.dao;
    using SELMELIO.Data;
    using SELMELIO.SelvaRa.Paramter;
    using SELMELIO.LocalDB;
    using System;
    using System.Linq;

    using SELMELIO.Enums;

    internal partial class JournalListViewModel : BaseModel
    {
        #region 属性

        /// <summary>
        /// Stored as object, and SelectBookInfo reads it back with an as cast, so any value that is
        /// not a JournalCenterModel reads back as null.
        /// </summary>
        private object mSelectBookInfo;
        private ObservableCollection<JournalCenterModel> mBookLst;
        private object JournalCenterModels;
        private Visibility mShowNoDataMessage;
        private Visibility mShowWaitingControl;
        private object transFiel;
        /// <summary>
        /// InitComboxData replaces this collection whole instead of editing it, so bindings pick up
        /// the new list through the property's change notification.
        /// </summary>
        private ObservableCollection<string> yearsObservableCollection;
        private int mCurPageNum;
        /// <summary>
        /// Readonly and set to 12 in the constructor, while InitTextbookData takes its own pageSize
        /// argument, also defaulting to 12, so the two must change together to keep one page size.
        /// </summary>
        private readonly int PAGESIZE;
        private int mTotlePage;
        private bool isHasDownloadAccess;
        private bool isShowBookList;
        private object selectYear;
        /// <summary>
        /// Exposed only through SetPagingControlCallBack, whose accessors read and write it without
        /// raising a change notification.
        /// </summary>
        private JournalListViewModel.SetPagingControl mSetPagingControlCallBack;
        /// <summary>
        /// Like selectYear, stored as object and read back through an as string cast, so Keyword
        /// and SelectYear return null for any value that is not a string.
        /// </summary>
        private object keyword;
        /// <summary>
        /// Static, so one list is shared by every instance of this view model.
        /// </summary>
        public static List<JournalVersion> JournalVersions = new List<JournalVersion>();
        /// <summary>
        /// Static, so the same lock object is shared across all instances.
        /// </summary>
        private static object rquestLocker = new object();
        public lantevan.sdk.journal.ViewModel.JournalListViewModel.SetPagingControl SetPagingControlCallBack
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mSetPagingControlCallBack;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mSetPagingControlCallBack = value;
            }
        }

        public ObservableCollection<string> YearsObservableCollection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return yearsObservableCollection;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The setter does not compare against the old value, so assigning the same
                // collection still raises a change notification, and the other notifying setters
                // here behave the same way.
                yearsObservableCollection = value;
                OnPropertyChanged();
            }
        }
        public Visibility ShowNoDataMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mShowNoDataMessage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mShowNoDataMessage = value;
                OnPropertyChanged();
            }
        }
        public Visibility ShowWaitingControl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mShowWaitingControl;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mShowWaitingControl = value;
                OnPropertyChanged();
            }
        }
        public int CurPageNum
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mCurPageNum;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mCurPageNum = value;
                OnPropertyChanged();
            }
        }
        public int TotlePage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mTotlePage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mTotlePage = value;
                OnPropertyChanged();
            }
        }
        public ObservableCollection<JournalCenterModel> BookLst
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mBookLst;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mBookLst = value;
                OnPropertyChanged();
            }
        }
        public JournalCenterModel SelectBookInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mSelectBookInfo as JournalCenterModel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mSelectBookInfo = value;
                OnPropertyChanged();
            }
        }

        public string Keyword
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return keyword as string;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                keyword = value;
                OnPropertyChanged();
            }
        }

        public bool IsHasDownloadAccess
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isHasDownloadAccess;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isHasDownloadAccess = value;
                OnPropertyChanged();
            }
        }
        public bool IsShowBookList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isShowBookList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isShowBookList = value;
                OnPropertyChanged();
            }
        }

        public string SelectYear
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return selectYear as string;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                selectYear = value;
                OnPropertyChanged();
            }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JournalListViewModel()
        {
            // Assigned here because a readonly field can only be set in a constructor or an
            // initializer.
            PAGESIZE = 12;
            // Pages are numbered from 1.
            mCurPageNum = 1;
            mBookLst = new ObservableCollection<JournalCenterModel>();
            yearsObservableCollection = new ObservableCollection<string>();
            AllTypeData = new List<JournalCenterModel>();
            // Both names start out referring to the same list object.
            CurrentTypeData = AllTypeData;
            isHasDownloadAccess = true;
            isShowBookList = true;
            mShowNoDataMessage = Visibility.Collapsed;
            // Hidden rather than Collapsed, so the waiting control keeps its layout space while it
            // is invisible.
            mShowWaitingControl = Visibility.Hidden;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitData()
        {
            // The reload runs before filtering, so the filter works on fresh data, and the current
            // SelectYear and Keyword are passed back in so the user's filter survives the reload.
            ReloadAllData();
            InitTextbookData(SelectYear, Keyword);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitJournalListData()
        {
            JournalsDataAccess journalsDA = new JournalsDataAccess();
            JournalModelList journals = journalsDA.GetAllJournalsInfo();
            // A null or empty result ends loading early, and InitTextbookId keeps whatever value
            // it had.
            if (journals == null || journals.Count == 0)
            {
                ClearBookList();
                return;
            }
            List<JournalCenterModel> all = new List<JournalCenterModel>();
            foreach (JournalModel journal in journals)
            {
                // The stored state is kept when the server's record replaces the stored one.
                journal.State = journalsDA.GetStateByID(journal.ID);
                // Writes the record back with the stored state copied onto it.
                journalsDA.SaveJournal(journal);
                // The JSON round trip copies properties by name into a new JournalCenterModel,
                // drops properties the target type lacks, and leaves the model sharing no
                // reference with the journal.
                JournalCenterModel model = Newtonsoft.Json.JsonConvert.DeserializeObject<JournalCenterModel>(Newtonsoft.Json.JsonConvert.SerializeObject(journal));
                // Set from the journal's Name after the copy, overriding whatever the round trip
                // produced.
                model.ChapterName = journal.Name;
                all.Add(model);
            }
            AllTypeData = all;
            // Both names point to the same list again, which is the unfiltered state.
            CurrentTypeData = all;

            // The journal opened last is the one selected first.
            string userId = CommonParamter.Instance.LoginUserId;
            // With no logged-in user the lookup is skipped; otherwise entries without an
            // OpenTextBookTime are ignored and the rest are sorted on that value as strings, so
            // the greatest string wins.
            TransferJournalModel lastOpened = string.IsNullOrEmpty(userId) ? null : new TransferJournalDataAccess().GetUserDownloadedJournals(userId)
                .Where(j => !string.IsNullOrEmpty(j.OpenTextBookTime)).OrderByDescending(j => j.OpenTextBookTime).FirstOrDefault();
            // Null when nothing matched, so no journal is preselected.
            InitTextbookId = lastOpened?.ID;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitComboxData(string selectedYear = "")
        {
            // Empty years are dropped and duplicates removed, and descending string order puts
            // newer four-digit years first; for example, "2021", "2023", "2023" and "" give
            // "2023", "2021".
            List<string> years = AllTypeData.Select(j => j.PeriodicalYear).Where(y => !string.IsNullOrEmpty(y))
                .Distinct().OrderByDescending(y => y).ToList();
            // The all-years entry always sits at index 0 ahead of the real years, so the list is
            // never empty.
            years.Insert(0, ALLYEARS);
            YearsObservableCollection = new ObservableCollection<string>(years);
            // Falls back to ALLYEARS when the requested year is not in the list, including the
            // default empty string.
            SelectYear = years.Contains(selectedYear) ? selectedYear : ALLYEARS;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitTextbookData(string year = "", string keyword = "", int pageNum = 1, int pageSize = 12)
        {
            // The filter is set before LoadData so loading sees the new year and keyword, and the
            // page is set only afterwards, before Paging applies the page size.
            SelectYear = year;
            Keyword = keyword;
            LoadData();
            // pageNum defaults to 1, so a new filter starts on the first page unless a page number
            // is passed.
            SelectPage = pageNum;
            Paging(pageSize);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearBookList(string keyStr = "")
        {
            // The key string, empty by default, is appended to the informational log line.
            LogHelper.Instance.Info("期刊列表为空" + keyStr);
            // New empty lists replace the data, and AllTypeData and CurrentTypeData again refer to
            // the same object.
            AllTypeData = new List<JournalCenterModel>();
            CurrentTypeData = AllTypeData;
            // Shows the no-data message, and nothing in this method hides it again.
            ShowNoDataMessage = Visibility.Visible;
        }
    }
}
