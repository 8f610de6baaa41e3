/*
 * Keeps application-wide session and settings values in one shared object that other code reaches
 * through Instance; for example, the export code reads the logged-in user's id from here to pick
 * per-user records. Most members are plain get/set pairs over private fields, with no validation
 * or change notification, so a value stays as last written. IfByCd, IsLocalTest, IsTestSafe,
 * GetInternetState and UserInfo are different: they compute their value on every read. The class
 * also holds string constants: an API path, the success value, and WPF pack URIs for the menu and
 * player images.
 */
using System.Windows.Media;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.ZalreMex.Paramter
{
    public class CommonParamter
    {
        /// <summary>
        /// Created lazily on the first read of Instance and then shared for the life of the
        /// process. _lock guards only that creation, not reads or writes of the properties.
        /// </summary>
        private static CommonParamter uniqueInstance;
        private static object _lock = new object();

        /// <summary>
        /// 点读机方式
        /// </summary>
        private bool mResSwitch = true;
        /// <summary>
        /// 是否导出附属获得点
        /// </summary>
        private bool mIsExportAnnot = true;

        private string loginuserid;
        /// <summary>
        /// The export code keys its per-user lookups on this id, not on CurrentUserId. It is null
        /// until set, and nothing here keeps the two ids in step.
        /// </summary>
        public string LoginUserId
        {
            get { return loginuserid; }
            set { loginuserid = value; }
        }

        private string currentUserId;
        public string CurrentUserId
        {
            get { return currentUserId; }
            set { currentUserId = value; }
        }

        private string loginusername;
        //教师用户名
        public string LoginUserName
        {
            get { return loginusername; }
            set { loginusername = value; }
        }

        //教师登录密码
        private string loginpsw;
        public string LoginPsw
        {
            get { return loginpsw; }
            set { loginpsw = value; }
        }

        private string orgspath;
        //区域路径
        public string OrgsPath
        {
            get { return orgspath; }
            set { orgspath = value; }
        }

        private string orgid;
        //学校编码
        public string OrgID
        {
            get { return orgid; }
            set { orgid = value; }
        }

        //支持双页
        private bool isdoublesheet;
        public bool IsDoubleSheet
        {
            get { return isdoublesheet; }
            set { isdoublesheet = value; }
        }

        //老师标记
        private bool istecher;
        public bool IsTeacher
        {
            get { return istecher; }
            set { istecher = value; }
        }
        private string mPhoneNum;
        public string PhoneNumber
        {
            get { return mPhoneNum; }
            set { mPhoneNum = value; }
        }

        #region 点读机业务

        /// <summary>
        /// 按地址点读状态
        /// </summary>
        public bool ResSwitch
        {
            get { return mResSwitch; }
            set { mResSwitch = value; }
        }

        /// <summary>
        /// Starts false, unlike ResSwitch, whose backing field starts true. The two switches are
        /// stored separately, and setting one does not change the other.
        /// </summary>
        private bool mHotZoneSwitch;
        /// <summary>
        /// 按内容点读状态
        /// </summary>
        public bool HotZoneSwitch
        {
            get { return mHotZoneSwitch; }
            set { mHotZoneSwitch = value; }
        }
        #endregion

        /// <summary>
        /// 是否是看我的教材
        /// </summary>
        private bool mIsSeeMyBook = true;
        /// <summary>
        /// Reads true until some code sets it false, because the field initializer sets it true.
        /// </summary>
        public bool IsSeeMyBook
        {
            set { mIsSeeMyBook = value; }
            get { return mIsSeeMyBook; }
        }
        /// <summary>
        /// 当前网络是否连接
        /// </summary>
        public bool GetInternetState
        {
            // Not cached: each read calls CommonHandle.GetInternetConnectedState again, so two
            // reads in a row can differ if the connection changes.
            get { return CommonHandle.GetInternetConnectedState(); }
        }

        private string _UserPhotoPathName;

        /// <summary>
        /// 用户头像路径
        /// </summary>
        public string UserPhotoPathName
        {
            get { return _UserPhotoPathName; }
            set { _UserPhotoPathName = value; }
        }

        private string _UserShowName;

        /// <summary>
        /// 个人窗体显示的姓名
        /// </summary>
        public string UserShowName
        {
            get { return _UserShowName; }
            set { _UserShowName = value; }
        }

        private ImageSource  _UserDefaultPhoto;

        /// <summary>
        /// 用户默认头像
        /// </summary>
        public ImageSource  UserDefaultPhoto
        {
            get { return _UserDefaultPhoto; }
            set { _UserDefaultPhoto = value; }
        }

        private string _LoginStatus;

        /// <summary>
        /// 显示的在线状态
        /// </summary>
        public string LoginStatus
        {
            get { return _LoginStatus; }
            set { _LoginStatus = value; }
        }

        /// <summary>
        /// IsLogin and the display text in LoginStatus are separate fields. Setting one does not
        /// update the other.
        /// </summary>
        private bool _IsLogin;
        /// <summary>
        /// 是否在线
        /// </summary>
        public bool IsLogin
        {
            get { return _IsLogin; }
            set { _IsLogin = value; }
        }
        /// <summary>
        /// 是否在课堂中
        /// </summary>
        private bool _IsInClass;
        public bool IsInClass
        {
            get { return _IsInClass; }
            set { _IsInClass = value; }
        }

        private string mCurrentSubscribedName;
        /// <summary>
        /// 记录当前选中的订阅文件夹名称
        /// </summary>
        public string CurrentSubscribedName
        {
            get { return mCurrentSubscribedName; }
            set
            {
                mCurrentSubscribedName = value;
            }
        }

        #region 设置与会话
        /// <summary>
        /// 光盘版登录（appSettings IfByCd）
        /// </summary>
        public bool IfByCd
        {
            // Reads the appSettings value again on every access and compares it with
            // bool.TrueString using case-sensitive ordinal equality. Only the exact text "True"
            // turns it on, so "true" or "1" reads as false.
            get { return ConfigHelper.GetKeyValue("IfByCd") == bool.TrueString; }
        }

        /// <summary>
        /// 本地调试（appSettings IsLocalTest）: 不联网，直接显示本地资料
        /// </summary>
        public bool IsLocalTest
        {
            // Uses the same exact-match rule as IfByCd: the setting must read "True", and it is
            // read again on each access.
            get { return ConfigHelper.GetKeyValue("IsLocalTest") == bool.TrueString; }
        }

        /// <summary>
        /// 安全测试（appSettings IsTestSafe）: 登录后停在登录页的第4页
        /// </summary>
        public bool IsTestSafe
        {
            // Uses the same exact-match rule: any text other than "True" leaves this off.
            get { return ConfigHelper.GetKeyValue("IsTestSafe") == bool.TrueString; }
        }

        /// <summary>
        /// 正在返回上一个页面
        /// </summary>
        public bool IsBackNavigating { get; set; }

        /// <summary>
        /// 返回时要显示的页面名
        /// </summary>
        public string BackControlName { get; set; }

        /// <summary>
        /// 登录的用户（本地保存的用户记录）
        /// </summary>
        public SELMELIO.Models.UserModel UserInfo
        {
            // Builds a new UserDataAccess and queries it on every read. Each access returns a
            // freshly loaded record rather than a cached one, so repeated reads repeat the lookup.
            get { return new SELMELIO.Data.UserDataAccess().GetFirstUser(); }
        }

        /// <summary>
        /// 私有对象存储签名地址的有效期（秒）
        /// </summary>
        public string strOssExtLongTime { get; set; } = "3600";
        #endregion

        #region 常量
        /// <summary>
        /// 用户资源接口的路径，相对于WebServerUrl
        /// </summary>
        public const string AppName = "api/User";

        /// <summary>
        /// 接口返回的成功值
        /// </summary>
        public const string BOOLTRUE = "true";

        /// <summary>
        /// IMAGE_ROOT is a WPF pack URI prefix into the assets folder of the referenced theme
        /// assembly. Each image constant below is a compile-time concatenation of this prefix with
        /// a relative path, for example SPAEKER_IMAGE = IMAGE_ROOT + "menu/speaker.png".
        /// </summary>
        private const string IMAGE_ROOT = "pack://application:,,,/SELMELIO.ZalreMex.Theme;component/assets/";
        public const string SPAEKER_IMAGE = IMAGE_ROOT + "menu/speaker.png";
        public const string SPAEKER_IMAGE_PRESS = IMAGE_ROOT + "menu/speaker_press.png";
        public const string PICTURE_IMAGE = IMAGE_ROOT + "menu/picture.png";
        public const string PICTURE_IMAGE_PRESS = IMAGE_ROOT + "menu/picture_press.png";
        public const string VIDEO_IMAGE = IMAGE_ROOT + "menu/video.png";
        public const string VIDEO_IMAGE_PRESS = IMAGE_ROOT + "menu/video_press.png";
        public const string DOCUMENT_IMAGE = IMAGE_ROOT + "menu/document.png";
        public const string DOCUMENT_IMAGE_PRESS = IMAGE_ROOT + "menu/document_press.png";
        public const string OTHER_IMAGE = IMAGE_ROOT + "menu/other.png";
        public const string OTHER_IMAGE_PRESS = IMAGE_ROOT + "menu/other_press.png";
        public const string FAVOURITE_IMAGE = IMAGE_ROOT + "menu/favourite.png";
        public const string FAVOURITE_IMAGE_PRESS = IMAGE_ROOT + "menu/favourite_press.png";
        public const string MEDIA_IMAGE = IMAGE_ROOT + "menu/media.png";
        public const string MEDIA_IMAGE_PRESS = IMAGE_ROOT + "menu/media_press.png";
        public const string GAME_IMAGE = IMAGE_ROOT + "menu/game.png";
        public const string GAME_IMAGE_PRESS = IMAGE_ROOT + "menu/game_press.png";
        public const string INTERLOCUTION_IMAGE = IMAGE_ROOT + "menu/interlocution.png";
        public const string INTERLOCUTION_IMAGE_PRESS = IMAGE_ROOT + "menu/interlocution_press.png";
        /// <summary>
        /// Player images come in normal/hover pairs, while the menu images above come in
        /// normal/press pairs.
        /// </summary>
        public const string CONTROL_PALY_NORMAL = IMAGE_ROOT + "player/play.png";
        public const string CONTROL_PALY_HOVER = IMAGE_ROOT + "player/play_hover.png";
        public const string CONTROL_SOUND_NORMAL = IMAGE_ROOT + "player/sound.png";
        public const string CONTROL_SOUND_HOVER = IMAGE_ROOT + "player/sound_hover.png";
        public const string CONTROL_MAXWND = IMAGE_ROOT + "player/maxwnd.png";
        public const string CONTROL_MAXWND_HOVER = IMAGE_ROOT + "player/maxwnd_hover.png";
        #endregion

        #region 构造函数
        /// <summary>
        /// The constructor is public, so new CommonParamter() gives a separate object whose values
        /// are not seen through Instance. Shared state works only through Instance.
        /// </summary>
        public CommonParamter()
        {
        }

        /// <summary>
        /// Once the instance exists, reads skip the lock entirely. The inner check matters only
        /// when several threads make the first read at once, and it stops a second thread from
        /// replacing the object the first one created.
        /// </summary>
        public static CommonParamter Instance
        {
            get
            {
                //先检查实例是否存在，如果不存在进入临界区
                if (uniqueInstance == null)
                {
                    //保证在整个实例存在的过程中，对其只进行一次实例化
                    lock (_lock)
                    {
                        //再检查所示是否存在，不存在则实例化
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
    }
}
