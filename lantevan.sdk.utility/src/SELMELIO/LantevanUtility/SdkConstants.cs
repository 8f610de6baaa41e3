/*
 * Holds process-wide SDK settings as static members: feature flags wrapped in properties over
 * private fields, format strings, file suffixes and folder names, message-bus token strings,
 * identifiers, service URLs, directory paths, and one helper that turns a DateTime into Unix
 * seconds. Every member is static or const, so all callers in the AppDomain share one copy. Many
 * fields are public and not readonly, so startup code can reassign them, such as the directory
 * paths, and later readers see the new value. Static initializers run in textual order on first
 * use of the type, which is why derived fields follow the fields they read.
 */
using System;
using System.Collections.Generic;
using SELMELIO.Enums;

namespace SELMELIO.LantevanUtility
{
    /// <summary>
    /// The class is not static but declares only static and const members, so an instance would
    /// carry no data of its own.
    /// </summary>
    public class SdkConstants
    {
        #region 通用常量
        /// <summary>
        /// 获取或设置一个值，该值指示老师端登录免用户名标识。
        /// </summary>
        public static bool IsUseReUserName = true;

        /// <summary>
        /// 获取或设置一个值，该值指示老师端切换中小学主题。
        /// </summary>
        public static bool IsUseJuniorStyle
        {
            // Each of these flag properties only forwards to a private static field declared
            // further down, such as isUseJuniorStyle, which starts as false. The getter and setter
            // add no validation or notification.
            get { return isUseJuniorStyle; }
            set { isUseJuniorStyle = value; }
        }
        /// <summary>
        /// 获取或设置一个值，该值指示老师端使用云同步下载。
        /// </summary>
        public static bool IsUseCloudDownload
        {
            get { return isUseCloudDownload; }
            set { isUseCloudDownload = value; }
        }
        /// <summary>
        /// 获取或设置一个值，该值指示自动激活默认教材。
        /// </summary>
        public static bool IsAutoActiveTextbook
        {
            get { return isAutoActiveTextbook; }
            set { isAutoActiveTextbook = value; }
        }

        /// <summary>
        /// The setter only stores the flag. It does not invoke WhenTokenInvalidHandler, so code
        /// that needs the handler run must call it separately.
        /// </summary>
        public static bool IsTokenInvalid
        {
            get { return isTokenInvalid; }
            set { isTokenInvalid = value; }
        }

        /// <summary>
        /// 获取或设置一个值，该值指示开放学生端资源分享资源权限。
        /// </summary>
        public static bool IsAllowStudentShareUserResource
        {
            get { return isAllowStudentShareUserResource; }
            set { isAllowStudentShareUserResource = value; }
        }

        /// <summary>
        /// HH is the 24-hour clock and MM is the month, while mm is minutes. For example, half past
        /// three in the afternoon on the fifth of a month renders the time part as 15:30:00.
        /// </summary>
        public static readonly string DATE_TIME_FORMATE = "yyyy-MM-dd HH:mm:ss";
        public static readonly string DATE_TIME_FORMATE1 = "yyyy-MM-dd HH:mm";
        public static readonly string DATE_TIME_FORMATE2 = "yyyy-MM-dd";

