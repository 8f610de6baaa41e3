/*
 * Models one shared book package as a bindable object that Json.NET fills from snake_case keys.
 * Every setter stores its value and then passes a lambda naming the property to the inherited
 * OnPropertyChanged, so bound views refresh. ID and IsFdfOpened carry no explicit key, so they map
 * only by their property names. The Time setter reshapes its input instead of storing it as
 * received. ShareBookDataModelList gives a list of these items change notification when items are
 * added or removed.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using SELMELIO.Models;

namespace SELMELIO.ZalreMex.Model
{
    /// <summary>
    /// 分享包数据模型
    /// </summary>
    public class ShareBookDataModel : BaseModel
    {
        /// <summary>
        /// String fields start empty, but a JSON null passed through a setter stores null; only
        /// Time turns null into an empty string.
        /// </summary>
        private string mid = string.Empty;
        private string mSubscribeID = string.Empty;
        private string mSubscribeName = string.Empty;
        private string mTextBookID = string.Empty;
        private string mTextBookName = string.Empty;
        private string mOrgName = string.Empty;
        /// <summary>
        /// Holds the score as text, unlike ScoreResultModel, which reads its score as an int.
        /// </summary>
        private string mScore = string.Empty;
        /// <summary>
        /// An integer flag rather than a bool, stored exactly as received from is_sub.
        /// </summary>
        private int mIsSubscribe = 0;
        private string mSourceArea = string.Empty;
        private int mSubCount = 0;
        private string mTime = string.Empty;
        private string mFdfUrl = string.Empty;
        /// <summary>
        /// Has no JsonProperty attribute, so Json.NET maps it only by the name IsFdfOpened.
        /// </summary>
        private int mIsFdfOpened = 0; 

        /// <summary>
        /// ID
        /// </summary>
        public string ID
        {
            get { return mid; }
            set
            {
                mid = value;
                // The setters do not compare the old and new values, so each assignment raises a
                // notification even when nothing changed.
                this.OnPropertyChanged(() => ID);
            }
        }
        /// <summary>
        /// 订阅者ID
        /// </summary>
        [JsonProperty(PropertyName = "user_id")]
        public string SubscribeID
        {
            get { return mSubscribeID; }
            set
            {
                mSubscribeID = value;
                this.OnPropertyChanged(() => SubscribeID);
            }
        }
        /// <summary>
        /// 订阅者Name
        /// </summary>
        [JsonProperty(PropertyName = "user_name")]
        public string SubscribeName
        {
            get { return mSubscribeName; }
            set
            {
                mSubscribeName = value;
                this.OnPropertyChanged(() => SubscribeName);
            }
        }

        /// <summary>
        /// 教材ID
        /// </summary>
        [JsonProperty(PropertyName = "ctree_id")]
        public string TextBookID
        {
            get { return mTextBookID; }
            set
            {
                mTextBookID = value;
                this.OnPropertyChanged(() => TextBookID);
            }
        }
        /// <summary>
        /// 教材Name
        /// </summary>
        [JsonProperty(PropertyName = "ctree_name")]
        public string TextBookName
        {
            get { return mTextBookName; }
            set
            {
                mTextBookName = value;
                this.OnPropertyChanged(() => TextBookName);
            }
        }
        /// <summary>
        /// 机构Name
        /// </summary>
        [JsonProperty(PropertyName = "org_name")]
        public string OrgName
        {
            get { return mOrgName; }
            set
            {
                mOrgName = value;
                this.OnPropertyChanged(() => OrgName);
            }
        }
        /// <summary>
        /// 成绩
        /// </summary>
        [JsonProperty(PropertyName = "score")]
        public string Score
        {
            get { return mScore; }
            set
            {
                mScore = value;
                this.OnPropertyChanged(() => Score);
            }
        }
        /// <summary>
        /// 是否已经订阅
        /// </summary>
        [JsonProperty(PropertyName = "is_sub")]
        public int IsSubscribe
        {
            get { return mIsSubscribe; }
            set
            {
                mIsSubscribe = value;
                this.OnPropertyChanged(() => IsSubscribe);
            }
        }
        /// <summary>
        /// 来源地区
        /// </summary>
        [JsonProperty(PropertyName = "from_area")]
        public string SourceArea
        {
            get { return mSourceArea; }
            set
            {
                mSourceArea = value;
                this.OnPropertyChanged(() => SourceArea);
            }
        }
        /// <summary>
        /// 订阅数
        /// </summary>
        [JsonProperty(PropertyName = "sub_count")]
        public int SubCount
        {
            get { return mSubCount; }
            set
            {
                mSubCount = value;
                this.OnPropertyChanged(() => SubCount);
            }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty(PropertyName = "s_create_time")]
        public string Time
        {
            get { return mTime; }
            set
            {
                // TryParse uses the current culture, so which timestamp formats are accepted
                // depends on the machine's settings.
                DateTime dt;
                if (!string.IsNullOrEmpty(value) && DateTime.TryParse(value, out dt))
                {
                    // Keeps only year, month and day, so a timestamp with a time of day is stored
                    // without the time, and reading Time back never returns the raw input.
                    mTime = dt.ToString("yyyy-MM-dd");
                }
                else
                {
                    // Null, empty or unparseable text clears the value instead of keeping the
                    // text, so a bad timestamp shows as blank.
                    mTime = string.Empty;
                }
                // Raised on both branches, so clearing the date still refreshes bindings.
                this.OnPropertyChanged(() => Time);
            }
        }
        /// <summary>
        /// fdf文件url
        /// </summary>
        [JsonProperty(PropertyName = "fdf_url")]
        public string FdfUrl
        {
            get { return mFdfUrl; }
            set
            {
                mFdfUrl = value;
                this.OnPropertyChanged(() => FdfUrl);
            }
        }

        /// <summary>
        /// 是否打开fdf文件
        /// </summary>
        public int IsFdfOpened
        {
            get { return mIsFdfOpened; }
            set
            {
                mIsFdfOpened = value;
                this.OnPropertyChanged(() => IsFdfOpened);
            }
        }

    }

    /// <summary>
    /// A named subclass gives Json.NET a concrete type to create for the _APP_RESULT_LIST array,
    /// and it notifies listeners when items are added or removed.
    /// </summary>
    public class ShareBookDataModelList : System.Collections.ObjectModel.ObservableCollection<ShareBookDataModel>
    {
    }
}
