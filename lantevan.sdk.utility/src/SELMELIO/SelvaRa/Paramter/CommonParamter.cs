/*
 * Holds the application-wide session values (login and user details, organization, role flags,
 * authorization lists, window and course state) behind one lazily created shared instance. Most
 * members are plain properties over private fields: they store and return values with no checks
 * and no change notification. Callers set them, and other code reads them later, so a read before
 * the first set gives null, false or zero. A few members are worked out on every read instead:
 * network availability, app.config switches, the book folder, token presence and the server clock
 * offset. IsInterfaceUsable combines the token, the ServerTime offset and ServerEndTime to decide
 * whether a service may be called.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Windows;
using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.LocalDB;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using lantevan.sdk.models;
using System.Security.Cryptography;
using System.Windows.Media.Animation;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Threading;
using SELMELIO.Windows;
using System.Windows.Interop;
using System.Configuration;
using SELMELIO.SelvaRa.Common;
using lantevan.sdk.utility.View;

namespace SELMELIO.SelvaRa.Paramter
{
    /// <summary>
    /// 公共参数类
    /// </summary>
    public class CommonParamter : BaseModel
    {
        /// <summary>
        /// The data exchange mode (DataExChangeType); None until one is set.
        /// </summary>
        private ExChangeEnum number = ExChangeEnum.None;
        /// <summary>
        /// Fallback offset for ServerTime, used only when BaseDataHelper.CURRENTSERVERDATETIME does
        /// not parse as a date. It starts at TimeSpan.Zero, so with neither source set the local
        /// clock is taken as the server's.
        /// </summary>
        private TimeSpan mServerTime;


        /// <summary>
        /// Stored and returned as is with no validation; any ExChangeEnum value, None included, is
        /// accepted.
        /// </summary>
        public ExChangeEnum DataExChangeType
        {
            get { return number; }
            set { number = value; }
        }

        /// <summary>
        /// Read-only after type initialization; with no initializer it holds 0, the default for
        /// int.
        /// </summary>
        public static readonly int DEFAULT_VOL;

        #region <单例方式公共类>
        /// <summary>
        /// Created on the first read of Instance and kept for the life of the process. Objects made
        /// with the public constructor are separate and never replace it.
        /// </summary>
        private static CommonParamter uniqueInstance;

        /// <summary>
        /// Lock object taken only around the first creation of uniqueInstance.
        /// </summary>
        private static Object _lock = new object();

        /// <summary>
        /// Every read after the first returns the same object. Values set through Instance are
        /// therefore seen by all code that reads through Instance, but not by separately
        /// constructed objects.
        /// </summary>
        public static CommonParamter Instance
        {
            get
            {
                // Fast path: once the instance exists, reads return it without taking the lock.
                if (uniqueInstance == null)
                {
                    lock (_lock)
                    {
                        // Checked again inside the lock because two threads can both pass the
                        // outer check; the second to enter finds the object already made and does
                        // not create another.
                        if (uniqueInstance == null)
                        {
                            uniqueInstance = new CommonParamter();
                        }
                    }
                }
                return uniqueInstance;
            }
        }
        #endregion

        #region <样式名称通知、事件>
       /// <summary>
       /// 样式名称通知、事件
       /// </summary>
        public static EventHandler WhenAppStyleChanagedHandler;
        #endregion

        /// <summary>
        /// A public constructor exists alongside the singleton region, so separate instances can be
        /// created; each holds its own values.
        /// </summary>
        public CommonParamter() { }

        #region <Properties>

        /// <summary>
        /// The values of the properties below.
        /// </summary>
        private bool mResSwitch;
        private bool mIsExportAnnot;
        /// <summary>
        /// Starts as an empty list, so ActivatedBooks can be enumerated before any value is set;
        /// the setter can still replace it with null.
        /// </summary>
        private List<ActivatedBookModel> mActivatedBooks = new List<ActivatedBookModel>();
        private string mClientVersion;
        private string mClientId;
        private string mProductId;
        /// <summary>
        /// The token that IsTokenExist, and through it IsInterfaceUsable, inspects; null until a
        /// caller assigns one.
        /// </summary>
        private AccessTokenModel mAccToken;
        private string mLoginUserId;
        private string mCurrentUserId;
        private string mOrgsPath;
        private string mOrgID;
        private string mOrgName;
        private bool mIsDoubleSheet;
        private bool mIsTeacher;
        private bool mIsStudent;
        private string mUserRole;
        private string mPhoneNumber;
        private bool mHotZoneSwitch;
        private bool mIsSeeMyBook;
        private string mUserPhotoPathName;
        private string mUserShowName;
        private string mUserPhoto;
        // Kept as object so the parameters load where WPF does not (Mono runs the SDK's plain
        // jobs); the property below is the picture.
        private object mUserDefaultPhoto;
        private string mLoginStatus;
        private bool mIsBindPhone;
        private bool mIsLogin;
        private bool mIsInClass;
        private string mCurrentSubscribedName;
        private bool mIsNeedQrCode;
        private bool mIsVisitorLogin;
        private bool mIsSdk;
        private bool mIsEnableAudit;
        private string mSelectChapterId;
        private bool mIsAutoCloseResWindowWhenTokenInvalid;
        private bool mIsAllow2OpenResWindowWhenTokenInvalid;
        private bool mIsPackageOpen;
        private string mPackageFilePath;
        private bool mIsTeaching;
        private bool mIsDynamicClipsWindowOpened;
        private string mAuditServerHost;
        private bool mIsAllPower;
        private bool mIsModifyUserInfoAuthor;
        private bool mIsUseApp;
        private string mTenantId;
        private DateTime mServerEndTime;
        private string mUserXD;
        private string mUserXK;
        /// <summary>
        /// These authorization lists have no initializer and start null, unlike ActivatedBooks and
        /// UserLstXK, so readers must check for null before enumerating them.
        /// </summary>
        private List<string> mLstAuthorizeXD;
        private List<string> mLstAuthorizeXK;
        private List<string> mLstAuthorizePublisher;
        private List<string> mLstAuthorizeBookIds;
        private IBaseTextBookBase mTextBookBase;

        /// <summary>
        /// 激活书本记录
        /// </summary>
        public List<ActivatedBookModel> ActivatedBooks
        {
            // Returns the list itself, not a copy. Adding to it changes the state that every
            // reader of the shared instance sees.
            get { return mActivatedBooks; }
            set { mActivatedBooks = value; }
        }

        /// <summary>
        /// 客户端唯一标识
        /// </summary>
        public string ClientId
        {
            get { return mClientId; }
            set { mClientId = value; }
        }

        /// <summary>
        /// 产品ID
        /// </summary>
        public string ProductId
        {
            get { return mProductId; }
            set { mProductId = value; }
        }

        public string ClientVersion
        {
            get { return mClientVersion; }
            set { mClientVersion = value; }
        }

        /// <summary>
        /// 访问Token
        /// </summary>
        public AccessTokenModel AccToken
        {
            get { return mAccToken; }
            set { mAccToken = value; }
        }

        /// <summary>
        /// 登录用户ID
        /// </summary>
        public string LoginUserId
        {
            get { return mLoginUserId; }
            set { mLoginUserId = value; }
        }

        /// <summary>
        /// 当前用户ID
        /// </summary>
        public string CurrentUserId
        {
            get { return mCurrentUserId; }
            set { mCurrentUserId = value; }
        }

        private string mLoginUserName;
        /// <summary>
        /// 登录用户名
        /// </summary>
        public string LoginUserName
        {
            get { return mLoginUserName; }
            set { mLoginUserName = value; }
        }

        private string mLoginPsw;
        /// <summary>
        /// 登录密码
        /// </summary>
        public string LoginPsw
        {
            get { return mLoginPsw; }
            set { mLoginPsw = value; }
        }

        /// <summary>
        /// 所有的兼职机构
        /// </summary>
        public string OrgsPath
        {
            get { return mOrgsPath; }
            set { mOrgsPath = value; }
        }

        /// <summary>
        /// 当前机构ID
        /// </summary>
        public string OrgID
        {
            get { return mOrgID; }
            set { mOrgID = value; }
        }

        /// <summary>
        /// 机构名
        /// </summary>
        public string OrgName
        {
            get { return mOrgName; }
            set { mOrgName = value; }
        }

        /// <summary>
        /// 是否是双面屏设备
        /// </summary>
        public bool IsDoubleSheet
        {
            get { return mIsDoubleSheet; }
            set { mIsDoubleSheet = value; }
        }

        /// <summary>
        /// 是否老师
        /// </summary>
        public bool IsTeacher
        {
            // IsTeacher and IsStudent are independent flags; nothing here keeps them exclusive of
            // each other or in step with UserRole.
            get { return mIsTeacher; }
            set { mIsTeacher = value; }
        }

        /// <summary>
        /// 是否学生
        /// </summary>
        public bool IsStudent
        {
            get { return mIsStudent; }
            set { mIsStudent = value; }
        }

        /// <summary>
        /// 用户角色
        /// </summary>
        public string UserRole
        {
            get { return mUserRole; }
            set { mUserRole = value; }
        }

        /// <summary>
        /// 手机号
        /// </summary>
        public string PhoneNumber
        {
            get { return mPhoneNumber; }
            set { mPhoneNumber = value; }
        }

        /// <summary>
        /// 资源检测开关
        /// </summary>
        public bool ResSwitch
        {
            get { return mResSwitch; }
            set { mResSwitch = value; }
        }

        /// <summary>
        /// 热区检测开关
        /// </summary>
        public bool HotZoneSwitch
        {
            get { return mHotZoneSwitch; }
            set { mHotZoneSwitch = value; }
        }

        /// <summary>
        /// 是否查看我的书籍
        /// </summary>
        public bool IsSeeMyBook
        {
            get { return mIsSeeMyBook; }
            set { mIsSeeMyBook = value; }
        }

        /// <summary>
        /// 是否成功连接到网络
        /// </summary>
        public bool GetInternetState
        {
            // Queried on every read, not cached. NetworkInterface.GetIsNetworkAvailable reports
            // whether any network connection is up, which does not show that a server can be
            // reached.
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }

        /// <summary>
        /// 用户头像
        /// </summary>
        public string UserPhotoPathName
        {
            get { return mUserPhotoPathName; }
            set { mUserPhotoPathName = value; }
        }

        /// <summary>
        /// 用户手机号
        /// </summary>
        public string UserShowName
        {
            get { return mUserShowName; }
            set { mUserShowName = value; }
        }

        /// <summary>
        /// 用户头像
        /// </summary>
        public string UserPhoto
        {
            get { return mUserPhoto; }
            set { mUserPhoto = value; }
        }

        /// <summary>
        /// 用户默认头像
        /// </summary>
        public System.Windows.Media.ImageSource UserDefaultPhoto
        {
            // The setter accepts only ImageSource, so the cast back cannot fail; an unset or null
            // value returns null.
            get { return (System.Windows.Media.ImageSource)mUserDefaultPhoto; }
            set { mUserDefaultPhoto = value; }
        }

        /// <summary>
        /// 登录状态
        /// </summary>
        public string LoginStatus
        {
            get { return mLoginStatus; }
            set { mLoginStatus = value; }
        }

        /// <summary>
        /// 绑定手机号
        /// </summary>
        public bool IsBindPhone
        {
            get { return mIsBindPhone; }
            set { mIsBindPhone = value; }
        }

        /// <summary>
        /// 教材配套在线课程登录
        /// </summary>
        public bool IsLogin
        {
            get { return mIsLogin; }
            set { mIsLogin = value; }
        }

        /// <summary>
        /// 教材配套在线课程身份
        /// </summary>

        public bool IsInClass
        {
            get { return mIsInClass; }
            set { mIsInClass = value; }
        }

        /// <summary>
        /// 当前订阅学习名称
        /// </summary>
        public string CurrentSubscribedName
        {
            get { return mCurrentSubscribedName; }
            set { mCurrentSubscribedName = value; }
        }

        /// <summary>
        /// mToken存在标记位
        /// </summary>
        public bool IsTokenExist
        {
            // The null-conditional makes a missing AccToken count as no token, and an empty Token
            // string also gives false.
            get { return !string.IsNullOrEmpty(AccToken?.Token); }
        }

        /// <summary>
        /// 资源下载
        /// </summary>
        public int ResourceDownload
        {
            get
            {
                int value;
                // Reads app.config on each access. A missing key or non-numeric text gives 0, so
                // "3" yields 3 and "abc" yields 0.
                return int.TryParse(ConfigurationManager.AppSettings["ResourceDownload"], out value) ? value : 0;
            }
        }

        /// <summary>
        /// 书目录路径
        /// </summary>
        public string BookDir
        {
            // Rebuilt on each read from the resources root and the main folder. Path.Combine
            // returns the second part alone if that part is an absolute path.
            get { return System.IO.Path.Combine(SystemDomains.ResourcesPath, SELMELIO.SelvaRa.Common.Utilities.GetLantevanMainFolderPath()); }
        }

        public string BookDir53
        {
            // When the BookDir53 key is present in app.config, its value replaces the computed
            // BookDir; only an absent key falls back.
            get { return ConfigurationManager.AppSettings["BookDir53"] ?? BookDir; }
        }

        /// <summary>
        /// 二维码标志位
        /// </summary>
        public bool IsNeedQrCode
        {
            get { return mIsNeedQrCode; }
            set { mIsNeedQrCode = value; }
        }

        /// <summary>
        /// 新技术，课堂记录按钮入口（预留）
        /// </summary>
        public bool IsJournalEnable
        {
            // Exact, case-sensitive match: only the text true turns it on, so True, any other text
            // or a missing key gives false.
            get { return ConfigurationManager.AppSettings["IsJournalEnable"] == "true"; }
        }

        /// <summary>
        /// 是否是访客登录
        /// </summary>
        public bool IsVisitorLogin
        {
            get { return mIsVisitorLogin; }
            set { mIsVisitorLogin = value; }
        }

        /// <summary>
        /// 是否是SDK方式
        /// </summary>
        public bool IsSdk
        {
            get { return mIsSdk; }
            set { mIsSdk = value; }
        }

        /// <summary>
        /// 接口是否可用
        /// </summary>
        public bool IsInterfaceUsable(string interfaceName)
        {
            // A service is usable for a signed-in user (with a token) while the tenant's service
            // has not ended by the server's clock; with no end time known it has.
            return !string.IsNullOrEmpty(interfaceName) && IsTokenExist
                && DateTime.Now.Add(ServerTime) <= ServerEndTime;
        }

        /// <summary>
        /// 是否启用账号密码同步上传
        /// </summary>
        public bool IsEnableAudit
        {
            get { return mIsEnableAudit; }
            set { mIsEnableAudit = value; }
        }

        /// <summary>
        /// 内部员工
        /// </summary>
        public bool IsInternalUse
        {
            // Same exact, case-sensitive comparison as IsJournalEnable, read from app.config on
            // every access.
            get { return ConfigurationManager.AppSettings["IsInternalUse"] == "true"; }
        }

        /// <summary>
        /// 点击的章节
        /// </summary>
        public string SelectChapterId
        {
            get { return mSelectChapterId; }
            set { mSelectChapterId = value; }
        }

        #region <补充说明>
        /// <summary>
        /// 多资源窗口是否已经打开
        /// 当通过登录接口传入没收费标记时，会进行token有效性验证，
        /// 如果无效会自动关闭
        /// </summary>
        public bool IsAutoCloseResWindowWhenTokenInvalid
        {
            get { return mIsAutoCloseResWindowWhenTokenInvalid; }
            set { mIsAutoCloseResWindowWhenTokenInvalid = value; }
        }

        /// <summary>
        /// 是否允许打开资源窗口
        /// </summary>
        public bool IsAllow2OpenResWindowWhenTokenInvalid
        {
            get { return mIsAllow2OpenResWindowWhenTokenInvalid; }
            set { mIsAllow2OpenResWindowWhenTokenInvalid = value; }
        }

        #endregion

        #region <新增屏效组件参数>
        /// <summary>
        /// 标识组包发布流程打开书本
        /// </summary>
        public bool IsPackageOpen
        {
            get { return mIsPackageOpen; }
            set { mIsPackageOpen = value; }
        }

        /// <summary>
        /// 组包发布目录路径存储（用于关闭书本时删除此文件夹）
        /// </summary>
        public string PackageFilePath
        {
            get { return mPackageFilePath; }
            set { mPackageFilePath = value; }
        }

        /// <summary>
        /// 标志位（教材是否处于教学模式）
        /// </summary>
        public bool IsTeaching
        {
            get { return mIsTeaching; }
            set { mIsTeaching = value; }
        }

        /// <summary>
        /// 动画演示窗口是否已经打开
        /// </summary>
        public bool IsDynamicClipsWindowOpened
        {
            get { return mIsDynamicClipsWindowOpened; }
            set { mIsDynamicClipsWindowOpened = value; }
        }

        /// <summary>
        /// 审核服网路
        /// </summary>
        public string AuditServerHost
        {
            get { return mAuditServerHost; }
            set { mAuditServerHost = value; }
        }

        /// <summary>
        /// 服务器时间
        /// </summary>
        public TimeSpan ServerTime
        {
            get
            {
                // The server clock's lead over this machine's, from the last server time fetched
                // (HttpHelper.GetServerTime); the value set last when none was fetched.
                DateTime serverNow;
                // Recomputed on each read against the current local time. Example: if the stored
                // server time parses as 10:00:05 and the local clock reads 10:00:00, the offset is
                // +5 seconds. Text that does not parse, including null, falls back to mServerTime.
                return DateTime.TryParse(BaseDataHelper.CURRENTSERVERDATETIME, out serverNow) ? serverNow - DateTime.Now : mServerTime;
            }
            // Only code in this assembly can set the fallback, and the value counts only while the
            // stored server time fails to parse.
            internal set { mServerTime = value; }
        }

        /// <summary>
        /// 工作平板是否拥有所有模块权限
        /// </summary>
        public bool IsAllPower
        {
            get { return mIsAllPower; }
            set { mIsAllPower = value; }
        }

        /// <summary>
        /// 是否具有修改用户信息权限
        /// </summary>
        public bool IsModifyUserInfoAuthor
        {
            get { return mIsModifyUserInfoAuthor; }
            set { mIsModifyUserInfoAuthor = value; }
        }
        #endregion

        /// <summary>
        /// 是否使用 app 登录成功
        /// </summary>
        public bool IsUseApp
        {
            get { return mIsUseApp; }
            set { mIsUseApp = value; }
        }
        /// <summary>
        /// 租户ID
        /// </summary>
        public string TenantId
        {
            get { return mTenantId; }
            set { mTenantId = value; }
        }

        /// <summary>
        /// 服务器结束时间
        /// </summary>
        public DateTime ServerEndTime
        {
            // IsInterfaceUsable compares the server-adjusted current time against this value. With
            // a +5 second offset, local time 10:00:00 and an end of 10:00:03, the adjusted time is
            // 10:00:05, which is past the end, so it returns false; an end of 10:00:05 or later
            // returns true.
            get { return mServerEndTime; }
            set { mServerEndTime = value; }
        }

        /// <summary>
        /// 是否是学段登录
        /// </summary>
        public string UserXD
        {
            get { return mUserXD; }
            set { mUserXD = value; }
        }

        /// <summary>
        /// 是否是学科登录
        /// </summary>
        public string UserXK
        {
            get { return mUserXK; }
            set { mUserXK = value; }
        }

        /// <summary>
        /// Public field, not a property, starting as an empty list. It is separate from
        /// lstAuthorizeXK and UserXK, and the class does not keep them in step.
        /// </summary>
        public List<string> UserLstXK = new List<string>();

        /// <summary>
        /// 学段权限
        /// </summary>
        public List<string> lstAuthorizeXD
        {
            get { return mLstAuthorizeXD; }
            set { mLstAuthorizeXD = value; }
        }

        /// <summary>
        /// 学科权限
        /// </summary>
        public List<string> lstAuthorizeXK
        {
            get { return mLstAuthorizeXK; }
            set { mLstAuthorizeXK = value; }
        }

        /// <summary>
        /// 出版社权限
        /// </summary>
        public List<string> lstAuthorizePublisher
        {
            get { return mLstAuthorizePublisher; }
            set { mLstAuthorizePublisher = value; }
        }

        /// <summary>
        /// 书含有的权限
        /// </summary>
        public List<string> lstAuthorizeBookIds
        {
            get { return mLstAuthorizeBookIds; }
            set { mLstAuthorizeBookIds = value; }
        }

        /// <summary>
        /// The note size and the books-only flag of the properties below.
        /// </summary>
        private double mNoteWidth = 0d;
        /// <summary>
        /// Both note dimensions start at 0 and are stored without clamping, so zero or negative
        /// sizes reach readers unchanged.
        /// </summary>
        private double mNoteHeight = 0d;
        private bool mIsOnlyBooksUser = false;

        public double NoteWidth
        {
            get { return mNoteWidth; }
            set { mNoteWidth = value; }
        }

        public double NoteHeight
        {
            get { return mNoteHeight; }
            set { mNoteHeight = value; }
        }
        /// <summary>
        /// Public field rather than a property, so writes go straight to it; starts false.
        /// </summary>
        public bool IsHiddenBookOperator = false;
        /// <summary>
        /// 是否是只含有xd、xk权限的用户
        /// </summary>
        public bool IsOnlyBooksUser
        {
            get { return mIsOnlyBooksUser; }
            set { mIsOnlyBooksUser = value; }
        }

        /// <summary>
        /// Starts null, like the other authorization lists, until a caller assigns one.
        /// </summary>
        private List<string> mLstAuthorizeTsIds;
        /// <summary>
        /// 学科权限
        /// </summary>
        public List<string> lstAuthorizeTsIds
        {
            get { return mLstAuthorizeTsIds; }
            set { mLstAuthorizeTsIds = value; }
        }


        /// <summary>
        /// Starts false; the class only stores the flag, and callers decide when it is set.
        /// </summary>
        private bool mShowCloseBookCheckInfo;
        /// <summary>
        /// 课堂结束是否需要判断是否音频视频文件在播放标识位
        /// </summary>
        public bool ShowCloseBookCheckInfo
        {
            get { return mShowCloseBookCheckInfo; }
            set { mShowCloseBookCheckInfo = value; }
        }

        /// <summary>
        /// These course flags are public fields that start false; the class itself never changes
        /// them, so callers are responsible for both setting and clearing them.
        /// </summary>
        public bool CourseIsClassing = false;

        public bool CourseIsOnline = false;

        public bool CoursePackageIsParsing = false;

        /// <summary>
        /// Starts as an empty string, not null, so it can be compared or concatenated before a
        /// value is set without a null check.
        /// </summary>
        public string CoursePackageExtension = string.Empty;

        /// <summary>
        /// 教材库右上角关注功能开关(true:开启关注功能 false:不开启关注功能)
        /// </summary>
        public bool IsYongZhongEnable = false;

        /// <summary>
        /// Plain access to mTextBookBase, held as the interface type; null until a caller assigns
        /// an implementation.
        /// </summary>
        public IBaseTextBookBase TextBookBase
        {
            get { return mTextBookBase; }
            set { mTextBookBase = value; }
        }
    }
    #endregion
}