        /// <summary>
        /// Computed once, when the type is first initialized, from the same epoch arithmetic as
        /// ConvertDateTimeToInt. It then stays fixed as that moment's Unix seconds and does not
        /// track the current time.
        /// </summary>
        public static readonly int DATE_TIME_TAMP = Convert.ToInt32((DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000L);

        public static string SELMELIO_PRODUCT_NAME_TEACHER = "SELMELIO_PRODUCT_NAME_TEACHER_9760DF03-3792-4173-A1FC-CA7AB0914093";
        /// <summary>
        /// Holds the same value as SELMELIO_PRODUCT_NAME_TEACHER, so a string comparison treats the
        /// two names as equal.
        /// </summary>
        public static string SELMELIO_PRODUCT_RUIYI_NAME_TEACHER = "SELMELIO_PRODUCT_NAME_TEACHER_9760DF03-3792-4173-A1FC-CA7AB0914093";
        public static string RUIYI_TITLE_NAME = "锐易精桌";
        public static string SELMELIO_REGISTER_TOKEN = "SELMELIO_REGISTER_TOKEN_9760DF03-3792-4173-A1FC-CA7AB0914093";

        /// <summary>
        /// These two markers are distinct strings, so text joined with one is not mistaken for the
        /// other when it is split.
        /// </summary>
        public static string mSepFunc = "-[[SELMELIO_SEP_FUNC_9760df03__3792__4173__A1FC__CA7AB0914093]]-";
        public static string mSepParam = "[[SELMELIO_SEP_PARAM_0804EDE1_1B1C_49B1_9FDA_34661D744B59]]";
        #endregion

        #region 目录相关常量
        /// <summary>
        /// This is the Win32 message number of WM_COPYDATA, used with window messages that carry a
        /// data block between processes.
        /// </summary>
        public static int WM_COPYDATA = 0x004A;
        /// <summary>
        /// All of these directory fields start as the application base directory. Because they are
        /// mutable, they can be pointed at separate folders before other code reads them.
        /// </summary>
        public static string SdkDirectory = AppDomain.CurrentDomain.BaseDirectory;
        public static string SdkOcxDirectory = AppDomain.CurrentDomain.BaseDirectory;
        public static string SdkFfmpegDirectory = AppDomain.CurrentDomain.BaseDirectory;
        public static string SdkDataBaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
        public static string SdkUserDataDirectory = AppDomain.CurrentDomain.BaseDirectory;
        public static string SdkTool7DataDirectory = AppDomain.CurrentDomain.BaseDirectory;
        public static string SdkThirdlibDirectory = AppDomain.CurrentDomain.BaseDirectory;
        public static string SdkVlcDirectory = AppDomain.CurrentDomain.BaseDirectory;
        public static string SdkCefDirectory = AppDomain.CurrentDomain.BaseDirectory;
        public static string SdkPaDirectory = AppDomain.CurrentDomain.BaseDirectory;
        public static string SdkJsonCacheDataDirectory = AppDomain.CurrentDomain.BaseDirectory;

        public static string SdkDecryptDataDirectory = AppDomain.CurrentDomain.BaseDirectory;
        public static string DATABASE_PASSWORD = "";
        /// <summary>
        /// 数据库名称
        /// </summary>
        public static string DB_NAME = "userdata.s3db";

        /// <summary>
        /// 用户数据文件夹名称
        /// </summary>
        public static string USER_DATA = "user_data";

        /// <summary>
        /// 备份相关常量
        /// </summary>
        public static readonly string SELMELIO_BACKUP_SUFFIX = "jxpbk";
        /// <summary>
        /// The trailing backslash lets the lines below append a folder name directly. For example,
        /// ThirdLib_Vlc becomes pip_third_lib\libvlc, a relative Windows-style path. This field
        /// must stay above its users, because a later initializer would still be null when they
        /// concatenate it.
        /// </summary>
        public static readonly string ThirdLibBase = "pip_third_lib\\";
        public static readonly string ThirdLib_Vlc = ThirdLibBase + "libvlc";
        public static readonly string ThirdLib_ffmpeg = ThirdLibBase + "ffmpeg";

        /// <summary>
        /// Unlike SELMELIO_BACKUP_SUFFIX, this suffix includes the leading dot, so it can be
        /// appended straight to a base name.
        /// </summary>
        public static readonly string PDF_SUFFIX = ".pipdf";

        /// <summary>The data kind (file-server folder) of a book's embedded media resources.</summary>
        public const string MEDIA = "21";

        /// <summary>The state of a resource deleted on the server.</summary>
        public const int DELETED = 70;
        public static readonly string H5_PACKAGE_SUFFIX = ".js";

        /// <summary>
        /// 前置服务器返回的bookId和资源类型通过此标识进行拼接。
        /// </summary>
        public static readonly string FILE_NAME_SPLITE = "___";

        #endregion

        #region 应用相关
        /// <summary>
        /// 锐教云盘资源
        /// 组合方式：userid(bookID)_VOICE.zip
        /// </summary>
        public static readonly string RJ_CLOUD_RES_TYPE = "VOICE";
        /// <summary>
        /// 内切
        /// 组合方式：userid(bookID)_LOGN.zip
        /// </summary>
        public static readonly string NQ_RES_TYPE = "LOGN";
        /// <summary>
        ///文件夹
        ///组合方式：userid(bookID)_WORD.zip 
        ///注意：文件夹资源通过bookID查询时，返回结果会是一个数组，需自行判断匹配返回值对应的资源类型WORD
        /// </summary>
        public static readonly string WJ_RES_TYPE = "WORD";

        /// <summary>
        /// These application IDs are strings, not numbers, so they compare by exact text.
        /// </summary>
        public static readonly string GGB_APP_ID = "2101008";
        public static readonly string CHINESE_CARD_APP_ID = "2101011";
        public static readonly string INTERACTIVE_APP_ID = "2101009";//课堂活动
        public static readonly string VOICE_APP_ID = "2101010";
        public static readonly string PY_APP_ID = "2101012";
        public static readonly string TOKEN_KEY = "9760DF03-3792-4173-A1FC-CA7AB0914093";
        public static readonly string CLIENT_ID = "YOUR_CLIENT_ID";
        public static readonly string CLIENT_ID1 = "YOUR_CLIENT_ID";

       
         public static readonly string MESSAGEBUS_TOKEN_MYTEXTBOOK = "MESSAGEBUS_TOKEN_MYTEXTBOOK_1E4CD01A-29A6-45E2-AC0E-EBC114344FDF";
		 public static readonly string MESSAGEBUS_TOKEN_BOOKCENTER = "MESSAGEBUS_TOKEN_BOOKCENTER_1E4CD01A-29A6-45E2-AC0E-EBC114344FDF";
		 public static readonly string MESSAGEBUS_TOKEN_MYJOURNAL = "MESSAGEBUS_TOKEN_MYJOURNAL_1E4CD01A-29A6-45E2-AC0E-EBC114344FDF";
		 public static readonly string MESSAGEBUS_TOKEN_JOURNALCENTER = "MESSAGEBUS_TOKEN_JOURNALCENTER_1E4CD01A-29A6-45E2-AC0E-EBC114344FDF";
		 public static readonly string MESSAGEBUS_TOKEN_INNERBOOK = "MESSAGEBUS_TOKEN_INNERBOOK_1E4CD01A-29A6-45E2-AC0E-EBC114344FDF";
		 public static readonly string MESSAGEBUS_TOKEN_MainWin = "MESSAGEBUS_TOKEN_MainWin_1E4CD01A-29A6-45E2-AC0E-EBC114344FDF";
		 public static readonly string SELMELIO_PRODUCT_NAME_NEW_EDIT_RES = "SELMELIO_PRODUCT_NAME_NEW_EDIT_RES_9760DF03-3792-4173-A1FC-CA7AB0914093";
		 public static readonly string SELMELIO_PRODUCT_NAME_School_Select = "SELMELIO_PRODUCT_NAME_School_Select";

        /// <summary>
        /// The field is mutable and defaults to Publish_Branch until code assigns another branch.
        /// </summary>
        public static ProjectBranchEnum PROJECT_BRANCH_TYPE = ProjectBranchEnum.Publish_Branch;

        public static readonly string MESSAGEBUS_TOKEN_BOOK_DOWNLOAD_FINISH = "MESSAGEBUS_TOKEN_BOOK_DOWNLOAD_FINISH_9760DF03-3792-4173-A1FC-CA7AB0914093";

        public static readonly string MESSAGEBUS_TOKEN_JOURNAL_DOWNLOAD_FINISH = "MESSAGEBUS_TOKEN_JOURNAL_DOWNLOAD_FINISH_9760DF03-3792-4173-A1FC-CA7AB0914093";

        /// <summary>
        /// messagebus token
        /// </summary>
        public static readonly string MESSAGEBUS_TOKEN_BOOK_CENTER_STATE = "MESSAGEBUS_TOKEN_BOOK_CENTER_STATE_9760DF03-3792-4173-A1FC-CA7AB0914093";
        /// <summary>
        /// messagebus token
        /// </summary>
        public static readonly string MESSAGEBUS_TOKEN_DOWNLOAD_BOOK_FAIL = "MESSAGEBUS_TOKEN_DOWNLOAD_BOOK_FAIL_9760DF03-3792-4173-A1FC-CA7AB0914093";

        /// <summary>
        /// 语音评测
        /// </summary>
        public static string VOICE_TEST_SERVER_PATH = "http://192.168.93.9:8008/v2.0";

        public static readonly string MESSAGEBUS_TOKEN_APPCENTER = "MESSAGEBUS_TOKEN_APPCENTER_1E4CD01A-29A6-45E2-AC0E-EBC114344FDF";

        public static string VOICE_TEST_KEY = "YOUR_VOICE_TEST_KEY";

        #region 本地化

        private static bool isUseJuniorStyle = false;
        private static bool isUseCloudDownload = false;
        private static bool isAutoActiveTextbook = false;

        #endregion

        /// <summary>
        /// This is an ordinary List, so callers can add or remove titles at runtime, and each entry
        /// matches only by its exact full title text.
        /// </summary>
        public static List<string> ShowBookLst = new List<string> { "初中音乐（审查稿）-八年级下-人音版-审查稿-2017", "初中音乐（审查稿）-八年级上-人音版-审查稿-2017", "初中音乐（审查稿）-九年级上-人音版-审查稿-2017", "初中音乐（审查稿）-九年级下-人音版-审查稿-2017", "初中音乐（审查稿）-七年级上-人音版-审查稿-2017", "初中音乐（审查稿）-七年级下-人音版-审查稿-2017", "初中音乐（审查稿）-八年级下-湘艺版-审查稿-2017", "初中音乐（审查稿）-八年级上-湘艺版-审查稿-2017", "初中音乐（审查稿）-九年级上-湘艺版-审查稿-2017", "初中音乐（审查稿）-九年级下-湘艺版-审查稿-2017", "小学音乐（审查稿）-四年级上-人音版-审查稿-2017", "小学音乐（审查稿）-四年级下-人音版-审查稿-2017", "小学音乐（审查稿）-三年级下-花城版-审查稿-2017" };

        public static readonly string WJ_RES_DATA_URL = "https://jxzs.mypep.cn/api/pia/file/info";
        /// <summary>
        /// This is a public delegate field rather than an event. Any code can invoke it directly,
        /// and assigning it with = replaces every handler previously attached.
        /// </summary>
        public static EventHandler WhenTokenInvalidHandler;
        private static bool isTokenInvalid = false;

        public static readonly string MESSAGEBUS_TOKEN_APPLY_CENTER = "MESSAGEBUS_TOKEN_APPLY_CENTER_9760DF03-3792-4173-A1FC-CA7AB0914093";

        #endregion


        #region 扩展名

        public const string LANTEVAN_COURSEWARE_EXT = ".xc";
        public const string LANTEVAN_COMMNET_CARD_EXT = ".xpc";
        public const string LANTEVAN_COLLECTION_EXT = ".cc";
        public static string YZ_SERVER_PORT = "http://127.0.0.1:40000";
        /// <summary>
        /// This comma-separated list repeats the literal values of the three const extensions
        /// above. Changing one of those constants does not update this string.
        /// </summary>
        public static string LANTEVAN_RES_TITLE = ".ex,.nbex,.vs,.ca,.xhdx,.coursa,.ms,.xgx,.gdzj,.zyjs,.gexk,.xc,.xpc,.cc";

        /// <summary>
        /// 扩展名
        /// </summary>
        public const string NB_RESOURCE_EXT = ".nbex";

        /// <summary>
        /// 业务类型 normalBook
        /// </summary>
        public const string NB_PVT_BIZ_TYPE = "201";

        /// <summary>
        /// 业务类型 评语卡
        /// </summary>
        public const string COMMENT_CARD_PVT_BIZ_TYPE = "13";

        /// <summary>
        /// 素材库内切Id
        /// </summary>
        public const string NQ_NB_ZYCJ = "29";

        #endregion

        #region 应用服务

        /// <summary>
        /// 正式服务地址
        /// </summary>
        public const string APP_ONLINE_URL = "https://files.example/pub_cloud/110/";
        #endregion

        public const string Config_ClearCacheOnStartup = "clearCacheOnStartup";
        /// <summary>
        /// 演示皮肤专用
        /// </summary>
        public const string DemoClientId = "demonstrate";

        public const string CA_RESOURCE_EXT = ".ca";
        public const string GGB_RESOURCE_EXT = ".ggb";

        /// <summary>
        /// The default comparer is case-sensitive, so each spelling variant needs its own key. For
        /// example, "THIRD_REFERENCES" maps to "ThirdReferences", while an unlisted spelling such
        /// as "Third_References" is not found. Only the reference is readonly, so entries can still
        /// be added.
        /// </summary>
        public static readonly Dictionary<string, string> PdfFolders = new Dictionary<string, string>()
        {
            {"ThirdReferences","ThirdReferences"},
            {"THIRD_REFERENCES","ThirdReferences"},
            {"third_references","third_references"}
        };
        public const string VoiceExt = ".voice";
        /// <summary>
        /// These two server-type codes differ only in their last digit and are compared as strings.
        /// </summary>
        public const string ServerTypeSelmelio = "1001";
        public const string ServerTypeBook = "1002";

        /// <summary>
        /// Unlike the other flags, this one starts as true, so sharing is allowed until something
        /// sets the property to false.
        /// </summary>
        private static bool isAllowStudentShareUserResource = true;

        public static string ToolJsonName = "config.json";

        public static string ToolOnlineUrl = "https://jxresource.mypep.cn/BookResource/Dev/BookTool_Setup.exe";

        public const string YzMBUrl = "https://res.example/mb/dist/";

        public const string YzConvertUrl = "https://image.example/fcscloud/composite/httpfile";

        public const string IndexServerUrl = "https://view.example/";

        public static string UserAgreementUrl = "";
        public static string PrivacyAgreementUrl = "";

        /// <summary>
        /// 将DateTime转换为以秒为单位的Unix时间戳。
        /// </summary>
        /// <param name="time"> DateTime类对象。</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static long ConvertDateTimeToInt(DateTime time)
        {
            // The first constant is the tick count of the Unix epoch, and 10,000,000 ticks make
            // one second. An epoch instant in UTC yields 0, and one second later yields 1.
            // ToUniversalTime treats a DateTime of Unspecified kind as local time, and integer
            // division truncates toward zero, so instants before the epoch give negative values
            // rounded toward zero.
            return (time.ToUniversalTime().Ticks - 621355968000000000L) / 10000000L;
        }
    }
}
