/*
 * Holds one downloaded item both as a row of table "mydownload" and as a JSON object, plus extra
 * state for showing it in a download list. Persisted members carry both Column and JsonProperty
 * names. MaxProgress, IsProgressVisible, ProgressText and IsChecked carry neither. Clone copies
 * the fields one by one into a new instance, so a list can be edited apart from the original.
 */
using SELMELIO.Attributes;
using SELMELIO.Models;
using Newtonsoft.Json;
using System;

namespace lantevan.sdk.models
{   
    [Table("mydownload")]
    public class MyDownloadModel : BaseModel
    {
        /// <summary>
        /// Starts null until a value is assigned. JsonIgnore keeps it out of JSON, so it is known
        /// only through the database mapping.
        /// </summary>
        private int? mID = null;
        /// <summary>
        /// 主键ID
        /// </summary>
        [PrimaryKey]
        [Unique]
        [Column("id")]
        [NotNull]
        [JsonIgnore]
        public int? ID
        {
            get { return mID; }
            set { mID = value;}
        }
        private string mTbId;
        /// <summary>
        /// 教材的id
        /// </summary>
        [JsonProperty("tbid")]
        [NotNull]
        [Column("tbid")]
        [MaxLength(13)]
        public string TbId
        {
            get { return mTbId; }
            set { mTbId = value; }
        }
        private string mUserID;
        /// <summary>
        /// 用户Id
        /// </summary>
        [JsonProperty("user_id")]
        [Column("user_id")]
        [NotNull]
        [MaxLength(32)]
        public string UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }

        private string mTitle;
        [JsonProperty("title")]
        [Column("title")]
        [NotNull]
        [MaxLength(128)]
        public string Title
        {
            get { return mTitle; }
            set { mTitle = value; }
        }
        /// <summary>
        /// Kept as text of up to 32 characters rather than a DateTime, so its format is whatever
        /// the writer supplies.
        /// </summary>
        private string mDownloadTime;
        /// <summary>
        /// 下载时间
        /// </summary>
        [JsonProperty("download_time")]
        [Column("download_time")]
        [MaxLength(32)]
        public string DownloadTime
        {
            get { return mDownloadTime; }
            set { mDownloadTime = value; }
        }
        /// <summary>
        /// JSON and the column both use the name package_size rather than the property name, and
        /// the value starts at 0.
        /// </summary>
        private long mSize = 0;
        /// <summary>
        /// 文件大小
        /// </summary>
        [JsonProperty("package_size")]
        [Column("package_size")]
        [MaxLength(20)]
        public long FileSize
        {
            get { return mSize; }
            set { mSize = value; }
        }
        private string mFilePath;
        /// <summary>
        /// 文件的保存路径
        /// </summary>
        [JsonProperty("file_path")]
        [Column("file_path")]
        [MaxLength(256)]
        public string FilePath
        {
            get { return mFilePath; }
            set { mFilePath = value; }
        }

        /// <summary>
        /// Read together with MaxProgress. With the default limit of 100, a value of 50 is half of
        /// the range.
        /// </summary>
        private int progress = 0;
        /// <summary>
        /// 下载的进度
        /// </summary>
        [JsonProperty("progress")]
        [Column("progress")]
        public int Progress {

            get { return progress; }
            set { progress = value; }
        }

        private int mMaxProgress = 100;
        /// <summary>
        /// 最大进度
        /// </summary>
        public int MaxProgress
        {
            get { return mMaxProgress; }
            set { mMaxProgress = value; }
        }



        private bool mIsProgressVisible = false;
        /// <summary>
        /// 是否显示
        /// </summary>
        public bool IsProgressVisible
        {
            get { return mIsProgressVisible; }
            set { mIsProgressVisible = value; }
        }

        private string mProgressText = "";
        /// <summary>
        /// 额外的信息
        /// </summary>
        public string ProgressText
        {
            get { return mProgressText; }
            set { mProgressText = value; }
        }


        private string mPackageSize;
        public string PackageSize
        {
            get { return mPackageSize; }
            private set { mPackageSize = value; }
        }

        /// <summary>
        /// Defaults to false, has no Column or JsonProperty attribute, and Clone carries its value
        /// across.
        /// </summary>
        private bool mIsChecked = false;
        public bool IsChecked
        {
            get { return mIsChecked; }
            set { mIsChecked = value; }
        }

        /// <summary>
        /// Copies each backing field into a fresh instance. Sharing the strings is harmless because
        /// they are immutable. ProgressText and PackageSize are not copied, so the copy has an
        /// empty ProgressText and a null PackageSize.
        /// </summary>
        public MyDownloadModel Clone()
        {
            MyDownloadModel md = new MyDownloadModel();
            md.mID = this.mID;
            md.mSize = this.mSize;
            md.mTbId = this.mTbId;
            md.mTitle = this.mTitle;
            md.UserID = this.UserID;
            md.mDownloadTime = this.mDownloadTime;
            md.mFilePath = this.mFilePath;
            md.progress = this.progress;
            md.mMaxProgress = this.mMaxProgress;
            md.mIsProgressVisible = this.mIsProgressVisible;
            md.mIsChecked = this.mIsChecked;
            return md;
        }
      
    }
}
