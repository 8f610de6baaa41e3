using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using SELMELIO.CalveNix;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.DataAccess;
using SELMELIO.ZalreMex.Enums;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.Paramter;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// View-model of the "my resources" list (MyResourcesControl). The whole list of the user's
    /// resources is loaded into AllMyUserResesList (local database merged with the cloud list by
    /// UserResourcesManager.GetUserResList); the grid shows one page of it, filtered by keyword,
    /// resource type and chapter and sorted by the active sort flag.
    /// PosType after the merge: 1 (NORMAL) only local, 2 (ADD) only in the cloud, 3 (UPDATE)
    /// local and in the cloud.
    /// </summary>
    public class MyResesViewModel : BaseModel
    {
        /// <summary>Rows on one page of the grid.</summary>
        public const int PageSize = 20;

        private readonly UserResourceDataAccess mUserResDA = new UserResourceDataAccess();

        public MyResesViewModel()
        {
            AllMyUserResesList = new List<UserResourceModel>();
            mMyUserResourcesList = new ObservableCollection<UserResourceModel>();
            LstZyLx = new List<ZyTypeModel>();
            LstCurChapterID = new List<string>();
            Keyword = string.Empty;
            CurBookID = string.Empty;
            CurPageNum = 1;
        }

        #region list state
        /// <summary>Every resource of the user for the current book (or all books).</summary>
        public List<UserResourceModel> AllMyUserResesList { get; set; }

        private ObservableCollection<UserResourceModel> mMyUserResourcesList;
        /// <summary>The rows of the current page.</summary>
        public ObservableCollection<UserResourceModel> MyUserResourcesList
        {
            get { return mMyUserResourcesList; }
            set { mMyUserResourcesList = value; OnPropertyChanged(() => MyUserResourcesList); }
        }

        /// <summary>Resource type radio buttons; the checked one with a non-empty Id filters Zylx.</summary>
        public List<ZyTypeModel> LstZyLx { get; set; }
        /// <summary>Chapters the list is limited to; empty means all chapters.</summary>
        public List<string> LstCurChapterID { get; set; }
        public string CurBookID { get; set; }
        public string Keyword { get; set; }
        public int CurPageNum { get; set; }
        public int TotlePage { get; set; }
        public bool IsOnLine { get; set; }
        public MyResourceParamter MyResParamter { get; set; }
        /// <summary>Called (on the UI thread) after each refresh so the view updates its pager.</summary>
        public SetPagingControl SetPagingControlCallBack { get; set; }

        private bool mIsDrag;
        public bool IsDrag
        {
            get { return mIsDrag; }
            set { mIsDrag = value; OnPropertyChanged(() => IsDrag); }
        }

        private bool mShowNoDataMessage;
        public bool ShowNoDataMessage
        {
            get { return mShowNoDataMessage; }
            set { mShowNoDataMessage = value; OnPropertyChanged(() => ShowNoDataMessage); }
        }

        private bool mIsAllChecked;
        /// <summary>The header check box; setting it checks or unchecks every row of the page.</summary>
        public bool IsAllChecked
        {
            get { return mIsAllChecked; }
            set
            {
                mIsAllChecked = value;
                if (MyUserResourcesList != null)
                {
                    foreach (var item in MyUserResourcesList)
                    {
                        item.IsChecked = value;
                    }
                }
                OnPropertyChanged(() => IsAllChecked);
            }
        }
        #endregion

        #region sort flags
        private bool mTitleSortAsc, mTitleSortDesc, mPosSortAsc, mPosSortDesc, mSizeSortAsc, mSizeSortDesc;
        public bool TitleSortAsc { get { return mTitleSortAsc; } set { mTitleSortAsc = value; OnPropertyChanged(() => TitleSortAsc); } }
        public bool TitleSortDesc { get { return mTitleSortDesc; } set { mTitleSortDesc = value; OnPropertyChanged(() => TitleSortDesc); } }
        public bool PosSortAsc { get { return mPosSortAsc; } set { mPosSortAsc = value; OnPropertyChanged(() => PosSortAsc); } }
        public bool PosSortDesc { get { return mPosSortDesc; } set { mPosSortDesc = value; OnPropertyChanged(() => PosSortDesc); } }
        public bool SizeSortAsc { get { return mSizeSortAsc; } set { mSizeSortAsc = value; OnPropertyChanged(() => SizeSortAsc); } }
        public bool SizeSortDesc { get { return mSizeSortDesc; } set { mSizeSortDesc = value; OnPropertyChanged(() => SizeSortDesc); } }
        #endregion

        /// <summary>Checks the "all" type (empty Id) and unchecks the others.</summary>
        public void InitZyLxSelectState()
        {
            foreach (var zylx in LstZyLx)
            {
                zylx.IsChecked = string.IsNullOrEmpty(zylx.Id);
            }
        }

        /// <summary>
        /// Loads the whole list again (local database merged with the cloud when online) and shows
        /// the current page. Runs on a worker thread.
        /// </summary>
        public void ReloadUserResources()
        {
            var lst = UserResourcesManager.Instance.GetUserResList(IsOnLine, CommonParamter.Instance.LoginUserId, CurBookID, false);
            AllMyUserResesList = lst ?? new List<UserResourceModel>();
            RefreshDisplayUserRes();
        }

        /// <summary>Puts a resource just created or imported at the head of the list.</summary>
        public void InsertNewUserResource(UserResourceModel userRes)
        {
            if (userRes == null)
            {
                return;
            }
            AllMyUserResesList.RemoveAll(a => a.ID == userRes.ID);
            AllMyUserResesList.Insert(0, userRes);
        }

        /// <summary>The rows of the current page that are checked.</summary>
        public List<UserResourceModel> GetCheckedUserResMdls()
        {
            return MyUserResourcesList?.Where(a => a.IsChecked).ToList() ?? new List<UserResourceModel>();
        }

        /// <summary>
        /// The filtered and sorted list (keyword in the title, checked resource type, chapter
        /// taken from the first field of OriTreePos).
        /// </summary>
        public List<UserResourceModel> GetFilteredUserReses()
        {
            IEnumerable<UserResourceModel> query = AllMyUserResesList ?? new List<UserResourceModel>();
            if (!string.IsNullOrEmpty(Keyword))
            {
                query = query.Where(a => a.Title != null && a.Title.IndexOf(Keyword, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            var zylx = LstZyLx.FirstOrDefault(a => a.IsChecked && !string.IsNullOrEmpty(a.Id));
            if (zylx != null)
            {
                query = query.Where(a => a.Zylx == zylx.Id || a.ZyLxZhpt == zylx.Id);
            }
            if (LstCurChapterID.Count > 0)
            {
                query = query.Where(a => LstCurChapterID.Contains(GetChapterId(a)) || LstCurChapterID.Contains(a.OriTreeCode));
            }

            if (TitleSortAsc) query = query.OrderBy(a => a.Title, StringComparer.CurrentCulture);
            else if (TitleSortDesc) query = query.OrderByDescending(a => a.Title, StringComparer.CurrentCulture);
            else if (PosSortAsc) query = query.OrderBy(a => a.PosType);
            else if (PosSortDesc) query = query.OrderByDescending(a => a.PosType);
            else if (SizeSortAsc) query = query.OrderBy(a => a.FileSize);
            else if (SizeSortDesc) query = query.OrderByDescending(a => a.FileSize);
            return query.ToList();
        }

        /// <summary>
        /// Works out the pages of the filtered list, shows the current one (clamped to the last
        /// page) and calls SetPagingControlCallBack.
        /// </summary>
        public void RefreshDisplayUserRes()
        {
            var lst = GetFilteredUserReses();
            TotlePage = (lst.Count + PageSize - 1) / PageSize;
            if (CurPageNum > TotlePage) CurPageNum = TotlePage;
            if (CurPageNum < 1) CurPageNum = 1;
            var page = lst.Skip((CurPageNum - 1) * PageSize).Take(PageSize).ToList();

            Action show = () =>
            {
                foreach (var item in page)
                {
                    item.IsChecked = false;
                }
                mIsAllChecked = false;
                OnPropertyChanged(() => IsAllChecked);
                MyUserResourcesList = new ObservableCollection<UserResourceModel>(page);
                SetPagingControlCallBack?.Invoke();
            };
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                show();
            }
            else
            {
                dispatcher.Invoke(show);
            }
        }

        /// <summary>
        /// Deletes resources: the local file and database record always, and, when delToCloud is
        /// set, the cloud copy of those that are in the cloud (PosType 2 or 3). Resources that stay
        /// in the cloud after a local-only delete become cloud-only (PosType 2).
        /// </summary>
        public void DeleteUserResource(List<UserResourceModel> lstUserRes, bool delToCloud)
        {
            if (lstUserRes == null || lstUserRes.Count == 0)
            {
                return;
            }
            var cloudIds = new List<string>();
            foreach (var res in lstUserRes)
            {
                bool inCloud = res.PosType == (int)SyncActionEnum.ADD || res.PosType == (int)SyncActionEnum.UPDATE;
                try
                {
                    if (!string.IsNullOrEmpty(res.FullPath) && File.Exists(res.FullPath))
                    {
                        File.Delete(res.FullPath);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("删除资源文件失败：" + ex.Message);
                }
                mUserResDA.TrueDelUserResources(res.ID);
                if (inCloud)
                {
                    if (delToCloud)
                    {
                        cloudIds.Add(res.ID);
                    }
                    else
                    {
                        res.PosType = (int)SyncActionEnum.ADD;
                    }
                }
            }
            if (cloudIds.Count > 0)
            {
                // Same address the reader (lantevan.sdk.reader) uses to remove user resources on the server.
                if (!WebRequestHelper.WebSubmitDataRequest(string.Format("resuser/remove.json?id={0}", string.Join(",", cloudIds))))
                {
                    LogHelper.Instance.Error("删除云端资源失败：" + string.Join(",", cloudIds));
                }
            }
        }

        /// <summary>
        /// Compares each checked resource with its cloud copy (TransferListDataAccess.GetUserResList
        /// for one resource): fills the resources to upload and to download, and the ids of records
        /// that are neither in the cloud nor on the disk any more. Returns false when nothing needs
        /// doing.
        /// </summary>
        public bool ConfirmExistSyncUserResources(List<UserResourceModel> checkedUserReses,
            ref List<UserResourceModel> lstUpload, ref List<UserResourceModel> lstDownload, ref List<string> lstDeleteIds)
        {
            if (checkedUserReses == null)
            {
                return false;
            }
            var transferDA = new TransferListDataAccess();
            string userId = CommonParamter.Instance.LoginUserId;
            foreach (var res in checkedUserReses)
            {
                var tuple = transferDA.GetUserResList(userId, res.Tbid, res.ID);
                if (tuple == null)
                {
                    continue;
                }
                foreach (var up in tuple.Item1)
                {
                    if (!lstUpload.Any(a => a.ID == up.ID)) lstUpload.Add(up);
                }
                foreach (var down in tuple.Item2)
                {
                    if (!lstDownload.Any(a => a.ID == down.ID)) lstDownload.Add(down);
                }
                if (tuple.Item1.Count == 0 && tuple.Item2.Count == 0 && res.PosType == (int)SyncActionEnum.ADD
                    && (string.IsNullOrEmpty(res.FullPath) || !File.Exists(res.FullPath)))
                {
                    lstDeleteIds.Add(res.ID);
                }
            }
            return lstUpload.Count > 0 || lstDownload.Count > 0 || lstDeleteIds.Count > 0;
        }

        private static string GetChapterId(UserResourceModel res)
        {
            if (string.IsNullOrEmpty(res.OriTreePos))
            {
                return string.Empty;
            }
            return res.OriTreePos.Split(',')[0];
        }
    }
}
