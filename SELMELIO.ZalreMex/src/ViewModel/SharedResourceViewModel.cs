using SELMELIO.ZaldeNix;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// 资源中心: searches the shared resources of a book's chapters (by kind, format and keyword,
    /// sorted by one column) page by page through api/index.php?service=Student.GetShareResList,
    /// and hands the page count to the pager through SetPageCntCallback.
    /// </summary>
    public class SharedResourceViewModel : BaseModel
    {
        /// <summary>
        /// Every request asks for 10 rows a page.
        /// </summary>
        private const int PAGE_SIZE = 10;
        private int mCurrentPage;
        private int mTotalPages;
        private string mFlashResImage;

        private bool mTitleSortAsc;
        public bool TitleSortAsc
        {
            get { return mTitleSortAsc; }
            set { SetProperty(ref mTitleSortAsc, value); }
        }

        private bool mTitleSortDesc;
        public bool TitleSortDesc
        {
            get { return mTitleSortDesc; }
            set { SetProperty(ref mTitleSortDesc, value); }
        }

        private bool mFormatSortAsc;
        public bool FormatSortAsc
        {
            get { return mFormatSortAsc; }
            set { SetProperty(ref mFormatSortAsc, value); }
        }

        private bool mFormatSortDesc;
        public bool FormatSortDesc
        {
            get { return mFormatSortDesc; }
            set { SetProperty(ref mFormatSortDesc, value); }
        }

        private bool mResSizeSortAsc;
        public bool ResSizeSortAsc
        {
            get { return mResSizeSortAsc; }
            set { SetProperty(ref mResSizeSortAsc, value); }
        }

        private bool mResSizeSortDesc;
        public bool ResSizeSortDesc
        {
            get { return mResSizeSortDesc; }
            set { SetProperty(ref mResSizeSortDesc, value); }
        }

        private bool mScoreSortAsc;
        public bool ScoreSortAsc
        {
            get { return mScoreSortAsc; }
            set { SetProperty(ref mScoreSortAsc, value); }
        }

        private bool mScoreSortDesc;
        public bool ScoreSortDesc
        {
            get { return mScoreSortDesc; }
            set { SetProperty(ref mScoreSortDesc, value); }
        }

        private bool mTimeSortAsc;
        public bool TimeSortAsc
        {
            get { return mTimeSortAsc; }
            set { SetProperty(ref mTimeSortAsc, value); }
        }

        private bool mTimeSortDesc;
        public bool TimeSortDesc
        {
            get { return mTimeSortDesc; }
            set { SetProperty(ref mTimeSortDesc, value); }
        }

        private bool mApplicationTypeSortAsc;
        public bool ApplicationTypeSortAsc
        {
            get { return mApplicationTypeSortAsc; }
            set { SetProperty(ref mApplicationTypeSortAsc, value); }
        }

        private bool mApplicationTypeSortDesc;
        public bool ApplicationTypeSortDesc
        {
            get { return mApplicationTypeSortDesc; }
            set { SetProperty(ref mApplicationTypeSortDesc, value); }
        }

        public SharedResDataModelList SharedResList { get; } = new SharedResDataModelList();

        public ObservableCollection<ZyTypeModel> LstZynrlx { get; } = new ObservableCollection<ZyTypeModel>();

        public ObservableCollection<ZyTypeModel> LstZygs { get; } = new ObservableCollection<ZyTypeModel>();

        public List<string> LstChapterId { get; set; } = new List<string>();

        public string TextBookId { get; set; }

        public string UserId { get; set; }

        /// <summary>
        /// 搜索关键字
        /// </summary>
        public string Keyword { get; set; }

        /// <summary>
        /// 只看云端资源（否则看共享资源）
        /// </summary>
        public bool IsCloudRes
        {
            get { return mIsCloudRes; }
            set { SetProperty(ref mIsCloudRes, value); }
        }

        private bool mIsCloudRes;

        /// <summary>
        /// Called with (total pages, current page) after each search; its bool result is ignored.
        /// </summary>
        public Func<int, int, bool> SetPageCntCallback { get; set; }

        public int CurrentPage
        {
            get { return mCurrentPage; }
            set { SetProperty(ref mCurrentPage, value); }
        }

        public int TotalPages
        {
            get { return mTotalPages; }
            set { SetProperty(ref mTotalPages, value); }
        }

        /// <summary>
        /// 下载时飞入动画的图标
        /// </summary>
        public string FlashResImage
        {
            get { return mFlashResImage; }
            set { SetProperty(ref mFlashResImage, value); }
        }

        /// <summary>
        /// 回到第一页、按时间倒序，重新搜索
        /// </summary>
        public void InitData()
        {
            // Every other sort flag must be cleared because GetSort takes the first set column in
            // a fixed order. A leftover title or format flag would override the time sort.
            TitleSortAsc = TitleSortDesc = FormatSortAsc = FormatSortDesc = ResSizeSortAsc = ResSizeSortDesc = false;
            ScoreSortAsc = ScoreSortDesc = TimeSortAsc = ApplicationTypeSortAsc = ApplicationTypeSortDesc = false;
            TimeSortDesc = true;
            Keyword = string.Empty;
            CurrentPage = 1;
            TotalPages = 0;
            // The search runs synchronously on the caller's thread.
            SearchResListData();
        }

        /// <summary>
        /// 切换云端与共享资源: IsCloudRes follows the "云资源" radio button (bound); the list goes
        /// back to the first page, and the caller searches again.
        /// </summary>
        public void SetResTypeState()
        {
            // Only the page is reset; nothing is fetched here.
            CurrentPage = 1;
        }

        public void SearchResListData()
        {
            try
            {
                // Only the first checked kind and format are sent, "" when none is checked. A null
                // chapter list is sent as "". A page of 0 or less is sent as 1.
                var parameters = new Dictionary<string, string>
                {
                    ["tbid"] = TextBookId,
                    ["userid"] = UserId,
                    ["chapterids"] = string.Join(",", LstChapterId ?? new List<string>()),
                    ["zynrlx"] = LstZynrlx.FirstOrDefault(t => t.IsChecked)?.Id ?? string.Empty,
                    ["zygs"] = LstZygs.FirstOrDefault(t => t.IsChecked)?.Id ?? string.Empty,
                    ["keyword"] = Keyword ?? string.Empty,
                    ["restype"] = IsCloudRes ? ApplicationConsts.CLOUD_RES_TYPE : ApplicationConsts.SHARED_RES_TYPE,
                    ["sort"] = GetSort(),
                    ["page"] = Math.Max(1, CurrentPage).ToString(),
                    ["pagesize"] = PAGE_SIZE.ToString()
                };
                string json = WebRequestHelper.HttpPostRequest("api/index.php?service=Student.GetShareResList", parameters);
                var result = JsonConvert.DeserializeObject<SharedResListResultModel>(json);
                // Cleared only after a reply was parsed. An exception in the request or parsing
                // keeps the old rows and page count, while a null reply empties the list with 0
                // pages.
                SharedResList.Clear();
                foreach (var item in result?.SharedResDataModelList ?? new SharedResDataModelList())
                {
                    SharedResList.Add(item);
                }
                TotalPages = result?.TotalPage ?? 0;
                // A page of 0 or less becomes 1, e.g. 0 → 1 after InitData's first search.
                CurrentPage = Math.Max(1, CurrentPage);
                SetPageCntCallback?.Invoke(TotalPages, CurrentPage);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }

        /// <summary>
        /// 排序: 列名加 asc 或 desc
        /// </summary>
        private string GetSort()
        {
            var sorts = new[]
            {
                Tuple.Create(TitleSortAsc, TitleSortDesc, "title"),
                Tuple.Create(FormatSortAsc, FormatSortDesc, "format"),
                Tuple.Create(ResSizeSortAsc, ResSizeSortDesc, "size"),
                Tuple.Create(ScoreSortAsc, ScoreSortDesc, "score"),
                Tuple.Create(TimeSortAsc, TimeSortDesc, "time"),
                Tuple.Create(ApplicationTypeSortAsc, ApplicationTypeSortDesc, "apptype")
            };
            // Column precedence is title, format, size, score, time, apptype, and within a column
            // asc beats desc. ScoreSortDesc alone gives "score desc"; no flag gives "".
            var sort = sorts.FirstOrDefault(s => s.Item1 || s.Item2);
            return sort == null ? string.Empty : sort.Item3 + (sort.Item1 ? " asc" : " desc");
        }
    }
}
