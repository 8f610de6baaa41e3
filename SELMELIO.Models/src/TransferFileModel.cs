using SELMELIO.Enums;
using System.Threading;
using SELMELIO.Utilities;

namespace SELMELIO.Models
{
    #region TransferFileModel

    /// <summary>
    /// One queued upload or download: where it comes from and goes, its size and progress, and the
    /// thread, events and timer driving it.
    /// </summary>
    public class TransferFileModel : BaseModel
    {        
        private object objLock = new object();

        /// <summary>
        /// 操作文件队列的信息更新
        /// </summary>
        public NotifyInfo NotifyChangeCallBack;

        public string NewName { get; set; }

        public bool IsUnZip { get; set; }

        private string mDestPath;
        private string mUploadSubjoinPath; //追加的下载路径
        /// <summary>
        /// 目标路径
        /// </summary>
        public string SrcFullName { get; set; }

        /// <summary>
        /// 下载文件地址
        /// </summary>
        public string UrlPathName { get; set; }

        private string mSrcPath;
        /// <summary>
        /// 原路径
        /// </summary>
        public string SrcPath
        {
            get { return this.mSrcPath; }
            set
            {
                // Null is stored as an empty string so path joining and comparisons never meet
                // null; the same holds for DestPath, UploadSubjoinPath and FileName.
                if (value == null) value = ""; 
                this.mSrcPath = value;
            }
        }
        /// <summary>
        /// 目标路径
        /// </summary>
        public string DestPath
        {
            get { return this.mDestPath; }
            set
            {
                if (value == null) value = "";
                this.mDestPath = value;
            }
        }
        /// <summary>
        /// 目标路径
        /// </summary>
        public string DestFullName { get; set; }
        
        /// <summary>
        /// 下载文件的追加路径
        /// </summary>
        public string UploadSubjoinPath {
            get { return this.mUploadSubjoinPath; }
            set
            {
                if (value == null) value = "";
                this.mUploadSubjoinPath = value;
            }
         }

        private string mFileName;
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName
        {
            get { return this.mFileName; }
            set
            {
                if (value == null) value = "";
                this.mFileName = value;
            }
        }

        public string ContentFlag { get; set; }
        public string FileFormat { get; set; }

        public string TbImage { get; set; }

        private string title;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        private bool isSelected;

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }


        private long mFileSize;
        /// <summary>
        /// 文件大小
        /// </summary>
        public long FileSize
        {
            get { return this.mFileSize; }
            set { this.mFileSize = value; }
        }

        private long mFinishedSize;
        /// <summary>
        /// 文件完成大小
        /// </summary>
        public long FinishedSize
        {
            get { return this.mFinishedSize; }
            set { this.mFinishedSize = value; }
        }

        /// <summary>
        /// Held as display text, so it cannot be used for arithmetic without parsing.
        /// </summary>
        private string mTransSpeed;
        /// <summary>
        /// 传输速度
        /// </summary>
        public string TransSpeed
        {
            get { return this.mTransSpeed; }
            set { this.mTransSpeed = value; }
        }

        private DeviceFlags mDeviceFlag;
        /// <summary>
        /// 目标设备
        /// </summary>
        public DeviceFlags DeviceFlag
        {
            get { return this.mDeviceFlag; }
            set { this.mDeviceFlag = value; }
        }

        private TransferState mTransState;
        /// <summary>
        /// 传输状态
        /// </summary>
        public TransferState TransState
        {
            get
            {
                return this.mTransState;
            }
            set
            {
                this.mTransState = value;
            }
        }

        private TransferType mTransType;
        /// <summary>
        /// 传输方式
        /// </summary>
        public TransferType TransType
        {
            get { return this.mTransType; }
            set
            {
                this.mTransType = value;
            }
        }

        private TransferMode mTransMode;
        /// <summary>
        /// 传输模式
        /// </summary>
        public TransferMode TransMode
        {
            get { return this.mTransMode; }
            set { this.mTransMode = value; }
        }

        /// <summary>
        /// Whole-number percent, so with a 1,000-byte file and 333 bytes finished this would be 33.
        /// </summary>
        private int mProgressPercent;
        /// <summary>
        /// 文件传输进度
        /// </summary>
        public int ProgressPercent
        {
            get { return this.mProgressPercent; }
            set
            {
                this.mProgressPercent = value;
            }
        }
        private string mRemainingTime;

        /// <summary>
        /// 剩余时间
        /// </summary>
        public string RemainingTime
        {
            get { return this.mRemainingTime; }
            set { this.mRemainingTime = value; }
        }

