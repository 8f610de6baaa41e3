/*
 * Keeps a local SQLite table of tool apps in step with a JSON list fetched from the server, and
 * downloads, decrypts and unpacks the archive of any app whose recorded version is ahead of its
 * installed localVersion. SyncSvrInfoToLocal fetches the list, merges it into the table,
 * recomputes localVersion from what is on disk, then refreshes Apps and raises OnSyncCompleted.
 * Update requests, either one AppEntity or a list of permitted ids, are posted to a single
 * ActionBlock and run one at a time in posting order. UpdateSingleAppSync runs the same single-app
 * path on the caller's thread instead of through the queue.
 */
using SELMELIO.ZalreMex.Common;
using SELMELIO.Enums;
using SELMELIO.HttpProxy.Files;
using SELMELIO.LocalDB;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using Newtonsoft.Json.Linq;
using lantevan.sdk.models;
using lantevan.sdk.utility.Common;
using lantevan.sdk.utility.Paramter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace lantevan.sdk.reader.Common
{
    public class AppUpdateHelper
    {
        /// <summary>
        /// Lazy&lt;T&gt; builds the instance with the public constructor on first access to
        /// Instance. That constructor is also public, and any extra instance gets its own separate
        /// queue.
        /// </summary>
        private static readonly Lazy<AppUpdateHelper> mSingleton = new Lazy<AppUpdateHelper>();
        private static readonly string versionName = "appList.json";

        /// <summary>
        /// Items are either an AppEntity, from the single-app methods, or a List&lt;string&gt; of
        /// ids, from UpdateAllApp.
        /// </summary>
        private ActionBlock<object> mUpdQueue;

        public static AppUpdateHelper Instance
        {
            get { return mSingleton.Value; }
        }

        public event EventHandler OnSyncCompleted;

        /// <summary>
        /// Stays empty until the first SyncSvrInfoToLocal, which replaces it in its finally block.
        /// </summary>
        public List<AppEntity> Apps { get; private set; } = new List<AppEntity>();

        public AppUpdateHelper()
        {
            // MaxDegreeOfParallelism 1 keeps queued downloads and unzips from overlapping.
            mUpdQueue = new ActionBlock<object>(new Action<object>(InternalUpdApp), new ExecutionDataflowBlockOptions { MaxDegreeOfParallelism = 1 });
        }

        /// <summary>
        /// 同步服务端工具信息到本地
        /// </summary>
        /// <returns>0:成功 1:出错 2:服务端列表为空</returns>
        public int SyncSvrInfoToLocal()
        {
            LogHelper.Instance.Debug("SyncSvrInfoToLocal同步工具信息 开始");
            try
            {
                var toolDir = LantevanPathHelper.GetToolDir();
                var svrPath = "/pub_cloud/110";
                var versionFile = Path.Combine(toolDir, versionName);
                var localApps = SQLiteHelper.SqliteConn.Table<AppEntity>().ToList();
                // The list is downloaded under a millisecond-stamped name and only moved over
                // appList.json on success, so a failed download leaves the previous copy in use.
                var tempFile = Path.Combine(toolDir, versionName + DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                if (DownloadVersionFile(toolDir, svrPath, tempFile))
                {
                    if (File.Exists(versionFile))
                    {
                        File.Delete(versionFile);
                    }
                    File.Move(tempFile, versionFile);
                }

                var svrApps = GetSvrApps(versionFile);
                // Returns 2 both when no list was ever downloaded and when the list is an empty
                // array.
                if (svrApps.Count == 0)
                {
                    LogHelper.Instance.Error("服务端工具列表数据为空.");
                    return 2;
                }

                if (localApps.Count == 0)
                {
                    // The second argument asks for a single transaction, so the first sync inserts
                    // all rows at once.
                    SQLiteHelper.SqliteConn.InsertAll(svrApps, true);
                }
                else
                {
                    // Rows whose appId no longer appears in the server list are removed.
                    foreach (var app in localApps)
                    {
                        if (!svrApps.Any(item => item.appId == app.appId))
                        {
                            SQLiteHelper.SqliteConn.Delete(app);
                        }
                    }
                    foreach (var app in svrApps)
                    {
                        var localApp = localApps.FirstOrDefault(item => item.appId == app.appId);
                        if (localApp == null)
                        {
                            SQLiteHelper.SqliteConn.InsertOrReplace(app);
                        }
                        else if (app.version >= localApp.version)
                        {
                            app.localVersion = localApp.localVersion;
                            SQLiteHelper.SqliteConn.InsertOrReplace(app);
                        }
                    }
                }

                // The table is read again so the check below also sees the rows just inserted or
                // replaced.
                localApps = SQLiteHelper.SqliteConn.Table<AppEntity>().ToList();
                foreach (var app in localApps)
                {
                    // Apps of type 1 are marked current without any file check.
                    if (app.appType == 1)
                    {
                        app.localVersion = app.version;
                    }
                    else
                    {
                        // A missing archive for the current version, or a missing install folder,
                        // resets localVersion to 0 so the next update reinstalls the app.
                        // GetAppPath builds the archive path from version, so raising the version
                        // makes this check look in a new folder.
                        if (!File.Exists(GetAppPath(app)))
                        {
                            app.localVersion = 0;
                        }
                        if (!Directory.Exists(Path.Combine(LantevanPathHelper.GetToolDir(), app.appId)))
                        {
                            app.localVersion = 0;
                        }
                    }
                }
                SQLiteHelper.SqliteConn.UpdateAll(localApps, true);
                return 0;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("获取apps出错.{0}", ex));
                return 1;
            }
            finally
            {
                // Runs on every outcome (0, 1 or 2), so Apps and OnSyncCompleted refresh even
                // after an error. The event is raised with null sender and args.
                Apps = SQLiteHelper.SqliteConn.Table<AppEntity>().ToList();
                LogHelper.Instance.Debug(string.Format("{0}同步工具信息 结束.AppCount:[{1}]", "SyncSvrInfoToLocal", Apps.Count));
                OnSyncCompleted?.Invoke(null, null);
            }
        }

        /// <summary>
        /// 获取当前用户有权限的工具ID
        /// </summary>
        public List<string> GetEnabledAppIds()
        {
            // The permission value is a semicolon-separated list of app ids.
            var permission = CommonParamter.Instance.AccToken?.userAttribute?.pt;
            LogHelper.Instance.Debug("当前用户的工具权限:" + permission);
            if (string.IsNullOrEmpty(permission))
            {
                return new List<string>();
            }
            // Requests for the old GeoGebra id are mapped to the current GeoGebra id before the
            // list is split.
            permission = permission.Replace(((int)AppType.GeoGebraOld).ToString(), ((int)AppType.GeoGebra).ToString());
            return permission.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public int CheckAndUpdApp(AppType appType)
        {
            // Returns at once. On status 1 the update is only queued and may not have finished
            // when the caller sees the result.
            var status = CheckAppStatus(((int)appType).ToString());
            if (status != 0)
            {
                UpdateSingleApp(appType);
            }
            return status;
        }

        public int CheckAppStatus(AppType appType)
        {
            return CheckAppStatus(((int)appType).ToString());
        }

        public int CheckAppStatus(string appId)
        {
            // An unknown appId and an out-of-date app both give 1. Only version equal to
            // localVersion gives 0.
            var app = SQLiteHelper.SqliteConn.Table<AppEntity>().FirstOrDefault(item => item.appId == appId);
            if (app == null)
            {
                LogHelper.Instance.Error("未找到工具.[AppId:" + appId + "]");
                return 1;
            }
            if (app.version == app.localVersion)
            {
                return 0;
            }
            return 1;
        }

        public void UpdateSingleApp(string id)
        {
            // Only appId is set, because InternalUpdateSingleApp reloads the full row from the
            // table.
            mUpdQueue.Post(new AppEntity { appId = id });
        }

        public AppEntity GetAppEntity(string appId)
        {
            return SQLiteHelper.SqliteConn.Table<AppEntity>().FirstOrDefault(item => item.appId == appId);
        }

        public AppEntity UpdateSingleAppSync(string id)
        {
            // Returns the reloaded row, which is unchanged if it is already current or the
            // download fails. Returns null if an exception is caught.
            return InternalUpdateSingleApp(new AppEntity { appId = id });
        }

        public string GetAppPath(AppEntity app)
        {
            // Returns null if the Path calls throw, for example on invalid characters.
            try
            {
                var fileName = Path.GetFileName(app.path);
                return Path.Combine(GetAppDir(app), fileName);
            }
            catch
            {
                return null;
            }
        }

        public void UpdateSingleApp(AppType appType)
        {
            mUpdQueue.Post(new AppEntity { appId = ((int)appType).ToString() });
        }

        /// <summary>
        /// 更新教材使用的工具
        /// </summary>
        /// <param name="bookId">教材ID</param>
        public Task UpdateBookBasedTools(string bookId)
        {
            LogHelper.Instance.Debug("更新教材使用的工具");
            // The returned task completes once the needed updates are queued, not when they are
            // installed.
            return TaskEx.Run(() =>
            {
                // If the dependency lookup fails it returns null, which is treated as no
                // dependencies, so nothing is queued.
                var relys = GetResRelyComponents(bookId) ?? string.Empty;
                if (relys.IndexOf("CharacterCartTool.zip", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    UpdateSingleApp(AppType.CharacterCart);
                }
                if (relys.IndexOf("GGB.tool", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    UpdateSingleApp(AppType.GeoGebra);
                }
            });
        }

        /// <summary>
        /// 获取教材依赖项
        /// </summary>
        /// <param name="textbookId">教材ID</param>
        public string GetResRelyComponents(string textbookId)
        {
            try
            {
                var host = ConfigHelper.WebServerUrl;
                var path = string.Format("textbook/tById.json?id={0}", textbookId);
                var res = HttpHelper.HttpGet(Path.Combine(host, path), null, true, SecurityConst.SecurityKey);
                var root = JsonHelper.Instance.JsonsDeserialize<BookRelysRootobject>(res);
                // A null reply, a result code other than 110, or a missing textbook all return
                // null, the same as a caught exception.
                if (root == null || root._APP_RESULT_OPT_CODE != 110 || root.textbook == null)
                {
                    return null;
                }
                return root.textbook.ex_rely;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("获取教材依赖项出错：{0}", ex));
                return null;
            }
        }

        public string GetVersionFile()
        {
            return Path.Combine(LantevanPathHelper.GetToolDir(), versionName);
        }

        public void UpdateAllApp()
        {
            var enabledAppIds = GetEnabledAppIds();
            // GetEnabledAppIds returns an empty list when there is no permission, and an empty
            // list updates no app.
            mUpdQueue.Post(enabledAppIds);
        }

        private void InternalUpdApp(object paras)
        {
            if (paras is AppEntity)
            {
                InternalUpdateSingleApp((AppEntity)paras);
                return;
            }
            // Any other payload becomes null through the as cast, and null means every app is
            // checked.
            InternalUpdateAllApp(paras as List<string>);
        }

        private void InternalUpdateAllApp(List<string> enabledAppIds)
        {
            LogHelper.Instance.Debug("更新所有工具 开始");
            try
            {
                foreach (var app in SQLiteHelper.SqliteConn.Table<AppEntity>().ToList())
                {
                    // A null list updates every out-of-date app. Otherwise only apps whose id is
                    // in the list are updated.
                    if (enabledAppIds == null || enabledAppIds.Any(id => id == app.appId))
                    {
                        if (app.version > app.localVersion)
                        {
                            InternalUpdateSingleApp(app);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("检查更新apps出错！请确认后重试:{0}", ex));
            }
            LogHelper.Instance.Debug("更新所有工具 结束");
        }

        private AppEntity InternalUpdateSingleApp(AppEntity app)
        {
            try
            {
                // The passed entity may carry only appId, so the full row is loaded. Unknown or
                // current apps return without work.
                app = SQLiteHelper.SqliteConn.Table<AppEntity>().FirstOrDefault(item => item.appId == app.appId);
                if (app == null || app.localVersion >= app.version)
                {
                    return app;
                }

                LogHelper.Instance.Debug("更新工具:" + app.path);
                var fileName = Path.GetFileName(app.path);
                var transHelper = new TransFileCommonHelper();
                var appDir = GetAppDir(app);
                var zipFile = Path.Combine(appDir, fileName);
                // An archive already present for this version is reused. A new download goes to a
                // .part file and is renamed only on success, so a partial file is never unpacked.
                if (!File.Exists(zipFile))
                {
                    var partName = fileName + ".part";
                    var model = new TransferFileModel();
                    model.NewName = partName;
                    model.DestPath = appDir;
                    model.IsOverride = true;
                    model.TransType = TransferType.Download;
                    model.UrlPathName = app.path;
                    model.FileName = partName;
                    model.DeviceFlag = DeviceFlags.Cloud;
                    model.ShowSpeedFlg = false;
                    if (!transHelper.DownloadFile(model, null))
                    {
                        LogHelper.Instance.Error("工具" + app.path + "下载失败");
                        return app;
                    }
                    // zipFile + ".part" is the same path as appDir combined with partName.
                    File.Move(zipFile + ".part", zipFile);
                }

                var installDir = Path.Combine(LantevanPathHelper.GetToolDir(), app.appId);
                // The archive is decrypted through the stream as it is read and unpacked into the
                // tool folder under appId.
                using (var stream = new FileDecryptedStream(File.OpenRead(zipFile)))
                {
                    // cartTool.zip archives use the overload that is given the "cartTool/" entry
                    // prefix. Other archives use the other overload.
                    if (fileName.IndexOf("cartTool.zip") >= 0)
                    {
                        DotZipHelper.Decompression(stream, installDir, "cartTool/", string.Empty, null);
                    }
                    else
                    {
                        DotZipHelper.Decompression(stream, installDir, true, null, "");
                    }
                }
                // localVersion moves forward only after unpacking succeeds, so a failed attempt is
                // retried by the next update.
                app.localVersion = app.version;
                SQLiteHelper.SqliteConn.InsertOrReplace(app);
                return app;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("更新工具{0}出错！{1}", app.path, ex));
            }
            // Reached only after an exception.
            return null;
        }

        private List<AppEntity> GetSvrApps(string versionFile)
        {
            if (!File.Exists(versionFile))
            {
                return new List<AppEntity>();
            }
            // The file must hold a top-level JSON array. Bad JSON throws, and SyncSvrInfoToLocal
            // turns that into 1.
            return JArray.Parse(File.ReadAllText(versionFile, Encoding.UTF8)).ToObject<List<AppEntity>>();
        }

        private bool DownloadVersionFile(string resCommonsSavePath, string resCommonPath, string fileName)
        {
            var transHelper = new TransFileCommonHelper();
            var model = new TransferFileModel();
            model.NewName = fileName;
            model.DestPath = resCommonsSavePath;
            model.IsOverride = true;
            model.TransType = TransferType.Download;
            model.UrlPathName = Path.Combine(resCommonPath, versionName);
            model.FileName = fileName;
            model.DeviceFlag = DeviceFlags.Cloud;
            model.ShowSpeedFlg = false;
            return transHelper.DownloadFile(model, null);
        }

        private string GetAppDir(AppEntity app)
        {
            // Example: appId "7" with version 3 gives <toolDir>/zip/7/applyZip/3, so each
            // version's archive has its own folder.
            return Path.Combine(LantevanPathHelper.GetToolDir(), "zip", app.appId, "applyZip", app.version.ToString());
        }
    }
}
