/*
 * Installs the tool packages a textbook depends on. CheckAppData gets the textbook's
 * comma-separated package names from the web server through GetResRelyComponents. It then walks
 * the local tool table and hands each matching tool to UpdateApp when its local version is behind
 * the server's or its package file is missing from its folder. UpdateApp downloads the package,
 * unpacks it and records the new version. It runs under the shared ModifyLocker, so only one
 * install changes a tool folder or the tool table at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
using SELMELIO.LantevanUtility;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Common;
using lantevan.sdk.utility.Paramter;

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
        private static object objDocumentUpdateLock = new object();
        /// <summary>
        /// Held for the whole of UpdateApp, so concurrent installs run one after another rather
        /// than sharing a folder or a table row.
        /// </summary>
        private static object ModifyLocker = new object();
        /// <summary>
        /// Joins the version strings of the two named assemblies with an underscore; it is computed
        /// once, when the type is first used.
        /// </summary>
        private static string versionName = Programs.Version("lantevan.sdk.project") + "_" + Programs.Version("lantevan.sdk.utility");
        private ActionBlock<object> mUpdQueue = null;

        //存放所有app列表的资源版本名
        private static readonly string appListVersionName = ResIni.classInfo.IniReadValue("ResVersion", "AppListVersionName");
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

        public static void DeleteOldData7DownloadNewData(string appId = "1003") 
        {
        }

        /// <summary>
        /// Installs the tools the textbook relies on (the tool list's packages named in its
        /// components) that are not installed at the server's version; the others are left alone.
        /// </summary>
        public static void CheckAppData(string textbookId) 
        {
            // Blank entries and "0" are dropped. For example, "a.zip, 0, ,b.zip" becomes ["a.zip",
            // "b.zip"]. An empty answer splits to [""] and ends up as an empty list.
            var relys = GetResRelyComponents(textbookId).Split(',').Select(r => r.Trim()).Where(r => r != "" && r != "0").ToList();
            if (relys.Count == 0)
            {
                return;
            }
            // The table is copied into a list first, so the rows that UpdateApp writes back are
            // not changed while this loop is still reading them.
            foreach (var app in SQLiteHelper.SqliteConn.Table<AppEntity>().ToList())
            {
                // A tool is matched by the file-name part of its server path. A null path becomes
                // "", which never matches, because empty names were filtered out above.
                var fileName = Path.GetFileName(app.path ?? "");
                if (!relys.Contains(fileName))
                {
                    continue;
                }
                // UpdateApp makes this same check again on a freshly read row under its lock, so a
                // tool that another caller has already updated is not downloaded twice.
                if (app.localVersion < app.version || !File.Exists(Path.Combine(GetAppDir(app), fileName)))
                {
                    UpdateApp(app.appId, fileName);
                }
            }
        }

        /// <summary>
        /// The textbook's components (ex_rely of {WebServerUrl}textbook/tById.json?id=, package
        /// names joined by commas), or "" when it has none or the server can't tell.
        /// </summary>
        public static string GetResRelyComponents(string textbookId)
        {
            try
            {
                // A null id is sent as an empty id; the id is escaped so that characters such as &
                // or spaces cannot break the query string.
                var res = HttpHelper.HttpGet(ConfigHelper.WebServerUrl + "textbook/tById.json?id=" + Uri.EscapeDataString(textbookId ?? ""), null, true, SecurityConst.SecurityKey);
                var root = string.IsNullOrEmpty(res) ? null : JObject.Parse(res);
                // Success needs a result code of exactly 110 and a textbook object. A missing code
                // casts to null, which is not 110, so it counts as failure.
                if (root == null || (int?)root["_APP_RESULT_OPT_CODE"] != 110 || !(root["textbook"] is JObject))
                {
                    return "";
                }
                // A missing or null ex_rely also gives "", which CheckAppData treats as "no
                // dependencies".
                return (string)root["textbook"]["ex_rely"] ?? "";
            }
            catch (Exception ex)
            {
                // Network or JSON errors are logged, and the method returns "", so the caller
                // installs nothing instead of failing.
                LogHelper.Instance.Error(string.Format("获取教材依赖项出错：{0}", ex));
                return "";
            }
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

        private static string GetAppDir(AppEntity app)
        {
            // Each tool has its own folder, keyed by appId; the package is saved and unpacked
            // there.
            return LantevanPathHelper.GetAppToolPath(app.appId);
        }

        private static bool DownloadVersionFile(object resCommonsSavePath, object resCommonPath, object fileName)
        {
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

        /// <summary>
        /// Installs the tool appId from its package fileName: the package at the tool's path in
        /// the tool list (app_entity; a path on the Cloud server) is downloaded into the tool's
        /// folder, unless the one there is of the server's version, and unpacked there; the tool
        /// then has the server's version.
        /// </summary>
        public static void UpdateApp(string appId, string fileName)
        {
            lock (ModifyLocker)
            {
                try
                {
                    // The row is read again inside the lock, because a caller's copy may be stale.
                    var app = SQLiteHelper.SqliteConn.Table<AppEntity>().FirstOrDefault(item => item.appId == appId);
                    if (app == null)
                    {
                        LogHelper.Instance.Error("未找到工具.[AppId:" + appId + "]");
                        return;
                    }
                    var appDir = GetAppDir(app);
                    var zipFile = Path.Combine(appDir, fileName);
                    // When the package is current and present, the download is skipped, but the
                    // package is still unpacked below.
                    if (app.localVersion < app.version || !File.Exists(zipFile))
                    {
                        // The download goes to a .part file and is renamed only on success, so a
                        // half-finished package is never unpacked.
                        var model = new TransferFileModel
                        {
                            UrlPathName = app.path,
                            DestPath = appDir,
                            NewName = fileName + ".part",
                            FileName = fileName,
                            IsOverride = true,
                            TransType = TransferType.Download,
                            DeviceFlag = DeviceFlags.Cloud,
                            ShowSpeedFlg = false
                        };
                        // On a failed download the stored version stays unchanged, so the install
                        // is tried again on the next check.
                        if (!new TransFileCommonHelper().DownloadFile(model, null))
                        {
                            LogHelper.Instance.Error("工具" + app.path + "下载失败");
                            return;
                        }
                        // File.Move throws if the target already exists, so the old package is
                        // removed first.
                        if (File.Exists(zipFile))
                        {
                            File.Delete(zipFile);
                        }
                        File.Move(zipFile + ".part", zipFile);
                    }
                    // Any nonzero result from UnZip stops here, before the version is recorded.
                    if (new ZipHelper().UnZip(appDir, appDir, fileName) != 0)
                    {
                        return;
                    }
                    // The version is written only after unpacking, so a failed install is tried
                    // again next time.
                    app.localVersion = app.version;
                    // The row is written back with its local version set equal to the server
                    // version, so later checks skip this tool.
                    SQLiteHelper.SqliteConn.InsertOrReplace(app);
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and swallowed; the lock statement still releases
                    // ModifyLocker.
                    LogHelper.Instance.Error(string.Format("更新工具{0}出错！{1}", appId, ex));
                }
            }
        }

        public static void UpdateAllApp()
        {
        }
        #endregion
    }
}