        private Thread mDealFileThread;
        /// <summary>
        /// 文件处理线程
        /// </summary>
        public Thread DealFileThread
        {
            get { return this.mDealFileThread; }
            set { this.mDealFileThread = value; }
        }

        /// <summary>
        /// Shared with the transfer thread; a manual reset event stays signalled until reset,
        /// letting a paused thread wait on it.
        /// </summary>
        private ManualResetEvent mManualResetEvent;
        /// <summary>
        /// 线程运行状态
        /// </summary>
        public ManualResetEvent ManualReset
        {
            get { return this.mManualResetEvent; }
            set { this.mManualResetEvent = value; }
        }

        /// <summary>
        /// An auto reset event lets one waiting thread through per signal and then closes again on
        /// its own.
        /// </summary>
        private AutoResetEvent mSDKResetEvent;
        /// <summary>
        /// SDK线程运行状态
        /// </summary>
        public AutoResetEvent SDKResetEvent
        {
            get { return this.mSDKResetEvent; }
            set { this.mSDKResetEvent = value; }
        }

        /// <summary>
        /// Kept apart from FileSize, which is the size of this one file, so the two can differ.
        /// </summary>
        private long mTransSize;
        /// <summary>
        /// 文件传输总大小
        /// </summary>
        public long TransSize
        {
            get { return this.mTransSize; }
            set { this.mTransSize = value; }
        }

        private ChaptersModel mChapterMdl;
        /// <summary>
        /// 章节数据源
        /// </summary>
        public ChaptersModel ChapterMdl
        {
            get { return this.mChapterMdl; }
            set { this.mChapterMdl = value; }
        }

        private bool mIsOverride;
        /// <summary>
        /// 是否覆盖
        /// </summary>
        public bool IsOverride
        {
            get { return this.mIsOverride; }
            set { this.mIsOverride = value; }
        }

        private UserResourceModel mUserRm;
        /// <summary>
        /// 用户资源
        /// </summary>
        public UserResourceModel UserRm
        {
            get { return this.mUserRm; }
            set
            {
                this.mUserRm = value;
                // Setting a user resource also resets IsInsertDB: null means there is no existing
                // record, so one must be inserted; assign IsInsertDB after UserRm if it must
                // differ.
                this.IsInsertDB = (this.mUserRm == null);
            }
        }

        private bool mIsInsertDB;
        /// <summary>
        /// 是否插入数据库
        /// </summary>
        public bool IsInsertDB
        {
            get { return this.mIsInsertDB; }
            set { this.mIsInsertDB = value; }
        }

        private string mBucketName;
        /// <summary>
        /// 桶名
        /// </summary>
        public string BucketName
        {
            get { return this.mBucketName; }
            set { this.mBucketName = value; }
        }

        private string mRegName;
        /// <summary>
        /// 注册名称
        /// </summary>
        public string RegName
        {
            get { return this.mRegName; }
            set { this.mRegName = value; }
        }

        private string mLastWriteTime;
        /// <summary>
        /// 文件最后一次修改时间
        /// </summary>
        public string LastWriteTime
        {
            get { return this.mLastWriteTime; }
            set { this.mLastWriteTime = value; }
        }

        private int mSpecialFlg;
        /// <summary>
        /// 特殊情况标识
        /// </summary>
        public int SpecialFlg
        {
            get { return this.mSpecialFlg; }
            set { this.mSpecialFlg = value; }
        }

        private Timer mTransTimer;
        /// <summary>
        /// 传输计时器
        /// </summary>
        public Timer TransTimer
        {
            get { return this.mTransTimer; }
            set { this.mTransTimer = value; }
        }

        /// <summary>
        /// Finished size at the previous speed sample; the difference from FinishedSize over the
        /// timer interval gives the speed, for example 3,000,000 minus 2,000,000 bytes over one
        /// second is about 1 MB/s.
        /// </summary>
        private long mBeforFinishSize;
        /// <summary>
        /// 稍微一下操作之前的传输大小
        /// </summary>
        public long BeforFinishSize
        {
            get { return this.mBeforFinishSize; }
            set { this.mBeforFinishSize = value; }
        }

        private bool mShowSpeedFlg;
        /// <summary>
        /// 是否显示传输速度
        /// </summary>
        public bool ShowSpeedFlg
        {
            get { return this.mShowSpeedFlg; }
            set { this.mShowSpeedFlg = value; }
        }

        private AppCenterModel mAppCenter;
        /// <summary>
        /// 应用中心的模型
        /// </summary>
        public AppCenterModel AppCenter
        {
            get { return this.mAppCenter; }
            set { this.mAppCenter = value; }
        }

