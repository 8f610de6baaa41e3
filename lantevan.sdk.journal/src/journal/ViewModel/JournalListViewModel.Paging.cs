using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using lantevan.sdk.reader.View.Controls;
using SELMELIO.Data;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;

namespace lantevan.sdk.journal.ViewModel
{
    /// <summary>
    /// The members the journal list control reads: all journals, those the year and keyword pick,
    /// and the page of them shown.
    /// </summary>
    internal partial class JournalListViewModel
    {
        /// <summary>
        /// Hands the page and the page count to a paging control after each paging.
        /// </summary>
        public delegate void SetPagingControl(int curPageNum, int totlePage);

        /// <summary>
        /// The year list's entry that picks every year.
        /// </summary>
        public const string ALLYEARS = "全部";

        /// <summary>
        /// 0: the list shows the journals as the control pages them.
        /// </summary>
        public int LayoutMode { get; set; }

        public string bookName { get; set; }

        /// <summary>
        /// The journal selected when the list is first shown: the one the user opened last.
        /// </summary>
        public string InitTextbookId { get; set; }

        /// <summary>
        /// Every journal the server listed.
        /// </summary>
        public List<JournalCenterModel> AllTypeData { get; set; }

        /// <summary>
        /// The journals of the selected year whose name holds the keyword.
        /// </summary>
        public List<JournalCenterModel> CurrentTypeData { get; set; }

        /// <summary>
        /// The page shown (BookLst, filled in place).
        /// </summary>
        public ObservableCollection<JournalCenterModel> CurrentPageData
        {
            get { return BookLst; }
        }

        public int SelectPage
        {
            get { return CurPageNum; }
            set { CurPageNum = value; }
        }

        public int PageCount
        {
            get { return TotlePage; }
            set { TotlePage = value; }
        }

        /// <summary>
        /// Reads the journals again (from the server, stored locally) and the years they cover.
        /// </summary>
        public void ReloadAllData()
        {
            lock (rquestLocker)
            {
                ShowWaitingControl = Visibility.Visible;
                InitJournalListData();
                InitComboxData(SelectYear);
                LoadData();
                ShowWaitingControl = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Picks the journals of the selected year whose name holds the keyword.
        /// </summary>
        public List<JournalCenterModel> LoadData()
        {
            string year = SelectYear;
            string key = Keyword;
            CurrentTypeData = AllTypeData.Where(j => (string.IsNullOrEmpty(year) || year == ALLYEARS || j.PeriodicalYear == year)
                && (string.IsNullOrEmpty(key) || (j.Name ?? string.Empty).Contains(key))).ToList();
            ShowNoDataMessage = CurrentTypeData.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            return CurrentTypeData;
        }

        public void Paging()
        {
            Paging(PAGESIZE);
        }

        private void Paging(int pageSize)
        {
            PageCount = (CurrentTypeData.Count + pageSize - 1) / pageSize;
            SelectPage = Math.Max(1, Math.Min(SelectPage, PageCount));
            BookLst.Clear();
            foreach (JournalCenterModel journal in CurrentTypeData.Skip((SelectPage - 1) * pageSize).Take(pageSize))
            {
                BookLst.Add(journal);
            }
            SetPagingControlCallBack?.Invoke(SelectPage, PageCount);
        }

        /// <summary>
        /// Reads the signed-in user's download state of the journals on the page.
        /// </summary>
        public void RefreshAlarmInfo()
        {
            string userId = CommonParamter.Instance.LoginUserId;
            TransferJournalDataAccess transferDA = new TransferJournalDataAccess();
            foreach (JournalCenterModel journal in BookLst)
            {
                TransferJournalModel state = transferDA.GetUserDownloadedJournalData(userId, journal.ID);
                journal.TransState = state?.TransState ?? 0;
                journal.TransProgress = state?.TransProgress ?? 0;
                journal.OpenTextBookTime = state?.OpenTextBookTime;
                journal.ChapterDescription = state == null ? "未下载" : state.TransProgress >= 100 ? "已下载" : "下载中 " + state.TransProgress + "%";
            }
        }

        /// <summary>
        /// Shows the selected textbook item's picture as the cover of the journal with its id.
        /// </summary>
        public void RefreshImageName(TextbookInfo info)
        {
            JournalCenterModel journal = AllTypeData.FirstOrDefault(j => j.ID == info.ID);
            if (journal != null)
            {
                journal.ImageSource = info.ImageName;
                journal.OnPropertyChanged(nameof(journal.ImageSource));
            }
        }
    }
}
