using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// View-model of "my subscribed shared books" (MySubscibeControl). The list is the shared-book
    /// list of ShareBookViewModel filtered to the books the user took over from others
    /// (datasource 2, "下载"); sorting by title or score.
    /// The address that cancels a subscription is not in the code: it is read from the
    /// appSettings key "SubscribeCancelUrl" (relative to WebServerUrl); without it cancelling
    /// reports failure.
    /// </summary>
    public class SubscibeBookViewModel : BaseModel
    {
        public string BookID { get; set; }
        public string UserID { get; set; }
        public int CurPage { get; set; }
        /// <summary>Optional; receives the page count and current page of each reply.</summary>
        public SetPagingCount SetPagingCountCallBack { get; set; }

        private ShareBookDataModelList mShareBookDataCollection = new ShareBookDataModelList();
        public ShareBookDataModelList ShareBookDataCollection
        {
            get { return mShareBookDataCollection; }
            // These setters raise PropertyChanged on every set, even with an unchanged value.
            set { mShareBookDataCollection = value; OnPropertyChanged(() => ShareBookDataCollection); }
        }

        private bool mShowNoDataMessage;
        public bool ShowNoDataMessage
        {
            get { return mShowNoDataMessage; }
            set { mShowNoDataMessage = value; OnPropertyChanged(() => ShowNoDataMessage); }
        }

        private bool mTitleSortAsc, mTitleSortDesc, mScoreAsc, mScoreDesc;
        public bool TitleSortAsc { get { return mTitleSortAsc; } set { mTitleSortAsc = value; OnPropertyChanged(() => TitleSortAsc); } }
        public bool TitleSortDesc { get { return mTitleSortDesc; } set { mTitleSortDesc = value; OnPropertyChanged(() => TitleSortDesc); } }
        public bool ScoreAsc { get { return mScoreAsc; } set { mScoreAsc = value; OnPropertyChanged(() => ScoreAsc); } }
        public bool ScoreDesc { get { return mScoreDesc; } set { mScoreDesc = value; OnPropertyChanged(() => ScoreDesc); } }

        public SubscibeBookViewModel()
        {
            CurPage = 1;
        }

        public void InitSort()
        {
            TitleSortAsc = false;
            TitleSortDesc = false;
            ScoreAsc = false;
            ScoreDesc = false;
        }

        /// <summary>Back to page 1 without sorting, then fetches (not awaited).</summary>
        public void InitMySubscibeData()
        {
            // The fetch is async void and not awaited, so this returns before the list arrives and
            // its errors never reach the caller.
            CurPage = 1;
            InitSort();
            GetMySubscibeListAsync();
        }

        /// <summary>The form sent for one page of the list.</summary>
        public IDictionary<string, string> GetListParameters()
        {
            var postData = new Dictionary<string, string>();
            postData["bookid"] = BookID;
            postData["userid"] = UserID;
            // Only datasource 2 is requested.
            postData["datasource"] = "2";
            var sort = new StringBuilder();
            // Title comes before score, joined by a comma. TitleSortDesc with ScoreAsc gives
            // "collectname-desc,gradenumber-asc"; TitleSortAsc alone gives "collectname-asc" once
            // the trailing comma is trimmed. With no sort the key is left out.
            if (TitleSortAsc) sort.Append("collectname-asc,");
            else if (TitleSortDesc) sort.Append("collectname-desc,");
            if (ScoreAsc) sort.Append("gradenumber-asc");
            else if (ScoreDesc) sort.Append("gradenumber-desc");
            string sortFilter = sort.ToString().TrimEnd(',');
            if (!string.IsNullOrEmpty(sortFilter))
            {
                postData["sortfilter"] = sortFilter;
            }
            postData["currentpage"] = CurPage.ToString();
            return postData;
        }

        /// <summary>Fetches page CurPage; an error or an empty reply shows the no-data message.</summary>
        public async void GetMySubscibeListAsync()
        {
            try
            {
                // The old page is dropped before the request, so the list is empty while loading
                // and stays empty on any failure.
                ShareBookDataCollection = new ShareBookDataModelList();
                // A timeout after 30 seconds throws into the catch below and shows the no-data
                // message.
                using (var httpclient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
                {
                    string dataUri = ConfigHelper.WebServerUrl + "ShareBookManage/GetShareBookList_V15340.ashx";
                    var response = await httpclient.PostAsync(dataUri, new FormUrlEncodedContent(GetListParameters()));
                    // A failed status and an exception show the message without calling the pager,
                    // whereas an empty reply reports (0, 1).
                    if (!response.IsSuccessStatusCode)
                    {
                        ShowNoDataMessage = true;
                        return;
                    }
                    var result = JsonConvert.DeserializeObject<ShareBookResultModel>(await response.Content.ReadAsStringAsync());
                    // Only Result 110 with at least one book counts as data.
                    if (result == null || result.Result != 110 || result.ShareBookList == null || result.ShareBookList.Count == 0)
                    {
                        ShowNoDataMessage = true;
                        SetPagingCountCallBack?.Invoke(0, 1);
                        return;
                    }
                    ShowNoDataMessage = false;
                    ShareBookDataCollection = result.ShareBookList;
                    SetPagingCountCallBack?.Invoke(result.TotlePageCount, result.CurPageNum);
                }
            }
            catch (Exception ex)
            {
                ShowNoDataMessage = true;
                LogHelper.Instance.Error("获取订阅列表失败" + ex);
            }
        }

        /// <summary>Cancels the subscription with the given id; true when the server says ResultFlag 1.</summary>
        public async Task<bool> DelShareTextbook(string id)
        {
            string cancelUrl = ConfigurationManager.AppSettings["SubscribeCancelUrl"];
            // Without the setting nothing is sent and the cancel reports false.
            if (string.IsNullOrEmpty(cancelUrl))
            {
                LogHelper.Instance.Error("取消订阅：未配置 SubscribeCancelUrl");
                return false;
            }
            try
            {
                using (var httpclient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
                {
                    var postData = new Dictionary<string, string> { { "id", id }, { "userid", UserID } };
                    // The setting is appended to WebServerUrl as it stands, so it must be a
                    // relative path.
                    var response = await httpclient.PostAsync(ConfigHelper.WebServerUrl + cancelUrl, new FormUrlEncodedContent(postData));
                    if (!response.IsSuccessStatusCode)
                    {
                        return false;
                    }
                    var result = JsonConvert.DeserializeObject<ShareBookResult>(await response.Content.ReadAsStringAsync());
                    return result != null && result.ResultFlag == 1;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("取消订阅失败" + ex);
            }
            // Reached after a logged exception.
            return false;
        }
    }
}