        /// <summary>
        /// Spelled differently from LastWriteTime and kept as a separate value: it holds the time
        /// to write back to the server after upload, since uploading changes it.
        /// </summary>
        private string mLastWirteTime;
        /// <summary>
        /// 上传完后更新服务器中 LastWriteTime
        /// 因为上传会被修改
        /// </summary>
        public string LastWirteTime
        {
            get { return this.mLastWirteTime; }
            set { this.mLastWirteTime = value; }
        }

        /// <summary>
        /// Nullable so that having no value here is distinct from a timeout of zero.
        /// </summary>
        private int? mRwTimeout;
        public int? RwTimeout
        {
            get { return this.mRwTimeout; }
            set { this.mRwTimeout = value; }
        }

        private bool mThrowEx;
        public bool ThrowEx
        {
            get { return this.mThrowEx; }
            set { this.mThrowEx = value; }
        }

        private int mManagedThreadId;
        public int ManagedThreadId { get { return this.mManagedThreadId; } set { this.mManagedThreadId = value; } }

        /// <summary>
        /// Public and readonly so outside code can lock on this same object for the whole life of
        /// the transfer.
        /// </summary>
        public readonly object Locker = new object();

        private int mIsUnZipState;
        public int IsUnZipState
        {
            get { return this.mIsUnZipState; }
            set { this.mIsUnZipState = value; }
        }

        // The SelvaRa transfer helpers (lantevan.sdk.utility) read and write these: the names
        // they use for the members above, and the upload's own details.

        /// <summary>
        /// The address the file is downloaded from or uploaded to (the same as UrlPathName).
        /// </summary>
        public string TransferUrl { get { return UrlPathName; } set { UrlPathName = value; } }

        /// <summary>
        /// Where the file goes: the local file of a download, the server path of an upload (the
        /// same as DestFullName and FullDestFilePath).
        /// </summary>
        public string SavePath { get { return DestFullName; } set { DestFullName = value; } }

        public string FullDestFilePath { get { return DestFullName; } set { DestFullName = value; } }

        /// <summary>
        /// The local file an upload reads (the same as SrcFullName and SourceFilePath).
        /// </summary>
        public string SourceFile { get { return SrcFullName; } set { SrcFullName = value; } }

        public string SourceFilePath { get { return SrcFullName; } set { SrcFullName = value; } }

        public string TraFileName { get { return FileName; } set { FileName = value; } }

        public string TraFileExt { get { return FileFormat; } set { FileFormat = value; } }

        public long Size { get { return FileSize; } set { FileSize = value; } }

        public DeviceFlags TransFlags { get { return DeviceFlag; } set { DeviceFlag = value; } }

        public bool IsNeedOverride { get { return IsOverride; } set { IsOverride = value; } }

        public NotifyInfo Notify { get { return NotifyChangeCallBack; } set { NotifyChangeCallBack = value; } }

        public TransferState State { get { return TransState; } set { TransState = value; } }

        public string FileId { get; set; }

        /// <summary>
        /// The id of the resource the transfer is for.
        /// </summary>
        public string ResId { get; set; }

        private double mProgress;
        /// <summary>
        /// Percent done, 0 to 100; the manager window's progress bar follows it.
        /// </summary>
        public double Progress
        {
            get { return mProgress; }
            set { ChkAndSet(ref mProgress, value); }
        }

        /// <summary>
        /// The speed as the manager window shows it (the same as TransSpeed).
        /// </summary>
        public string TransferSpeed { get { return TransSpeed; } set { TransSpeed = value; } }

        /// <summary>
        /// The local picture of the file (the same as TbImage) and, loaded, the picture itself.
        /// </summary>
        public string AbsoLocalImgPath { get { return TbImage; } set { TbImage = value; } }

        public object Icon { get; set; }

        /// <summary>
        /// The icon of the file's type (its path).
        /// </summary>
        public string FileTypeImage { get; set; }

        /// <summary>
        /// When the transfer was last (re)started and when it finished.
        /// </summary>
        public System.DateTime TransferTime { get; set; }

        public System.DateTime? FinishedTime { get; set; }

        public bool IsDest { get; set; }

        public string IpAddress { get; set; }

        public bool IsPush { get; set; }

        public bool IsSync { get; set; }

        public DeviceType DestDeviceType { get; set; }

        private TransferDetailInfo mTransDetailInfo;

        public TransferDetailInfo TransDetailInfo
        {
            get { return mTransDetailInfo ?? (mTransDetailInfo = new TransferDetailInfo(this)); }
        }
    }

    #endregion
}
