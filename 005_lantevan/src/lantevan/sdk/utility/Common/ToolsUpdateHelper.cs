using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using lantevan.sdk.models;
using SELMELIO.Logs;
using SELMELIO.Enums;
using SELMELIO.Utilities;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Threading.Tasks.Dataflow;
using SELMELIO.SelvaRa.Common;
using SELMELIO.LocalDB;

using SELMELIO.WmTouchDevice;

namespace lantevan.sdk.utility.Common
{
    /// <summary>
    /// 检查升级工具类
    /// </summary>
    public class ToolsUpdateHelper
    {
       #region 变量/属性...
        private static DownloadHelper mDownload = new DownloadHelper();
        private static bool isDocumentUpdate = false;
        /// <summary>
        /// Separate lock objects keep document-update state and modifications from blocking each
        /// other; hold only one at a time when adding code that takes both.
        /// </summary>
        private static object objDocumentUpdateLock = new object();
        private static object ModifyLocker = new object();
        /// <summary>
        /// Built once per process from the versions of the project and utility assemblies, e.g.
        /// "1.2_3.4" when they report 1.2 and 3.4; it does not change at run time.
        /// </summary>
        private static string versionName = Programs.Version("lantevan.sdk.project") + "_" + Programs.Version("lantevan.sdk.utility");
        /// <summary>
        /// Instance field while every method here is static, so no method shown can reach this
        /// queue.
        /// </summary>
        private ActionBlock<object> mUpdQueue = null;

        //存放所有app列表的资源版本名
        private static readonly string appListVersionName = ResIni.classInfo.IniReadValue("ResVersion", "AppListVersionName");
        /// <summary>
        /// The getter always returns true whatever isDocumentUpdate holds, and the private setter
        /// discards its value, so callers can never see false here.
        /// </summary>
        public static bool IsDocumentUpdate
        {
            get
            {
                return true;
            }
            private set
            {
            }
        }
        #endregion


        #region 方法...
        public static void CheckUpdateApps()
        {
        }

        /// <summary>
        /// When no id is passed, the method works on app "1003".
        /// </summary>
        public static void DeleteOldData7DownloadNewData(string appId = "1003") 
        {
        }

        public static void CheckAppData(string textbookId) 
        {
        }

        public static string GetResRelyComponents(string textbookId)
        {
            // Returns null, so callers must handle a missing component list.
            return null;
        }

        public static void CheckUpdateDocumenH5Async()
        {
        }

        public static int SyncSvrInfoToLocal()
        {
            return 0;
        }

        public static string GetAppPath(AppEntity app)
        {
            return null;
        }

        private static string GetAppDir(object app)
        {
            return null;
        }

        private static bool DownloadVersionFile(object resCommonsSavePath, object resCommonPath, object fileName)
        {
            // Reports success without downloading, so a true result does not mean the file exists.
            return true;
        }

        private static List<AppEntity> GetSvrApps(object versionFile)
        {
            return null;
        }

        public static List<string> GetEnabledAppIds()
        {
            return null;
        }
        public static int CheckAndUpdApp(AppType appType)
        {
            return 0;
        }
        public static int CheckAndUpdApp(string appId)
        {
            return 0;
        }

        public static int CheckAppStatus(AppType appType)
        {
            return 0;
        }

        public static int CheckAppStatus(string appId)
        {
            return 0;
        }

        public static void UpdateSingleAppSync(string id)
        {
        }

        public static string GetVersionFile() 
        {
            return null;
        }

        private static void InternalUpdateAllApp(List<string> enabledAppIds)
        {
        }

        private static void InternalUpdateSingleApp(object appId)
        {
        }

        private static void UpdateApp(object app)
        {
        }

        public static void UpdateAllApp()
        {
        }
        #endregion
    }
}
