using System;
using SELMELIO.Attributes;

using Newtonsoft.Json;

using SELMELIO.Enums;
using SELMELIO.Models.Transfer;
namespace SELMELIO.Models
{
    /// <summary>
    /// 电子教材下载模型
    /// </summary>
    [TableAttribute("textbooks_state")]
    public class TransferTextbookModel: TextbookModel
    {
        #region 参数定义

        /// <summary>
        /// 用户ID
        /// </summary>
        private string mUserID = null;

        /// <summary>
        /// 教材ID
        /// </summary>
        private string mTextBookId = null;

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
        private string mCookie= null;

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

        /// <summary>
        /// 是否显示下载按钮
        /// </summary>
        private bool mShowDownloadBtn = false;

        /// <summary>
        /// 教材制作状态
        /// </summary>
        private Int32 mAuditState = 0;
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
            // UserID is NotNull with a limit of 32 characters in textbooks_state; the setter does
            // no checking.
            get { return mUserID; }
            set { mUserID = value; }
        }

        /// <summary>
        /// 教材ID
        /// </summary>
        [NotNull]
        [MaxLength(20)]
        [JsonProperty("textbook_id")]
        [Column("textbook_id")]
        public string TextBookId
        {
            // TextBookId is capped at 20 characters and maps to "textbook_id" in both JSON and the
            // table.
            get { return mTextBookId; }
            set { mTextBookId = value; }
        }

        /// <summary>
        /// 转档状态(0：未下载，1：下载中， 2：暂停， 3：取消， 4：错误 5：待提交 6：待审核 7：未通过 8：下载资料 9：编辑)
        /// </summary>
        [JsonProperty("trans_state")]
        [Column("trans_state")]
        public int TransState
        {
            // TransState uses the same 0 to 9 codes as the journal model, with no range check.
            get { return mTransState; }
            set { mTransState = value; }
        }


        /// <summary>
        /// 转档类型 0:上传  1:下载  2:上传下载
        /// </summary>
        [JsonProperty("trans_type")]
        [Column("trans_type")]
        public int TransType
        {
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
            // OpenTextBookTime is ignored by JSON and only persisted in the local table.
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
            // IsDownloadResource defaults to 1 both in the field and in the column.
            get { return downloadResType; }
            set { downloadResType = value; }
        }

        /// <summary>
        /// 是否下载或更新操作控制标志
        /// </summary>
        public bool IsShowDownloading
        {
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
        /// <summary>
        /// 是否显示下载按钮
        /// </summary>
        public bool ShowDownloadBtn
        {
            // The download button starts hidden, unlike the other action flags, which start shown.
            get { return mShowDownloadBtn; }
            set { mShowDownloadBtn = value; }
        }

        /// <summary>
        /// 下载链接的uid【用于编辑完成后的下载】
        /// </summary>
        public string DownloadUid
        {
            // DownloadUid is computed on every read and never stored. For example, user "u1" with
            // textbook "b9" gives "u1b9". A null part acts as empty, so both null gives an empty
            // string.
            get
            {
                //用户ID与教材ID拼接
                return UserID + TextBookId;
            }
        }
        /// <summary>
        /// 教材制作状态
        /// </summary>
        public Int32 AuditState
        {
            // AuditState is a plain int starting at 0 and is not bound to JSON or a column.
            get { return this.mAuditState; }
            set { this.mAuditState = value; }
        }

        /// <summary>
        /// 检查用户是否购买此书
        /// </summary>
        public bool DownloadBookByMyBookFlg
        {
            // The three flags below are auto-properties with no mapping attributes and start as
            // false.
            get;
            set;
        }
        public bool DownloadBookByMyBookOnlyPdf
        {
            get;
            set;
        }

        public bool MyBookShowFlg
        {
            get;
            set;
        }

        #region 下载队列状态 (lantevan.sdk.transfer)

        /// <summary>
        /// The download of this book is running (not stored).
        /// </summary>
        [JsonIgnore]
        public bool IsStarted { get; set; }

        /// <summary>
        /// The book's files are all downloaded.
        /// </summary>
        [Column("is_finished")]
        [Default(0)]
        public bool IsOnfinished { get; set; }

        /// <summary>
        /// The download step; Activiting with IsStarted false reads as paused (not stored).
        /// </summary>
        [JsonIgnore]
        public DownloadStateEnum DownloadState { get; set; }

        /// <summary>
        /// DownloadState as a number, for logs and bindings.
        /// </summary>
        [JsonIgnore]
        public int DownloadStateFlg
        {
            get { return (int)DownloadState; }
        }

        /// <summary>
        /// Tells bound views that the download flags changed.
        /// </summary>
        public void DownloadFlgChanged()
        {
            OnPropertyChanged("IsStarted");
            OnPropertyChanged("IsOnfinished");
            OnPropertyChanged("IsDeleted");
            OnPropertyChanged("DownloadState");
            OnPropertyChanged("DownloadStateFlg");
        }

        /// <summary>
        /// The size shown for the book (not stored).
        /// </summary>
        [JsonIgnore]
        public string BookFileSize { get; set; }

        /// <summary>
        /// The download type the front end asked for.
        /// </summary>
        [Column("download_type")]
        [Default(0)]
        public int DownloadType { get; set; }

        /// <summary>
        /// How the book came: URLDownload when its files were downloaded.
        /// </summary>
        [Column("download_flg")]
        [Default(0)]
        public DownloadTypeEnum DownloadFlg { get; set; }

        /// <summary>
        /// The chapter tree of the running download (not stored).
        /// </summary>
        [JsonIgnore]
        public ChaptersModelList DownloadChapters { get; set; }

        /// <summary>
        /// Stored chapter records, "bookId,...,checked flag" each.
        /// </summary>
        [Column("download_chapters")]
        public string TBDownloadChapters { get; set; }

        /// <summary>
        /// Deleted from my textbooks; the row stays.
        /// </summary>
        [Column("is_deleted")]
        [Default(0)]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// When the book was deleted, "yyyy-MM-dd HH:mm:ss fff".
        /// </summary>
        [Column("delete_time")]
        [MaxLength(32)]
        public string DeldateTime { get; set; }

        /// <summary>
        /// The licence's expiry; "1101000" marks a book that is not activated.
        /// </summary>
        [Column("expire_date")]
        [MaxLength(32)]
        public string ExpireDate { get; set; } = string.Empty;

        /// <summary>
        /// Every file of the book is downloaded.
        /// </summary>
        public bool IsTextbookFinished()
        {
            return IsOnfinished && TransProgress >= 100;
        }

        #endregion

        #endregion
        #region 获取教材详情
        /// <summary>
        /// 教材Clone
        /// </summary>
        /// <returns></returns>
        public new TransferTextbookModel Clone()
        {
            // MemberwiseClone is a shallow copy. Strings and values are duplicated into the new
            // object, but any reference fields inherited from TextbookModel are shared with the
            // original. The new keyword hides the base Clone, so a call through a TextbookModel
            // reference uses the base version instead.
            return this.MemberwiseClone() as TransferTextbookModel;
        }
        #endregion
    }

    
}
