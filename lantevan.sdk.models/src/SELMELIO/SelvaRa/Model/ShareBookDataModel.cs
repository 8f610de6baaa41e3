/*
 * Holds one shared textbook entry read from JSON. Most fields are mapped through JsonProperty
 * names, but ID, IsFdfOpened and ImageSource have none, so Newtonsoft uses their own property
 * names. Every property keeps a private backing field. On a real change, the setter stores the new
 * value and then calls the base OnPropertyChanged with a lambda naming that property. Assigning a
 * value equal to the current one, including null over null, makes no call at all.
 */
using SELMELIO.Models;
using Newtonsoft.Json;

namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// Derives from BaseModel, whose OnPropertyChanged every setter below calls with a lambda.
    /// </summary>
    public class ShareBookDataModel : BaseModel
    {
        /// <summary>
        /// 唯一值
        /// </summary>
        private string mid;
        /// <summary>
        /// There is no JsonProperty here, so the JSON key is the property name ID itself.
        /// </summary>
        public string ID
        {
            set
            {
                // String != compares text, not references, so reassigning equal text that came
                // from a new response notifies nothing.
                if (this.mid != value)
                {
                    // The field is written before notifying, so a handler that reads ID during the
                    // notification already sees the new value.
                    this.mid = value;
                    OnPropertyChanged(()=>ID);
                }
            }
            // The getter returns the field directly, which is null until something sets it.
            get { return mid; }
        }

        private string mSubscribeID;
        /// <summary>
        /// 分享者ID
        /// </summary>
        [JsonProperty("user_id")]
        public string SubscribeID
        {
            set
            {
                // Same change guard as ID: the setter notifies only when the new user_id text
                // differs from the stored text.
                if (this.mSubscribeID != value)
                {
                    this.mSubscribeID = value;
                    OnPropertyChanged(()=>SubscribeID);
                }
            }
            get { return mSubscribeID; }
        }

        private string mSubscribeName;
        /// <summary>
        /// 分享者名称
        /// </summary>
        [JsonProperty("user_name")]
        public string SubscribeName
        {
            set
            {
                if (this.mSubscribeName != value)
                {
                    this.mSubscribeName = value;
                    OnPropertyChanged(()=>SubscribeName);
                }
            }
            get { return mSubscribeName; }
        }

        private string mTextBookID;
        /// <summary>
        /// 教材ID
        /// </summary>
        [JsonProperty("ctree_id")]
        public string TextBookID
        {
            set
            {
                if (this.mTextBookID != value)
                {
                    this.mTextBookID = value;
                    OnPropertyChanged(()=>TextBookID);
                }
            }
            get { return mTextBookID; }
        }

        private string mTextBookName;
        /// <summary>
        /// 教材名称
        /// </summary>
        [JsonProperty("ctree_name")]
        public string TextBookName
        {
            set
            {
                if (this.mTextBookName != value)
                {
                    this.mTextBookName = value;
                    OnPropertyChanged(()=>TextBookName);
                }
            }
            get { return mTextBookName; }
        }

        private string mOrgName;
        /// <summary>
        /// 机构名称
        /// </summary>
        [JsonProperty("org_name")]
        public string OrgName
        {
            set
            {
                if (this.mOrgName != value)
                {
                    this.mOrgName = value;
                    OnPropertyChanged(()=>OrgName);
                }
            }
            get { return mOrgName; }
        }

        /// <summary>
        /// Typed as string here, while ScoreResultModel reads its score as an int.
        /// </summary>
        private string mScore;
        /// <summary>
        /// 评分
        /// </summary>
        [JsonProperty("score")]
        public string Score
        {
            set
            {
                if (this.mScore != value)
                {
                    this.mScore = value;
                    OnPropertyChanged(()=>Score);
                }
            }
            get { return mScore; }
        }

        private int mIsSubscribe;
        /// <summary>
        /// 目前资源是否已订阅
        /// </summary>
        [JsonProperty("is_sub")]
        public int IsSubscribe
        {
            set
            {
                // Integer comparison, so only a different number notifies. Setting 0 on a fresh
                // instance, which already holds 0, raises nothing.
                if (this.mIsSubscribe != value)
                {
                    this.mIsSubscribe = value;
                    OnPropertyChanged(() => IsSubscribe);
                }
            }
            // Before any set, IsSubscribe reads 0, the int default.
            get { return mIsSubscribe; }
        }

        private string mSourceArea;
        /// <summary>
        /// 资源所属地区
        /// </summary>
        [JsonProperty("from_area")]
        public string SourceArea
        {
            set
            {
                if (this.mSourceArea != value)
                {
                    this.mSourceArea = value;
                    OnPropertyChanged(() => SourceArea);
                }
            }
            get{return mSourceArea;}
        }

        /// <summary>
        /// Count read from sub_count. Assigning its current value, for example 5 over 5, skips the
        /// notification.
        /// </summary>
        private int mSubCount;
        /// <summary>
        /// 订阅数
        /// </summary>
        [JsonProperty("sub_count")]
        public int SubCount
        {
            set
            {
                if (this.mSubCount != value)
                {
                    this.mSubCount = value;
                    OnPropertyChanged(() => SubCount);
                }
            }
            get { return mSubCount; }
        }

        /// <summary>
        /// Time stays a string, so no date parsing or time-zone handling is applied to the
        /// s_create_time value.
        /// </summary>
        private string mTime;
        /// <summary>
        /// 访问时间
        /// </summary>
        [JsonProperty("s_create_time")]
        public string Time
        {
            set
            {
                if (this.mTime != value)
                {
                    this.mTime = value;
                    OnPropertyChanged(() => Time);
                }
            }
            get { return mTime; }
        }

        /// <summary>
        /// fdf_url is stored as plain text, and nothing here checks its form.
        /// </summary>
        private string mFdfUrl;
        /// <summary>
        /// FDF资源地址
        /// </summary>
        [JsonProperty("fdf_url")]
        public string FdfUrl
        {
            set
            {
                if (this.mFdfUrl != value)
                {
                    this.mFdfUrl = value;
                    OnPropertyChanged(() => FdfUrl);
                }
            }
            get { return mFdfUrl;}
        }

        private string mSubHeading;
        /// <summary>
        /// 副标题
        /// </summary>
        [JsonProperty("sub_heading")]
        public string SubHeading
        {
            set
            {
                if (this.mSubHeading != value)
                {
                    this.mSubHeading = value;
                    OnPropertyChanged(() => SubHeading);
                }
            }
            get { return mSubHeading; }
        }
        /// <summary>
        /// 是否已经下载并打开过ctree
        /// </summary>
        private int mIsFdfOpened;
        /// <summary>
        /// IsFdfOpened has no JsonProperty, so it is serialized under its own name. Like
        /// IsSubscribe, it is an int.
        /// </summary>
        public int IsFdfOpened
        {
            set
            {
                if (this.mIsFdfOpened != value)
                {
                    this.mIsFdfOpened = value;
                    OnPropertyChanged(() => IsFdfOpened);
                }
            }
            get { return mIsFdfOpened; }
        }

        private string mImageSource;
        /// <summary>
        /// 资源封面
        /// </summary>
        public string ImageSource
        {
            set
            {
                if (this.mImageSource != value)
                {
                    this.mImageSource = value;
                    OnPropertyChanged(() => ImageSource);
                }
            }
            get { return mImageSource; }
        }
    }
}
