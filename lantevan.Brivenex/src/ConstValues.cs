/*
 * Holds app-wide constants and static settings: JS storage keys, file extensions, the login public
 * key, offline-service paths under the app base directory, and URLs derived once from
 * configuration in the static constructor. WeiJiaConstValue translates comma-separated file-type
 * codes between two numbering schemes through one shared dictionary.
 */
using SELMELIO.SelvaRa.Common;
using lantevan.Brivenex.Responses;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace lantevan.Brivenex
{
    public class WeiJiaConstValue
    {
        /// <summary>
        /// Maps codes of one scheme to the other. The empty key stands for all types. Both "05" and
        /// "99" map to "105", so the reverse lookup cannot tell them apart.
        /// </summary>
        private static Dictionary<string, string> _dzwjlxMap = new Dictionary<string, string>
        {
            ["05"] = "105",
            ["02"] = "103",
            ["04"] = "104",
            ["05"] = "105",
            ["09"] = "106",
            ["99"] = "105",
            [""] = "103,105,104,106",
        };
        public static string GetWeiJiaDzwjlx(string lantevanDzwjlx)
        {
            // Each comma-separated code is looked up on its own and the results are rejoined, so
            // "02,09" gives "103,106". An empty input splits into one empty code, which gives
            // "103,105,104,106". An unknown code throws KeyNotFoundException.
            return string.Join(",", lantevanDzwjlx.Split(',').Select(p => _dzwjlxMap[p]));
        }
        public static string GetLantevanDzwjlx(string weijiaDzwjlx)
        {
            // Compares the whole input against each value, so a joined value such as "103,106"
            // matches nothing. With no match, the default pair is returned and the result is null.
            return _dzwjlxMap.FirstOrDefault(p => p.Value == weijiaDzwjlx).Key;
        }
    }

    public class ConstValues
    {
        #region 用户信息
        /// <summary>
        /// Shared login state. It starts as an empty LoginResponse whose IsEmpty stays true until a
        /// Uid is assigned.
        /// </summary>
        public static LoginResponse BrivenexLogin { get; set; } = new LoginResponse();
        #endregion
        #region 课本
        public const string SCHOOL_GROUP_NAME = "校本";
        #endregion
        #region 课件

        public const string COURSE_FILE_EXT = ".pepcx";
        #endregion
        #region coreJs文件中使用的常量

        public const string NB_SESSION = "nb_session";
        /// <summary>
        /// 旧的课件中使用的userInfo
        /// </summary>
        public const string NB_USER_INFO = "__USER_INFO__";
        /// <summary>
        /// Storage key for newer courseware, kept alongside the older NB_USER_INFO key.
        /// </summary>
        public const string NB_USER_INFO_NEW = "userInfo";
        public const string NB_EDITOR_COURSE = "editCourse";

        public const string NB_PLAYER_CURRENT_PAGE = "playPageNum";
        public const string NB_LANTEVAN_DOMAIN = "lantevanHost";
        public const string NB_MASTER = "nbMaster";
        //公钥
        public const string NB_LOGIN_PUBLIC_KEY = @"-----BEGIN PUBLIC KEY-----
MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDlKNohrEhgCHoEQIqGnN7LQynk
B5TyjE4dp+72AhN0zHaSrfSjzkdXFh56LqopMAbHnK9uS6mPXongawAFmgfGzyvR
wkm5Da1jagtNhf8BU2516GC7lncu74xUPAHmwFDVh/XNQaTU0hZpl9e4sh/Ux24o
3i3ueD4JEszRowqYbQIDAQAB
-----END PUBLIC KEY-----";
        #endregion
        /// <summary>
        /// 游戏缩放比例
        /// </summary>
        public const string PLAYER_DIV_FORMAT = @"var playerDom = document.getElementById('revealWrapper');
                                                 playerDom.style.width = '{0}%'";
        public const string EDITE_COURSEWARE_TOKEN = "editecoursewaretoken";
        #region 离线版本 使用常量
        /// <summary>
        /// Static field initializers run in textual order, so this must stay above the paths below
        /// that are combined from it.
        /// </summary>
        public static string OFFLINE_NB = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "offlinenb");

        public static string BrivenexApiUrl { get; }

        public static string GAME_DOMAIN = "https://game-static.example/nb_alone/index.html";

        /// <summary>
        /// 资源保存路径
        /// </summary>
        public static string LOCAL_BRIVENEX_PLAYER_SAVE_PATH = Path.Combine(OFFLINE_NB, "public/source/");

        public static string LOCAL_ACTIVITIES_PATH = Path.Combine(OFFLINE_NB, "public/activities");

        /// <summary>
        /// 启动离线服务
        /// </summary>
        public static string OFFLINE_NB_START_EXE = Path.Combine(OFFLINE_NB, "start.bat");
        /// <summary>
        /// 停止离线服务
        /// </summary>
        public static string OFFLINE_NB_SHUT_EXE = Path.Combine(OFFLINE_NB, "shutdown.bat");
        /// <summary>
        /// 离线服务
        /// </summary>
        public static string OFFLINE_NB_CONFIG = Path.Combine(OFFLINE_NB, "config.js");

        /// <summary>
        /// 离线服务课件后缀
        /// </summary>
        public const string OFFLINE_NB_EXT = ".nbx";
        /// <summary>
        /// nb 编辑器地址
        /// </summary>
        public static string BrivenexResourceUrl { get; }

        public static string BriveNexEditUrl { get; set; }
        public static string BriveNexPlayerUrl { get; set; }

        /// <summary>
        /// Runs once before the first use of ConstValues. If the brivenexApi setting is missing or
        /// is not an absolute URI, the Uri constructor throws, and every later access to the class
        /// fails with TypeInitializationException.
        /// </summary>
        static ConstValues()
        {
            BrivenexApiUrl = SELMELIO.Configuration.ConfigManager.AppSettings["brivenexApi"];
            Uri v_Uri = new Uri(BrivenexApiUrl);
            BrivenexResourceUrl = v_Uri.Scheme + "://" + v_Uri.Authority + "/";
            BriveNexEditUrl = "/editor/";
            BriveNexPlayerUrl = "/player/";
        }
        #endregion
    }


}
