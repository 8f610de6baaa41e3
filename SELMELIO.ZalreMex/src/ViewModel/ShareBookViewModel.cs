/*
 * Backs a WPF view that lists shared book packages fetched from the web server and lets the user
 * share or unshare them. InitData resets the keyword, source flags, sort flags and page to 1, then
 * starts GetShareBookListAsync. That method posts BookID, UserID, Keyword, SchoolShare, the sort
 * flags and the current page as a form, then replaces ShareBookDataCollection with the returned
 * list. Failures and empty results set ShowNoDataMessage, which also hides the paging control,
 * while a successful load reports page counts through SetPagingCountCallBack. SetShareTextbook and
 * CancelShareTextbook post IDs with UserID and return whether the server set ResultFlag to 1.
 */
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model;
using SELMELIO.Logs;
using SELMELIO.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// Property setters raise change notifications through BaseModel so bound controls refresh.
    /// CurPage, BookID, UserID and SetPagingCountCallBack store their values without notifying.
    /// </summary>
    public class ShareBookViewModel : BaseModel
    {
        #region  属性
        private bool mSchoolShare;
        public bool SchoolShare
        {
            get { return mSchoolShare; }
            set { mSchoolShare = value; OnPropertyChanged(() => SchoolShare); }
        }

        private bool mUserShare;
        public bool UserShare
        {
            get { return mUserShare; }
            set { mUserShare = value; OnPropertyChanged(() => UserShare); }
        }

        private string mKeyword;
        public string Keyword
        {
            get { return mKeyword; }
            set { mKeyword = value; OnPropertyChanged(() => Keyword); }
        }

        private bool mShowNoDataMessage;
        public bool ShowNoDataMessage
        {
            get { return mShowNoDataMessage; }
            // Ties paging visibility to this flag: true hides the paging control and false shows
            // it. A later direct write to PagingVisible still wins, which InitData relies on.
            set
            {
                mShowNoDataMessage = value;
                OnPropertyChanged(() => ShowNoDataMessage);
                if (value)
                {
                    PagingVisible = Visibility.Hidden;
                }
                else PagingVisible = Visibility.Visible;
            }
        }

        private string mMessageContent;
        public string MessageContent
        {
            get { return mMessageContent; }
            set { mMessageContent = value; OnPropertyChanged(() => MessageContent); }
        }

        /// <summary>
        /// Replaced as a whole rather than edited in place: it is set to an empty list at the start
        /// of each fetch and to the server's list only on success.
        /// </summary>
        private ShareBookDataModelList mShareBookDataCollection;
        public ShareBookDataModelList ShareBookDataCollection
        {
            get { return mShareBookDataCollection; }
            set { mShareBookDataCollection = value; OnPropertyChanged(() => ShareBookDataCollection); }
        }

        #region sort
        /// <summary>
        /// Each column has an Asc and a Desc flag. GetSortFilter reads them in pairs, and Asc takes
        /// precedence when both are set. InitSort clears all eight.
        /// </summary>
        private bool mTitleSortAsc;

        public bool TitleSortAsc
        {
            get { return mTitleSortAsc; }
            set { mTitleSortAsc = value; OnPropertyChanged(() => TitleSortAsc); }
        }

        private bool mTitleSortDesc;

        public bool TitleSortDesc
        {
            get { return mTitleSortDesc; }
            set { mTitleSortDesc = value; OnPropertyChanged(() => TitleSortDesc); }
        }

        private bool mSubCountAsc;

        public bool SubCountAsc
        {
            get { return mSubCountAsc; }
            set { mSubCountAsc = value; OnPropertyChanged(() => SubCountAsc); }
        }

        private bool mSubCountDesc;

        public bool SubCountDesc
        {
            get { return mSubCountDesc; }
            set { mSubCountDesc = value; OnPropertyChanged(() => SubCountDesc); }
        }

        private bool mTimeAsc;

        public bool TimeAsc
        {
            get { return mTimeAsc; }
            set { mTimeAsc = value; OnPropertyChanged(() => TimeAsc); }
        }

        private bool mTimeDesc;

        public bool TimeDesc
        {
            get { return mTimeDesc; }
            set { mTimeDesc = value; OnPropertyChanged(() => TimeDesc); }
        }

        private bool mScoreAsc;

        public bool ScoreAsc
        {
            get { return mScoreAsc; }
            set { mScoreAsc = value; OnPropertyChanged(() => ScoreAsc); }
        }

        private bool mScoreDesc;

        public bool ScoreDesc
        {
            get { return mScoreDesc; }
            set { mScoreDesc = value; OnPropertyChanged(() => ScoreDesc); }
        }
        #endregion
        private Visibility mPagingVisible;
        public Visibility PagingVisible
        {
            get { return mPagingVisible; }
            set { mPagingVisible = value; OnPropertyChanged(() => PagingVisible); }
        }

        public string BookID { get; set; }
        public string UserID { get; set; }
        /// <summary>
        /// Optional, and skipped when null. It is called with the server's total page count and
        /// current page number only after a non-empty list is loaded.
        /// </summary>
        public SetPagingCount SetPagingCountCallBack { get; set; }

        /// <summary>
        /// Holds the page sent as currentpage on the next fetch. Setting it neither reloads the
        /// list nor notifies bindings, so to load another page, set it and then call
        /// GetShareBookListAsync.
        /// </summary>
        public int CurPage
        { get { return mCurPage; } set { mCurPage = value; } }
        #endregion
        public void InitData()
        {
            Keyword = string.Empty;
            ShowNoDataMessage = false;
            // Order matters: setting ShowNoDataMessage to false just made PagingVisible Visible,
            // so it is forced back to Hidden here. Paging reappears only when a fetch succeeds and
            // clears the flag again.
            PagingVisible = Visibility.Hidden;
            mCurPage = 1;
            SchoolShare = true;
            UserShare = false;
            InitSort();
            // Not awaited, because the method returns void. The list arrives later and updates the
            // bindings when it does.
            GetShareBookListAsync();
        }

        /// <summary>
        /// Starts at 1, set by both the constructor and InitData.
        /// </summary>
        int mCurPage;
        /// <summary>
        /// 获取共享书包列表
        /// </summary>
        public async void GetShareBookListAsync()
        {
            try
            {
                // Cleared before the request so the previous page's rows disappear while waiting.
                // The list stays empty on every failure path below.
                ShareBookDataCollection = new ShareBookDataModelList();
                HttpClient httpclient = new HttpClient();
                httpclient.Timeout = TimeSpan.FromSeconds(30); //30秒请求超时
                string dataUri = ConfigHelper.WebServerUrl + "ShareBookManage/GetShareBookList_V15340.ashx";
                HttpContent requestContent = GetPostShareBookLstParameter();

                // A non-success HTTP status shows the no-data state without throwing. Timeouts and
                // network errors do throw and are handled by the catch.
                HttpResponseMessage httpResponseMessage = await httpclient.PostAsync(dataUri, requestContent);
                if (!httpResponseMessage.IsSuccessStatusCode)
                {
                    ShowNoDataMessage = true;
                    return;
                }
                string serverData = await httpResponseMessage.Content.ReadAsStringAsync();

                ShareBookResultModel result = JsonConvert.DeserializeObject<ShareBookResultModel>(serverData);
                // Only a result code of 110 with at least one item counts as data, so an empty
                // list is shown as no data. If the body deserializes to null, reading Result
                // throws and the catch takes over.
                if (result.Result != 110 || result.ShareBookList == null || result.ShareBookList.Count == 0)
                {
                    ShowNoDataMessage = true;
                    return;
                }
                // Clearing the flag also makes the paging bar visible again.
                ShowNoDataMessage = false;
                ShareBookDataCollection = result.ShareBookList;

                if (SetPagingCountCallBack != null)
                {
                    SetPagingCountCallBack(result.TotlePageCount, result.CurPageNum);
                }
            }
            catch (Exception ex)
            {
                // Every exception is logged with its full text and shown as the no-data state, so
                // nothing propagates to the caller.
                SELMELIO.Logs.LogHelper.Instance.Error("获取共享书包列表失败" + ex.ToString());
                ShowNoDataMessage = true;
            }
        }
        /// <summary>
        /// 获取共享书包参数
        /// </summary>
        /// <returns></returns>
        HttpContent GetPostShareBookLstParameter()
        {
            // bookid and userid are always added. The keyword and sortfilter keys are added only
            // when non-empty, and datasource only when SchoolShare is true.
            IDictionary<string, string> postData = new Dictionary<string, string>();
            postData["bookid"] = this.BookID;
            postData["userid"] = this.UserID;
            if (!string.IsNullOrEmpty(this.Keyword))
            {
                postData["keyword"] = this.Keyword;
            }
            if (this.SchoolShare) { postData["datasource"] = "2"; }  //共享书包数据来源 自己创建:1;下载:2;
            string sortFilter = this.GetSortFilter();
            if (!string.IsNullOrEmpty(sortFilter))
            {
                postData["sortfilter"] = sortFilter;
            }
            // The page number is read from the field, so a CurPage set before the call decides
            // which page is requested.
            postData["currentpage"] = mCurPage.ToString();

            HttpContent requestContent = new FormUrlEncodedContent(postData);
            return requestContent;
        }
        /// <summary>
        /// 取消书包分享
        /// </summary>
        /// <param name="id">书包ID</param>
        /// <returns></returns>
        public async Task<bool> CancelShareTextbook(string id)
        {
            try
            {
                HttpClient httpclient = new HttpClient();
                httpclient.Timeout = TimeSpan.FromSeconds(30); //30秒请求超时
                string dataUri = ConfigHelper.WebServerUrl + "ShareBookManage/SetBookShareNo_V15270.ashx";

                // Returns true only when the HTTP status is successful and the deserialized result
                // has ResultFlag 1. Every other outcome returns false, including exceptions, which
                // are logged.
                IDictionary<string, string> postData = new Dictionary<string, string>();
                postData["id"] = id;
                postData["userid"] = this.UserID;

                HttpContent requestContent = new FormUrlEncodedContent(postData);
                HttpResponseMessage httpResponseMessage = await httpclient.PostAsync(dataUri, requestContent);
                if (!httpResponseMessage.IsSuccessStatusCode)
                {
                    return false;
                }

                string serverData = await httpResponseMessage.Content.ReadAsStringAsync();

                ShareBookResult result = JsonConvert.DeserializeObject<ShareBookResult>(serverData);
                if (result != null && result.ResultFlag == 1)
                {
                    return true;
                }
                else return false;
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("取消书包分享失败" + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// 设置分享
        /// </summary>
        /// <param name="strID">书包ID，多个','隔开</param>
        /// <returns></returns>
        public async Task<bool> SetShareTextbook(string strID)
        {
            try
            {
                HttpClient httpclient = new HttpClient();
                httpclient.Timeout = TimeSpan.FromSeconds(30); //30秒请求超时
                string dataUri = ConfigHelper.WebServerUrl + "ShareBookManage/SetBookShareYes_V15270.ashx";

                // The comma-joined ID string is posted unchanged as one id value, not split here.
                // Success and failure are reported exactly as in CancelShareTextbook.
                IDictionary<string, string> postData = new Dictionary<string, string>();
                postData["id"] = strID;
                postData["userid"] = this.UserID;

                HttpContent requestContent = new FormUrlEncodedContent(postData);
                HttpResponseMessage httpResponseMessage = await httpclient.PostAsync(dataUri, requestContent);
                if (!httpResponseMessage.IsSuccessStatusCode)
                {
                    return false;
                }

                string serverData = await httpResponseMessage.Content.ReadAsStringAsync();

                ShareBookResult result = JsonConvert.DeserializeObject<ShareBookResult>(serverData);
                if (result != null && result.ResultFlag == 1)
                {
                    return true;
                }
                else return false;
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("设置分享书包失败" + ex.ToString());
            }
            return false;
        }
        /// <summary>
        /// 排序初始化
        /// </summary>
        public void InitSort()
        {
            // With every flag cleared, GetSortFilter returns an empty string and the next request
            // sends no sortfilter key.
            this.TitleSortAsc = false;
            this.TitleSortDesc = false;
            this.SubCountAsc = false;
            this.SubCountDesc = false;
            this.TimeAsc = false;
            this.TimeDesc = false;
            this.ScoreDesc = false;
            this.ScoreAsc = false;
        }
        /// <summary>
        /// 获取排序筛选的参数
        /// </summary>
        /// <returns></returns>
        string GetSortFilter()
        {
            // Entries are appended in a fixed order of title, count, time, score, whatever order
            // the user picked them in. Example: with TitleSortDesc and TimeAsc set, the builder
            // holds "collectname-desc,createtime-asc," and the trim returns
            // "collectname-desc,createtime-asc". With no flags set, the result is empty.
            StringBuilder sortFilter = new StringBuilder();
            if (this.TitleSortAsc)
            {
                sortFilter.Append("collectname-asc,");
            }
            else if (this.TitleSortDesc)
            {
                sortFilter.Append("collectname-desc,");
            }
            if (this.SubCountAsc)
            {
                sortFilter.Append("textbooknum-asc,");
            }
            else if (this.SubCountDesc)
            {
                sortFilter.Append("textbooknum-desc,");
            }
            if (this.TimeAsc)
            {
                sortFilter.Append("createtime-asc,");
            }
            else if (this.TimeDesc)
            {
                sortFilter.Append("createtime-desc,");
            }
            // The score entry has no trailing comma. When score is unsorted, TrimEnd below removes
            // the comma left by the last earlier entry.
            if (this.ScoreAsc)
            {
                sortFilter.Append("gradenumber-asc");
            }
            else if (ScoreDesc)
            {
                sortFilter.Append("gradenumber-desc");
            }
            return sortFilter.ToString().TrimEnd(new char[] { ',' });
        }

        /// <summary>
        /// Assigns backing fields directly, so no change notifications are raised during
        /// construction. In this class MessageContent is set only here.
        /// </summary>
        public ShareBookViewModel()
        {
            mCurPage = 1;
            mPagingVisible = Visibility.Hidden;
            mMessageContent = "您还没有共享书包！";
        }
    }
}
