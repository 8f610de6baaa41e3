/*
 * Maps JSON records of shared resources onto model objects through Newtonsoft.Json, using
 * JsonProperty attributes to tie snake_case keys to the C# properties. SharedResDataModel keeps
 * one private backing field per value. Most setters pass through the base class's SetProperty, but
 * a few assign the field directly. SharedResDataModelList gathers these items in an observable
 * collection. SharedResResultModel wraps a service reply, holding a UserResourceModel and a string
 * result code.
 */
using Newtonsoft.Json;
using SELMELIO.Models;
using SELMELIO.Enums;
using SELMELIO.Attributes;
using SELMELIO.Utilities;
using System.Collections.ObjectModel;

namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// One shared resource as the server sends it. Properties without a JsonProperty attribute are
    /// still serialized by Newtonsoft, under their own C# names, so renaming them changes the JSON
    /// shape.
    /// </summary>
    public class SharedResDataModel : BaseModel
    {
        string mResTitle;       // 资源名称
        string mDisplayInfo;    // 展示名称
        string mResAbstracts;   // 摘要
        string mResThumbUrl;    // 缩略图
        string mFileFormat;     // 文件格式
        string mResAuthor;      // 作者
        string mResAuthorId;    // 作者id
        /// <summary>
        /// Nullable, so a missing or null "score" stays null instead of becoming 0. Callers must
        /// tell "no score" apart from a score of zero.
        /// </summary>
        double? mResScore;       // 评分
        string mResId;          // 资源id
        string mFilePath;       // 文件路径
        /// <summary>
        /// Plain double, so a missing "file_size" leaves it at 0.
        /// </summary>
        double mResSize;         // 文件大小
        string mExZynrlID;      // 教研资源类型id
        string mExZynrlName;    // 教研资源类型名称
        string mDzwjlx;         // 电子文件类型id
        string mDzwjlxName;     // 电子文件类型名称
        string mResFlg;         // 资源类型
        string mSchFlag;        // 资源位于校级共享
        string mCountyFlag;     // 资源位于区县共享
        string mCityFlag;       // 资源位于市级共享
        string mProvinceFlag;   // 资源位于省级共享
        string mRangType;       // 资源范围标识：1个人、2学校、3区县、4市级、5省级
        string mPlatformShare;  // 平台资源
        int mViewNum;           // 浏览次数
        int mDownloadNum;       // 下载次数
        int mCollectNum;        // 收藏次数
        int mCourseNum;         // 引课次数
        string mProducerName;   // 制作者
        int mUseCount;          // 已下载，引用
        string mTbid;           // 嵌入式资源文件id
        /// <summary>
        /// Starts as true and keeps that value unless a caller or a matching JSON key sets it.
        /// </summary>
        bool mIsUsePinyinFont = true;
        string mThumbUrl;       // 小图
        int mH5PageNum;
        string mShareTime;      // 分享时间
        string mResCollect;     // 资源收藏总数
        string mState;          // 资源状态：2已关闭共享
        string mZyLxZhpt;       // 平台资源类型
        string mZyLxZhptName;
        string mDzwjLxZhpt;     // 平台电子文件类型
        string mDzwjLxZhptName;
        string mResImage;       // 资源图片
        string mShowResSize;    // 展示用的文件大小
        string mResShareUnit;   // 资源发布学校或机构
        string mOrgId;          // 学校或机构ID，用于进社区检索
        string mResSource;      // 学校或机构name
        string mResTime;        // 分享时间

        /// <summary>
        /// Each JsonProperty name must match the server's key exactly as written; a misspelt key
        /// leaves the property at its default without any error.
        /// </summary>
        [JsonProperty("id")]
        public string ResId
        {
            get { return mResId; }
            set { SetProperty(ref mResId, value); }
        }

        [JsonProperty("title")]
        public string ResTitle
        {
            get { return mResTitle; }
            set { SetProperty(ref mResTitle, value); }
        }

        [JsonProperty("display_info")]
        public string DisplayInfo
        {
            get { return mDisplayInfo; }
            set { SetProperty(ref mDisplayInfo, value); }
        }

        [JsonProperty("file_path")]
        public string FilePath
        {
            get { return mFilePath; }
            set { SetProperty(ref mFilePath, value); }
        }

        /// <summary>
        /// Holds only the raw number from "file_size"; the display text lives separately in
        /// ShowResSize and is not kept in step with this value here.
        /// </summary>
        [JsonProperty("file_size")]
        public double ResSize
        {
            get { return mResSize; }
            set { SetProperty(ref mResSize, value); }
        }

        /// <summary>
        /// Has no JsonProperty attribute, so it is filled only from a key named like the property
        /// itself, or by code after loading.
        /// </summary>
        public string ResImage
        {
            get { return mResImage; }
            set { SetProperty(ref mResImage, value); }
        }

        /// <summary>
        /// Formatted size text kept apart from ResSize; nothing in this class derives one from the
        /// other.
        /// </summary>
        public string ShowResSize
        {
            get { return mShowResSize; }
            set { SetProperty(ref mShowResSize, value); }
        }

        /// <summary>
        /// This setter, and those of OrgId, ResSource, ResTime, ResAuthor and ResAuthorId, writes
        /// the field directly and skips SetProperty. Whatever SetProperty adds does not happen when
        /// these change.
        /// </summary>
        [JsonProperty("org_name")]
        public string ResShareUnit
        {
            get { return mResShareUnit; }
            set { mResShareUnit = value; }
        }

        [JsonProperty("org_id")]
        public string OrgId
        {
            get { return mOrgId; }
            set { mOrgId = value; }
        }

        /// <summary>
        /// Filled from "range_name", not from any key containing "source".
        /// </summary>
        [JsonProperty("range_name")]
        public string ResSource
        {
            get { return mResSource; }
            set { mResSource = value; }
        }

        /// <summary>
        /// With a JSON "score" of null, the property is set to null rather than left untouched.
        /// </summary>
        [JsonProperty("score")]
        public double? ResScore
        {
            get { return mResScore; }
            set { SetProperty(ref mResScore, value); }
        }

        [JsonProperty("file_format")]
        public string FileFormat
        {
            get { return mFileFormat; }
            set { SetProperty(ref mFileFormat, value); }
        }
        
        /// <summary>
        /// Kept as the raw string from "s_modify_time"; no date parsing happens here, so sorting or
        /// comparing needs conversion elsewhere.
        /// </summary>
        [JsonProperty("s_modify_time")]
        public string ResTime
        {
            get { return mResTime; }
            set { mResTime = value; }
        }

        /// <summary>
        /// Filled from "s_creator_name", while the matching id comes from "s_creator".
        /// </summary>
        [JsonProperty("s_creator_name")]
        public string ResAuthor
        {
            get { return mResAuthor; }
            set { mResAuthor = value; }
        }

        [JsonProperty("s_creator")]
        public string ResAuthorId
        {
            get { return mResAuthorId; }
            set { mResAuthorId = value; }
        }

        [JsonProperty("ex_zynrlx")]
        public string ExZynrlID
        {
            get { return mExZynrlID; }
            set { SetProperty(ref mExZynrlID, value); }
        }

        [JsonProperty("ex_zynrlx_name")]
        public string ExZynrlName
        {
            get { return mExZynrlName; }
            set { SetProperty(ref mExZynrlName, value); }
        }

        [JsonProperty("dzwjlx")]
        public string Dzwjlx
        {
            get { return mDzwjlx; }
            set { SetProperty(ref mDzwjlx, value); }
        }

        [JsonProperty("dzwjlx_name")]
        public string DzwjlxName
        {
            get { return mDzwjlxName; }
            set { SetProperty(ref mDzwjlxName, value); }
        }

        [JsonProperty("res_type")]
        public string ResFlg
        {
            get { return mResFlg; }
            set { SetProperty(ref mResFlg, value); }
        }

        /// <summary>
        /// These auto-properties have no backing field in the list above and also bypass
        /// SetProperty.
        /// </summary>
        [JsonProperty("ori_tree_code")]
        public string OriTreeCode { get; set; }
        [JsonProperty("ori_tree_name")]
        public string OriTreeName { get; set; }

        [JsonProperty("tb_id")]
        public string TbId
        {
            get { return mTbid; }
            set { SetProperty(ref mTbid, value); }
        }

        [JsonProperty("province_flag")]
        public string ProvinceFlag
        {
            get { return mProvinceFlag; }
            set { SetProperty(ref mProvinceFlag, value); }
        }

        [JsonProperty("city_flag")]
        public string CityFlag
        {
            get { return mCityFlag; }
            set { SetProperty(ref mCityFlag, value); }
        }
        [JsonProperty("county_flag")]
        public string CountyFlag
        {
            get { return mCountyFlag; }
            set { SetProperty(ref mCountyFlag, value); }
        }

        [JsonProperty("sch_flag")]
        public string SchFlag
        {
            get { return mSchFlag; }
            set { SetProperty(ref mSchFlag, value); }
        }

        /// <summary>
        /// An auto-property as well, so setting it goes through no base-class logic.
        /// </summary>
        [JsonProperty("source_id")]
        public string SourceId { get; set; }

        /// <summary>
        /// The range code is a string, so compare it as text, for example "2" rather than 2.
        /// </summary>
        [JsonProperty("range_type")]
        public string RangType
        {
            get { return mRangType; }
            set { SetProperty(ref mRangType, value); }
        }

        [JsonProperty("platform_share")]
        public string PlatformShare
        {
            get { return mPlatformShare; }
            set { SetProperty(ref mPlatformShare, value); }
        }

        /// <summary>
        /// This and the other counters are non-nullable ints. A JSON null for them makes Newtonsoft
        /// throw during deserialization, while a missing key leaves 0.
        /// </summary>
        [JsonProperty("view_numb")]
        public int ViewNum
        {
            get { return mViewNum; }
            set { SetProperty(ref mViewNum, value); }
        }

        [JsonProperty("down_numb")]
        public int DownloadNum
        {
            get { return mDownloadNum; }
            set { SetProperty(ref mDownloadNum, value); }
        }

        [JsonProperty("collect_numb")]
        public int CollectNum
        {
            get { return mCollectNum; }
            set { SetProperty(ref mCollectNum, value); }
        }
        [JsonProperty("course_numb")]
        public int CourseNum
        {
            get { return mCourseNum; }
            set { SetProperty(ref mCourseNum, value); }
        }

        /// <summary>
        /// Read from the generic "total" key, not from a key named after the property.
        /// </summary>
        [JsonProperty("total")]
        public int UseCount
        {
            get { return mUseCount; }
            set { SetProperty(ref mUseCount, value); }
        }

        [JsonProperty("producer_name")]
        public string ProducerName
        {
            get { return mProducerName; }
            set { SetProperty(ref mProducerName, value); }
        }

        /// <summary>
        /// Has no attribute, so only a key matching the property name can override the default of
        /// true.
        /// </summary>
        public bool IsUsePinyinFont
        {
            get { return mIsUsePinyinFont; }
            set { SetProperty(ref mIsUsePinyinFont, value); }
        }

        [JsonProperty("thumb_url")]
        public string ThumbUrl
        {
            get { return mThumbUrl; }
            set { SetProperty(ref mThumbUrl, value); }
        }

        [JsonProperty("h5_page_num")]
        public int H5PageNum
        {
            get { return mH5PageNum; }
            set { SetProperty(ref mH5PageNum, value); }
        }

        [JsonProperty("share_time")]
        public string ShareTime
        {
            get { return mShareTime; }
            set { SetProperty(ref mShareTime, value); }
        }

        /// <summary>
        /// A total kept as a string, unlike the int counters above; arithmetic on it needs parsing
        /// first.
        /// </summary>
        [JsonProperty("rescollect")]
        public string ResCollect
        {
            get { return mResCollect; }
            set { SetProperty(ref mResCollect, value); }
        }

        /// <summary>
        /// A string code rather than an enum, so any value the server sends is accepted as is.
        /// </summary>
        [JsonProperty("s_state")]
        public string State
        {
            get { return mState; }
            set { SetProperty(ref mState, value); }
        }

        /// <summary>
        /// 平台资源类型编码和名称
        /// </summary>
        [JsonProperty("zynrlx_zhpt")]
        public string ZyLxZhpt
        {
            get { return mZyLxZhpt; }
            set { SetProperty(ref mZyLxZhpt, value); }
        }

        [JsonProperty("zynrlx_zhpt_name")]
        public string ZyLxZhptName
        {
            get { return mZyLxZhptName; }
            set { SetProperty(ref mZyLxZhptName, value); }
        }

        [JsonProperty("dzwjlx_zhpt")]
        public string DzwjLxZhpt
        {
            get { return mDzwjLxZhpt; }
            set { SetProperty(ref mDzwjLxZhpt, value); }
        }

        [JsonProperty("dzwjlx_zhpt_name")]
        public string DzwjLxZhptName
        {
            get { return mDzwjLxZhptName; }
            set { SetProperty(ref mDzwjLxZhptName, value); }
        }

    }

    /// <summary>
    /// Adds no members; ObservableCollection raises CollectionChanged whenever items are added,
    /// removed or replaced.
    /// </summary>
    public class SharedResDataModelList : ObservableCollection<SharedResDataModel>
    {

    }

    /// <summary>
    /// Does not derive from BaseModel, and its setters assign the fields directly.
    /// </summary>
    public class SharedResResultModel
    {
        private UserResourceModel mUserResourceModel;
        private string mCode;

        /// <summary>
        /// Filled from the "resObject" key of the reply; stays null if that key is absent.
        /// </summary>
        [JsonProperty("resObject")]
        public UserResourceModel UserResourceModel
        {
            get { return mUserResourceModel; }
            set { mUserResourceModel = value; }
        }

        /// <summary>
        /// The reply's result code arrives under "_APP_RESULT_OPT_CODE" and is kept as a string, so
        /// callers compare it as text.
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Code
        {
            get { return mCode; }
            set { mCode = value; }
        }

    }
}
