using SELMELIO.Attributes;

using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// 依询问记事转档案件模型
    /// </summary>
    [TableAttribute("journal_state")]
    public class TransferJournalModel: JournalModel
    {
        #region 参数定义

        /// <summary>
        /// 用户ID
        /// </summary>
        private string mUserID = null;

        /// <summary>
        /// 依询问记ID
        /// </summary>
        private string mJournalId = null;

        /// <summary>
        /// 转档状态(0：未下载，1：下载中， 2：暂停， 3：取消， 4：错误 5：待提交 6：待审核 7：未通过 8：下载资料 9：编辑)
        /// </summary>
        private int mTransState = 0;

        /// <summary>
        /// 转档类型 0:上传 1:下载 2:上传下载
        /// </summary>
        private int mTransType = 0;

        /// <summary>
        /// 转档进度 
        /// </summary>
        private int mTransProgress = 0;

        /// <summary>
        /// 下载完成时间
        /// </summary>
        private string mDownloadTime = null;

        /// <summary>
        /// 备用字段 上传下载的时候的cookie
        /// </summary>
        private string mCookie = null;
        
        /// <summary>
        /// 是否下载资源 0:否 1:是
        /// </summary>
        private int downloadResType = 1;
       
        /// <summary>
        /// 是否下载或更新操作控制标志
        /// </summary>
        private bool mIsShowDownloading = true;

        /// <summary>
        /// 是否下载或更新操作控制标志
        /// </summary>
        private bool mIsShowUpdate = true;

        /// <summary>
        /// 是否继续操作控制标志
        /// </summary>
        private bool mIsShowContinue = true;

        /// <summary>
        /// 是否启动操作控制标志
        /// </summary>
        private bool mIsShowStart = true;

        /// <summary>
        /// 是否暂停操作控制标志
        /// </summary>
        private bool mIsShowPause = true;

        /// <summary>
        /// 是否删除操作控制标志
        /// </summary>
        private bool mIsShowDelete = true;

        /// <summary>
        /// 遮罩层是否显示
        /// </summary>
        private bool mIsMask = false;
        
        /// <summary>
        /// 遮罩层文字
        /// </summary>
        private string mMaskText = "";

        /// <summary>
        /// 下载速度
        /// </summary>
        private string mSpeed = "";

        #endregion

        #region 对外属性
        
        /// <summary>
        /// 用户ID
        /// </summary>
        [NotNull]
        [MaxLength(32)]
        [JsonProperty("user_id")]
        [Column("user_id")]
        public string UserID
        {
            // UserID is marked NotNull and limited to 32 characters for the journal_state table,
            // but the setter itself accepts null or longer strings, so any check is left to
            // whatever writes the row.
            get { return mUserID; }
            set { mUserID = value;}
        }

        /// <summary>
        /// 依询问记ID
        /// </summary>
        [NotNull]
        [MaxLength(20)]
        [JsonProperty("journal_id")]
        [Column("journal_id")]
        public string JournalId
        {
            // JournalId is capped at 20 characters in the table and maps to "journal_id" in both
            // JSON and the column, so renaming either side breaks reading or storing.
            get { return mJournalId; }
            set { mJournalId = value;}
        }

        /// <summary>
        /// 转档状态(0：未下载，1：下载中， 2：暂停， 3：取消， 4：错误 5：待提交 6：待审核 7：未通过 8：下载资料 9：编辑)
        /// </summary>
        [JsonProperty("trans_state")]
        [Column("trans_state")]
        public int TransState
        {
            // TransState is a plain int with no range check; values outside 0 to 9 are stored and
            // returned unchanged, so callers must keep to the listed codes.
            get { return mTransState; }
            set { mTransState = value;}
        }

        
        /// <summary>
        /// 转档类型 0:上传  1:下载  2:上传下载
        /// </summary>
        [JsonProperty("trans_type")]
        [Column("trans_type")]
        public int TransType
        {
            // TransType defaults to 0, which means upload, until a value is set or read from JSON.
            get { return mTransType; }
            set { mTransType = value; }
        }

        /// <summary>
        /// 下载完成时间
        /// </summary>
        [JsonProperty("download_time")]
        [MaxLength(32)]
        [Column("download_time")]
        public string DownloadTime
        {
            // DownloadTime is kept as a string of at most 32 characters rather than a DateTime, so
            // its format is whatever the writer supplies.
            get { return mDownloadTime; }
            set { mDownloadTime = value; }
        }

        /// <summary>
        /// 转档进度
        /// </summary>
        [JsonProperty("trans_progress")]
        [Column("trans_progress")]
        [Default(0)]
        public int TransProgress
        {
            // TransProgress is not clamped here; the column default of 0 matches the field's
            // initial value.
            get { return mTransProgress; }
            set { mTransProgress = value; }
        }


        /// <summary>
        /// 用户阅读的电子教材的时间(UTC时间)
        /// </summary>
        [JsonIgnore]
        [Column("opentextbook_time")]
        [MaxLength(32)]
        public string OpenTextBookTime
        {
            // OpenTextBookTime is stored in the table but ignored by JSON, so it is never read
            // from or written to server data and lives only locally.
            get; set;
        }

        /// <summary>
        /// 是否下载资源 0:否 1:是
        /// </summary>
        [JsonProperty("downloadRes")]
        [Column("downloadRes")]
        [Default(1)]
        [MaxLength(32)]
        public int IsDownloadResource
        {
            // IsDownloadResource starts at 1 and the column default is also 1, so a record with no
            // value means resources are downloaded.
            get { return downloadResType; }
            set { downloadResType = value; }
        }

        /// <summary>
        /// 是否下载或更新操作控制标志
        /// </summary>
        public bool IsShowDownloading
        {
            // The display flags, mask and speed below carry no JsonProperty or Column attribute
            // and all start as true, false or an empty string.
            get { return mIsShowDownloading; }
            set { mIsShowDownloading = value; }
        }

        /// <summary>
        /// 是否下载或更新操作控制标志
        /// </summary>
        public bool IsShowUpdate
        {
            get { return mIsShowUpdate; }
            set { mIsShowUpdate = value; }
        }

        /// <summary>
        /// 是否继续操作控制标志
        /// </summary>
        public bool IsShowContinue
        {
            get { return mIsShowContinue; }
            set { mIsShowContinue = value; }
        }

        /// <summary>
        /// 是否启动操作控制标志
        /// </summary>
        public bool IsShowStart
        {
            get { return mIsShowStart; }
            set { mIsShowStart = value; }
        }

        /// <summary>
        /// 是否暂停操作控制标志
        /// </summary>
        public bool IsShowPause
        {
            get { return mIsShowPause; }
            set { mIsShowPause = value; }
        }

        /// <summary>
        /// 是否删除操作控制标志
        /// </summary>
        public bool IsShowDelete
        {
            get { return mIsShowDelete; }
            set { mIsShowDelete = value; }
        }

        /// <summary>
        /// 遮罩层是否显示
        /// </summary>
        public bool IsMask
        {
            // The mask starts hidden with empty text, so nothing is overlaid until both are set.
            get { return mIsMask; }
            set { mIsMask = value; }
        }

        /// <summary>
        /// 遮罩层文字
        /// </summary>
        public string MaskText
        {
            get { return mMaskText; }
            set { mMaskText = value; }
        }

        /// <summary>
        /// 下载速度
        /// </summary>
        public string Speed
        {
            get { return mSpeed; }
            set { mSpeed = value; }
        }

        #endregion
    }
}
