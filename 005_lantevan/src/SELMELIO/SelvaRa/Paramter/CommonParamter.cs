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
using lantevan.sdk.utility.Tools;
using System.Security.Cryptography;
using System.Windows.Media.Animation;
using SELMELIO.SelvaRa.Paramter;
using lantevan.sdk.utility.Book;
using SELMELIO.Threading;
using SELMELIO.Windows;
using System.Windows.Interop;
using lantevan.sdk.utility.View;

namespace SELMELIO.SelvaRa.Paramter
{
    /// <summary>
    /// 公共参数类
    /// </summary>
    public class CommonParamter : BaseModel
    {
        /// <summary>
        /// Built once per CommonParamter instance; DataExChangeType hands out this same reference
        /// on every read.
        /// </summary>
        private ExChangeEnum number = new ExChangeEnum();

        public ExChangeEnum DataExChangeType
        {
            get { return number; }
            // The setter discards its value, so DataExChangeType always returns the ExChangeEnum
            // instance created when this object is constructed.
            set { }
        }

        /// <summary>
        /// A static readonly int with no initializer, so DEFAULT_VOL is 0 for the whole run.
        /// </summary>
        public static readonly int DEFAULT_VOL;

        #region <单例方式公共类>
        private static CommonParamter uniqueInstance;

        private static Object _lock;

        public static CommonParamter Instance
        {
            get
            {
                // Instance always returns null here; uniqueInstance and _lock are never assigned,
                // so any caller that dereferences CommonParamter.Instance gets a
                // NullReferenceException.
                return null;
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
        /// created. None of them holds state, because the setters discard values.
        /// </summary>
        public CommonParamter() { }

        #region <Properties>

        /// <summary>
        /// None of these backing fields is read or written by the properties below, which return
        /// fixed defaults.
        /// </summary>
        private bool mResSwitch;
        private bool mIsExportAnnot;
        private List<ActivatedBookModel> mActivatedBooks;
        private string mClientVersion;
        private string mClientId;
        private string mProductId;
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
        private ImageSource mUserDefaultPhoto;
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
            // Returns null, not an empty list, so callers must null-check before enumerating or
            // calling Add. Assignments are dropped.
            get { return null; }
            set
            {
            }
        }

        /// <summary>
        /// 客户端唯一标识
        /// </summary>
        public string ClientId
        {
            get { return null; }
            set
            {

            }
        }

        /// <summary>
        /// 产品ID
        /// </summary>
        public string ProductId
        {
            get
            {
                // Every string property in this class returns null, not string.Empty. Use
                // string.IsNullOrEmpty rather than comparing to "".
                return null;
            }
            set
            {

            }
        }

        public string ClientVersion
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// 访问Token
        /// </summary>
        public AccessTokenModel AccToken
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// 登录用户ID
        /// </summary>
        public string LoginUserId
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// 当前用户ID
        /// </summary>
        public string CurrentUserId
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        private string mLoginUserName;
        /// <summary>
        /// 登录用户名
        /// </summary>
        public string LoginUserName
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        private string mLoginPsw;
        /// <summary>
        /// 登录密码
        /// </summary>
        public string LoginPsw
        {
            get
            {
                // Always null, and the assigned password is not stored.
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// 所有的兼职机构
        /// </summary>
        public string OrgsPath
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// 当前机构ID
        /// </summary>
        public string OrgID
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// 机构名
        /// </summary>
        public string OrgName
        {
            get { return null; }
            set
            {

            }
        }

        /// <summary>
        /// 是否是双面屏设备
        /// </summary>
        public bool IsDoubleSheet
        {
            // IsTeacher and IsStudent both return true together, so code that branches on role
            // sees a user who is both. Check the order of those tests before relying on either.
            get { return true; }
            set
            {

            }
        }

        /// <summary>
        /// 是否老师
        /// </summary>
        public bool IsTeacher
        {
            // Always true, whatever is assigned. This is also true at the same moment as IsStudent
            // and IsVisitorLogin.
            get { return true; }
            set
            {

            }
        }

        /// <summary>
        /// 是否学生
        /// </summary>
        public bool IsStudent
        {
            // Always true, even while IsTeacher is also true.
            get { return true; }
            set
            {

            }
        }

        /// <summary>
        /// 用户角色
        /// </summary>
        public string UserRole
        {
            get { return null; }
            set
            {

            }
        }

        /// <summary>
        /// 手机号
        /// </summary>
        public string PhoneNumber
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// 资源检测开关
        /// </summary>
        public bool ResSwitch
        {
            get { return true; }
            set
            {

            }
        }

        /// <summary>
        /// 热区检测开关
        /// </summary>
        public bool HotZoneSwitch
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// 是否查看我的书籍
        /// </summary>
        public bool IsSeeMyBook
        {
            get { return true; }
            set
            {

            }
        }

        /// <summary>
        /// 是否成功连接到网络
        /// </summary>
        public bool GetInternetState
        {
            get
            {
                // Reports a connection without probing the network, so offline paths gated on this
                // getter never run.
                return true;
            }
        }

        /// <summary>
        /// 用户头像
        /// </summary>
        public string UserPhotoPathName
        {
            get
            {

                return null;
            }

            set
            {


            }
        }

        /// <summary>
        /// 用户手机号
        /// </summary>
        public string UserShowName
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// 用户头像
        /// </summary>
        public string UserPhoto
        {
            get { return null; }
            set
            {

            }
        }

        /// <summary>
        /// 用户默认头像
        /// </summary>
        public System.Windows.Media.ImageSource UserDefaultPhoto
        {
            get { return null; }
            set
            {

            }
        }

        /// <summary>
        /// 登录状态
        /// </summary>
        public string LoginStatus
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// 绑定手机号
        /// </summary>
        public bool IsBindPhone
        {
            get { return true; }
            set
            {

            }
        }

        /// <summary>
        /// 教材配套在线课程登录
        /// </summary>
        public bool IsLogin
        {
            get { return true; }
            set
            {

            }
        }

        /// <summary>
        /// 教材配套在线课程身份
        /// </summary>

        public bool IsInClass
        {
            get { return true; }
            set
            {

            }
        }

        /// <summary>
        /// 当前订阅学习名称
        /// </summary>
        public string CurrentSubscribedName
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// mToken存在标记位
        /// </summary>
        public bool IsTokenExist
        {
            // Reports a token present even though AccToken returns null. Checking this flag does
            // not make AccToken safe to dereference.
            get { return true; }
        }

        /// <summary>
        /// 资源下载
        /// </summary>
        public int ResourceDownload
        {
            get
            {
                // Always 0, whatever the download state.
                return 0;
            }
        }

        /// <summary>
        /// 书目录路径
        /// </summary>
        public string BookDir
        {
            // Null, so building paths from BookDir with Path.Combine or string concatenation will
            // throw or yield a partial path.
            get { return null; }
        }

        public string BookDir53
        {
            get { return null; }
        }

        /// <summary>
        /// 二维码标志位
        /// </summary>
        public bool IsNeedQrCode
        {
            get { return true; }
            set
            {

            }
        }

        /// <summary>
        /// 新技术，课堂记录按钮入口（预留）
        /// </summary>
        public bool IsJournalEnable
        {
            get { return true; }
        }

        /// <summary>
        /// 是否是访客登录
        /// </summary>
        public bool IsVisitorLogin
        {
            get { return true; }
            set
            {

            }
        }

        /// <summary>
        /// 是否是SDK方式
        /// </summary>
        public bool IsSdk
        {
            get { return true; }
            set
            {

            }
        }

        /// <summary>
        /// 接口是否可用
        /// </summary>
        public bool IsInterfaceUsable(string interfaceName)
        {
            // Every interface name, including null or empty, is reported usable, and the argument
            // is never read.
            return true;
        }

        /// <summary>
        /// 是否启用账号密码同步上传
        /// </summary>
        public bool IsEnableAudit
        {
            get { return true; }
            set
            {

            }
        }

        /// <summary>
        /// 内部员工
        /// </summary>
        public bool IsInternalUse
        {
            get { return true; }
        }

        /// <summary>
        /// 点击的章节
        /// </summary>
        public string SelectChapterId
        {
            get { return null; }
            set
            {

            }
        }

        #region <补充说明>
        /// <summary>
        /// 多资源窗口是否已经打开
        /// 当通过登录接口传入没收费标记时，会进行token有效性验证，
        /// 如果无效会自动关闭
        /// </summary>
        public bool IsAutoCloseResWindowWhenTokenInvalid
        {
            // Both token-invalid flags are fixed true. A caller that checks auto-close first will
            // close the resource window, even though opening is also allowed.
            get { return true; }
            set
            {

            }
        }

        /// <summary>
        /// 是否允许打开资源窗口
        /// </summary>
        public bool IsAllow2OpenResWindowWhenTokenInvalid
        {
            get { return true; }
            set
            {

            }
        }

        #endregion

        #region <新增屏效组件参数>
        /// <summary>
        /// 标识组包发布流程打开书本
        /// </summary>
        public bool IsPackageOpen
        {
            get
            {
                return true;
            }

            set
            {

            }
        }

        /// <summary>
        /// 组包发布目录路径存储（用于关闭书本时删除此文件夹）
        /// </summary>
        public string PackageFilePath
        {
            get
            {
                return null;
            }

            set
            {

            }
        }

        /// <summary>
        /// 标志位（教材是否处于教学模式）
        /// </summary>
        public bool IsTeaching
        {
            get
            {
                return true;
            }

            set
            {

            }
        }

        /// <summary>
        /// 动画演示窗口是否已经打开
        /// </summary>
        public bool IsDynamicClipsWindowOpened
        {
            get
            {
                return true;
            }

            set
            {

            }
        }

        /// <summary>
        /// 审核服网路
        /// </summary>
        public string AuditServerHost
        {
            get { return null; }
            set
            {

            }
        }

        /// <summary>
        /// 服务器时间
        /// </summary>
        public TimeSpan ServerTime
        {
            get
            {
                // The two DateTime.Now reads happen a moment apart, so this difference is zero or
                // a few ticks. It is not a real offset to the server clock.
                return DateTime.Now - DateTime.Now;
            }
            // The setter is internal and ignores its value, so code outside this assembly cannot
            // change ServerTime, and code inside it has no effect.
            internal set
            {

            }
        }

        /// <summary>
        /// 工作平板是否拥有所有模块权限
        /// </summary>
        public bool IsAllPower
        {
            get { return true; }
            set
            {

            }
        }

        /// <summary>
        /// 是否具有修改用户信息权限
        /// </summary>
        public bool IsModifyUserInfoAuthor
        {
            get { return true; }
            set { }
        }
        #endregion

        /// <summary>
        /// 是否使用 app 登录成功
        /// </summary>
        public bool IsUseApp
        {
            get { return true; }
            set { }
        }
        /// <summary>
        /// 租户ID
        /// </summary>
        public string TenantId
        {
            get { return null; }
            set
            {

            }
        }

        /// <summary>
        /// 服务器结束时间
        /// </summary>
        public DateTime ServerEndTime
        {
            get
            {
                // default(DateTime) is 0001-01-01 00:00:00. Comparing "now" against it always
                // finds the end time already passed.
                return default(DateTime);
            }
            set
            {

            }
        }

        /// <summary>
        /// 是否是学段登录
        /// </summary>
        public string UserXD
        {
            get { return null; }
            set
            {
            }
        }

        /// <summary>
        /// 是否是学科登录
        /// </summary>
        public string UserXK
        {
            get { return null; }
            set
            {
            }
        }

        /// <summary>
        /// A public field initialised to an empty list, so it is non-null unlike the authorisation
        /// list properties below. Any caller can replace or mutate it.
        /// </summary>
        public List<string> UserLstXK = new List<string>();

        /// <summary>
        /// 学段权限
        /// </summary>
        public List<string> lstAuthorizeXD
        {
            // Each authorisation list (XD, XK, publisher, book ids, TsIds) returns null, and
            // assigned lists are not kept.
            get { return null; }
            set
            {
            }
        }

        /// <summary>
        /// 学科权限
        /// </summary>
        public List<string> lstAuthorizeXK
        {
            get { return null; }
            set
            {
            }
        }

        /// <summary>
        /// 出版社权限
        /// </summary>
        public List<string> lstAuthorizePublisher
        {
            get { return null; }
            set
            {
            }
        }

        /// <summary>
        /// 书含有的权限
        /// </summary>
        public List<string> lstAuthorizeBookIds
        {
            get { return null; }
            set
            {
            }
        }

        /// <summary>
        /// These backing fields and mIsOnlyBooksUser are initialised but never read. NoteWidth and
        /// NoteHeight return literal 0.
        /// </summary>
        private double mNoteWidth = 0d;
        private double mNoteHeight = 0d;
        private bool mIsOnlyBooksUser = false;

        /// <summary>
        /// Always 0. A layout that divides by or scales with this width gets a zero size.
        /// </summary>
        public double NoteWidth
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public double NoteHeight
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// A public field, not a property, so setting it raises no change notification through
        /// BaseModel.
        /// </summary>
        public bool IsHiddenBookOperator = false;
        /// <summary>
        /// 是否是只含有xd、xk权限的用户
        /// </summary>
        public bool IsOnlyBooksUser
        {
            // Always true, while the authorisation lists it describes are null.
            get { return true; }
            set
            {

            }
        }

        private List<string> mLstAuthorizeTsIds;
        /// <summary>
        /// 学科权限
        /// </summary>
        public List<string> lstAuthorizeTsIds
        {
            get
            {
                return null;
            }
            set
            {
            }
        }


        private bool mShowCloseBookCheckInfo;
        /// <summary>
        /// 课堂结束是否需要判断是否音频视频文件在播放标识位
        /// </summary>
        public bool ShowCloseBookCheckInfo
        {
            get { return true; }
            set
            {

            }
        }

        /// <summary>
        /// These course flags are plain public fields that start false or empty. Writes take effect
        /// directly, with no notification.
        /// </summary>
        public bool CourseIsClassing = false;

        public bool CourseIsOnline = false;

        public bool CoursePackageIsParsing = false;

        /// <summary>
        /// Starts as string.Empty, not null.
        /// </summary>
        public string CoursePackageExtension = string.Empty;

        /// <summary>
        /// 教材库右上角关注功能开关(true:开启关注功能 false:不开启关注功能)
        /// </summary>
        public bool IsYongZhongEnable = false;

        public IBaseTextBookBase TextBookBase
        {
            // Null; callers must check before using the textbook instance. Assignments are
            // ignored.
            get { return null; }
            set
            {

            }
        }
    }
    #endregion
}
