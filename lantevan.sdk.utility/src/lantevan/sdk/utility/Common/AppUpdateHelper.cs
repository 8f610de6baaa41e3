/*
 * Checks, downloads and installs client applications by comparing locally recorded version numbers
 * with server app records fetched through AppInfoHelper. Single updates can run synchronously or
 * through a serialized ActionBlock queue; bulk updates filter the in-memory app list by enabled
 * state and by device flags for the current operating system. A textbook's components are read
 * from a JSON config and updated one at a time when their library data folders are absent. Every
 * install path ends by writing the server version number back to the local app record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;

using SELMELIO.DataAnalytics;
using SELMELIO.Enums;
using SELMELIO.LocalDB.Dao;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Utilities;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks.Dataflow;
using lantevan.sdk.models;
using lantevan.sdk.utility.Common.ObertaReader;

namespace lantevan.sdk.utility.Common
{
    public class AppUpdateHelper
    {
        /// <summary>
        /// Lazy&lt;T&gt; with no arguments builds the instance with the parameterless constructor
        /// on first access, and only one thread's instance is published.
        /// </summary>
        private static readonly Lazy<AppUpdateHelper> mSingleton = new Lazy<AppUpdateHelper>();
        public static AppUpdateHelper Instance => mSingleton.Value;
        private static readonly string versionName = "versions.zip";
        /// <summary>
        /// Created on first UpdateSingleApp(AppType) call; with default options the block runs
        /// InternalUpdApp for one posted item at a time, in posting order.
        /// </summary>
        private ActionBlock<object> mUpdQueue;
        /// <summary>
        /// Backing delegate for OnSyncCompleted, combined and removed through the custom add and
        /// remove accessors.
        /// </summary>
        private EventHandler OnSync;
        public event EventHandler OnSyncCompleted
        {
            add { OnSync += value; }
            remove { OnSync -= value; }
        }

        /// <summary>
        /// In-memory app list that every update path searches by AppId; when it is empty, the
        /// update methods find nothing and do no work.
        /// </summary>
        private List<AppEntity> mApps = new List<AppEntity>();
        public List<AppEntity> Apps
        {
            get
            {
                return mApps;
            }
            private set
            {
                mApps = value;
            }
        }

        /// <summary>
        /// 同步应用信息到本地
        /// </summary>
        /// <returns></returns>
        public int SyncSvrInfoToLocal()
        {
            return AppInfoHelper.SetSvrAppInfoToLocal();
        }

        /// <summary>
        /// 获取已启用的应用
        /// </summary>
        /// <returns></returns>
        public List<string> GetEnabledAppIds()
        {
            var apps = AppInfoHelper.GetAppList();
            if (apps == null || apps.Count == 0) return new List<string>();
            // Keeps only entries whose airt is 0 and projects them to their aiid values; a null or
            // empty list yields an empty list, never null.
            return apps.FindAll(item => item.airt == 0).Select(item => item.aiid).ToList();
        }

        /// <summary>
        /// 检查更新
        /// </summary>
        /// <returns></returns>
        public int CheckAndUpdApp(AppType appType)
        {
            // A negative sync result is passed straight back, so CheckAppStatus is reached only
            // after a non-negative sync.
            var rs = SyncSvrInfoToLocal();
            if (rs < 0)
                return rs;
            return CheckAppStatus(appType);
        }

        /// <summary>
        /// 检查应用状态
        /// </summary>
        /// <param name="appType"></param>
        /// <returns></returns>
        public int CheckAppStatus(AppType appType)
        {
            // Stays 0 for AppType.Unknown, so any server version above 0 with Opm INST then
            // reports -28.
            long appVer = 0;
            if (appType != AppType.Unknown)
                appVer = GetAppVer(appType.ToAppId());
            // The server record is looked up by the enum's integer value, while the local version
            // comes from its app-id string.
            var app = AppInfoHelper.GetSvrApp((int)appType);

            if (app == null)
                return -200;

            //本地版本0，必须指定版本更新  本地版本小于远端
            if (appVer < app.AppVer && app.Opm == (int)AppOpm.INST)
            {
                return -28;
            }
            return 1;
        }

        /// <summary>
        /// 检查应用状态
        /// </summary>
        /// <param name="appId"></param>
        /// <returns></returns>
        public int CheckAppStatus(string appId)
        {
            long appVer = GetAppVer(appId);
            var app = AppInfoHelper.GetSvrApp(appId);
            if (app == null)
                return -200;

            //本地版本0，必须指定版本更新  本地版本小于远端
            if (appVer < app.AppVer && app.Opm == (int)AppOpm.INST)
            {
                return -28;
            }
            return 1;
        }

        /// <summary>
        /// 安装或更新一个应用
        /// </summary>
        /// <param name="id"></param>
        public void UpdateSingleApp(string id)
        {
            // UpdateSingleApp discards the result; UpdateSingleAppSync returns it, which is null
            // when the id is not in mApps, the app is already current, or installation fails.
            var app = mApps.FirstOrDefault(item => item.AppId == id);
            if (app != null)
                InternalUpdateSingleApp(app);
        }

        /// <summary>
        /// 获取应用信息
        /// </summary>
        /// <param name="appId"></param>
        /// <returns></returns>
        public AppEntity GetAppEntity(string appId)
        {
            return AppInfoHelper.GetSvrApp(appId);
        }

        /// <summary>
        /// 停止循环、启动、安装或更新应用
        /// </summary>
        /// <param name="id"></param>
        public AppEntity UpdateSingleAppSync(string id)
        {
            var app = mApps.FirstOrDefault(item => item.AppId == id);
            if (app != null)
                return InternalUpdateSingleApp(app);
            return null;
        }

        /// <summary>
        /// 获取应用程序路径
        /// </summary>
        /// <param name="app"></param>
        /// <returns></returns>
        public string GetAppPath(AppEntity app)
        {
            var dir = GetAppDir(app);
            // The directory already accounts for the AppPath subfolder when that folder exists, so
            // AppExe is resolved inside it.
            return Path.Combine(dir, app.AppExe);
        }

        /// <summary>
        /// 获取应用入口的在线Uri
        /// </summary>
        /// <param name="appType"></param>
        /// <returns></returns>
        public string GetAppEntryOnlineUri(AppType appType)
        {
            var path = AppInfoHelper.GetAppEntryOnlineUri(appType);
            // An empty or missing URI throws instead of returning, so callers always receive a
            // non-empty string.
            if (path.IsNullOrEmpty())
                throw new Exception($"AppType{appType}的在线URI地址获取失败");
            return path;
        }

        /// <summary>
        /// 获取应用入口路径
        /// </summary>
        /// <param name="appType"></param>
        /// <returns></returns>
        public string GetAppEntryLocalUri(AppType appType)
        {
            var path = AppInfoHelper.GetAppEntryLocalUri(appType);
            if (path.IsNullOrEmpty())
                throw new Exception($"AppType{appType}的本地URI地址获取失败");
            return path;
        }

        /// <summary>
        /// 安装或更新一个应用
        /// </summary>
        /// <param name="appType"></param>
        public void UpdateSingleApp(AppType appType)
        {
            if (mUpdQueue == null)
                mUpdQueue = new ActionBlock<Object>(InternalUpdApp);
            // Queued work runs on the block's thread, so this returns before the update finishes
            // and exceptions surface only in InternalUpdApp's log.
            mUpdQueue.Post(appType);
        }

        //更新教材相关的工具
        public async Task UpdateBookBasedTools(string bookId)
        {
            Func<Task> updFunc = async () =>
               {
                   //查询发布策略关联的组件
                   var components = GetResRelyComponents(bookId);
                   //如果没有关联信息，返回
                   if (components.IsNullOrEmpty()) return;
                   // Example: "commonLib,w1,commonLib" becomes ["commonLib","w1"] after Distinct,
                   // so each component is updated at most once per call.
                   var arrComponents = components.Split(',').ToList();
                   arrComponents = arrComponents.Distinct().ToList();
                   if (!arrComponents.Any())
                       return;

                   foreach (var component in arrComponents)
                   {
                       // Each component's work runs on the thread pool and is awaited before the
                       // next starts, so updates stay sequential.
                       await Task.Run(() =>
                               {
                                   //下载安装组件
                                   var app = AppInfoHelper.GetSvrApp(component);
                                   if (app == null)
                                       return;
                                   AppEntity rsApp;
                                   // The resolved path is only logged here; rsApp is not used
                                   // further.
                                   var path = AppInfoHelper.GetAppPathEntity(new List<AppEntity>() { app }, out rsApp);
                                   LogHelper.Log($"检测到教材相关的应用：{path}", WeldeRo.INFO);


                                   //检查要更新的工具是否存在，存在则跳过
                                   var updApp = mApps.Find(item => item.AppId == component);
                                   if (updApp == null)
                                       return;

                                   var appDir = GetAppDir(updApp);
                                   var jxdatadir = Path.Combine(appDir, "library\\jx_data");
                                   var jxuidir = Path.Combine(appDir, "library\\jx_ui");
                                   // Both jx_data and jx_ui must exist under the app directory to
                                   // skip; if either is missing, the app is updated.
                                   if (Directory.Exists(jxdatadir) && Directory.Exists(jxuidir))
                                       return;
                                   var updatedApp = UpdateSingleAppSync(updApp.AppId);
                                   if (updatedApp != null)
                                   {
                                       //更新app的路径信息
                                       updApp.IsDir = updatedApp.IsDir;
                                       updApp.AppPath = updatedApp.AppPath;
                                       updApp.AppExe = updatedApp.AppExe;
                                   }
                                   else
                                   {
                                       LogHelper.Log($"{updApp.AppId}更新失败,请更新后再使用", WeldeRo.ERROR);

                                   }
                               });
                   }

               };

            await updFunc();
        }

        /// <summary>
        /// 根据教材ID获取关联的组件ID列表
        /// </summary>
        public string GetResRelyComponents(string textbookId)
        {
            try
            {
                var jobj = ObertaConfigReader.ReadCurriOuterConfig();
                if (jobj == null)
                {
                    return "";
                }
                // A missing bookList or an entry without bookId throws inside the try, which is
                // logged and returns "".
                var book = (JArray)jobj["bookList"];

                var component = book.FirstOrDefault(r => r["bookId"].ToString() == textbookId);

                if (component == null)
                {
                    return "";
                }

                // Any matched book depends on commonLib; example: widgetId "w1" gives
                // "commonLib,w1", and an empty widgetId gives just "commonLib".
                var rs = "commonLib";
                if (!string.IsNullOrEmpty(component["widgetId"]?.ToString()))
                {
                    rs += "," + component["widgetId"];
                }
                return rs;
            }
            catch (Exception ex)
            {
                LogHelper.Log("获取组件信息", WeldeRo.ERROR, ex);
                return "";
            }
        }

        public string GetVersionFile()
        {
            return versionName;
        }

        /// <summary>
        /// 更新本地全部应用
        /// </summary>
        public void UpdateAllApp()
        {
            var enabledAppIds = GetEnabledAppIds();
            if (enabledAppIds == null || enabledAppIds.Count == 0)
            {
                Exception ex = new Exception("未发现可用应用");
                throw ex;
            }
            DeviceFlags device;
            // Chooses the device bit mask matched against each app's Device field; an unrecognized
            // OS accepts apps flagged for any of the four platforms.
            switch (DeviceFlagHelper.CurrentOsDeviceType)
            {
                case OperatingSystemType.WINDOWS:
                    device = DeviceFlags.ALL_WIN_FLAG;
                    break;
                case OperatingSystemType.APPLE:
                    device = DeviceFlags.ALL_MAC_FLAG;
                    break;
                case OperatingSystemType.ANDROID:
                    device = DeviceFlags.ALL_AND_FLAG;
                    break;
                case OperatingSystemType.WEB_API:
                    device = DeviceFlags.ALL_WEB_API_FLAG;
                    break;
                default:
                    device = DeviceFlags.ALL_WEB_API_FLAG | DeviceFlags.ALL_WIN_FLAG | DeviceFlags.ALL_AND_FLAG | DeviceFlags.ALL_MAC_FLAG;
                    break;
            }
            // An app qualifies only if it is enabled, shares at least one device bit with the
            // mask, and appears among the enabled ids from the local list.
            var apps = mApps.FindAll(item => item.Enabled == 1 && (item.Device & (int)device) != 0 && enabledAppIds.Contains(item.AppId));
            InternalUpdateAllApp(apps.Select(item => item.AppId).ToList());
        }

        /// <summary>
        /// 下载或更新一个应用
        /// </summary>
        /// <param name="paras"></param>
        private void InternalUpdApp(object paras)
        {
            // The queue only receives AppType values from UpdateSingleApp, so this cast matches
            // what is posted.
            var appType = (AppType)paras;
            var appid = appType.ToAppId();
            var apps = mApps.FindAll(item => item.AppId == appid);
            foreach (var app in apps)
            {
                // Catching per app keeps one failure from throwing out of the ActionBlock
                // delegate, which would fault the block and stop later queued updates.
                try
                {
                    InternalUpdateSingleApp(app);
                }
                catch (Exception ex)
                {
                    LogHelper.Log($"应用{app.AppId}更新失败", WeldeRo.ERROR, ex);
                }
            }
        }

        /// <summary>
        /// 下载或更新全部应用
        /// </summary>
        /// <param name="enabledAppIds"></param>
        private void InternalUpdateAllApp(List<string> enabledAppIds)
        {
            // Filters again by Enabled, so a list built by other callers still skips disabled
            // apps.
            var apps = mApps.FindAll(item => item.Enabled == 1 && enabledAppIds.Contains(item.AppId));
            if (apps == null || apps.Count == 0)
            {
                var msg = $"未发现可下载或安装的应用{DateTime.Now.ToString()}";
                LogHelper.Log(msg, WeldeRo.INFO);
                return;
            }

            foreach (var app in apps)
            {
                InternalUpdateSingleApp(app);
            }
        }

        /// <summary>
        /// 下载或更新单一应用
        /// </summary>
        /// <param name="app"></param>
        private AppEntity InternalUpdateSingleApp(AppEntity app)
        {
            //本地版本大于等于远端不更新  本地版本小于远端且OPM为INST则更新   否则安装完成
            long appVer = GetAppVer(app.AppId);
            // Returning null here means "nothing to do", which callers cannot tell apart from a
            // failed install.
            if(appVer >= app.AppVer)
            {
                return null;
            }
            LogHelper.Log($"当前设备{DeviceFlagHelper.CurrentOsDeviceType}，发现可下载更新的应用{app.AppId}，开始执行下载更新,{app.CDn},{app.AppVer}", WeldeRo.INFO);
            AppEntity rsApp;

            //应用下载路径为应用编码+_+版本号
            var dir = Path.Combine(ClientConstants.APP_COMMON_PATH, app.AppId + "_" + app.AppVer);
            var path = AppInfoHelper.GetAppPathEntity(new List<AppEntity>() { app }, out rsApp);
            // A local version of 0 or a missing cached file forces a download instead of using the
            // cached package path.
            if (appVer == 0 || !File.Exists(path))
            {
                //若本地没有缓存应用则下载
                path = AppInfoHelper.External_DownLoadApp(new List<AppEntity>() { app }, out rsApp);
            }
            // Second download attempt when the first lookup or download produced no path.
            if (path.IsNullOrEmpty())
            {
                path = AppInfoHelper.External_DownLoadApp(new List<AppEntity>() { app }, out rsApp);
            }

            if (path.IsNullOrEmpty())
            {
                LogHelper.Log($"应用{app.AppId}在OSS下载失败", WeldeRo.INFO);
                return null;
            }
            // rsApp comes from the last lookup or download above and is what a successful call
            // returns.
            LogHelper.Log($"当前设备{DeviceFlagHelper.CurrentOsDeviceType}，发现应用{rsApp.AppId}，开始下载,{rsApp.CDn}", WeldeRo.INFO);
            AppEntity svrApp;
            // Re-resolves the package path and captures svrApp, the record later written back to
            // the local database.
            path = AppInfoHelper.GetAppPathEntity(new List<AppEntity>() { app }, out svrApp);
            //有更新包时的安装路径
            if (!path.IsNullOrEmpty())
            {
                dir = Path.Combine(ClientConstants.APP_COMMON_PATH, app.AppId + "_" + app.AppVer);
                // Turns the absolute path into one relative to the versioned folder; example:
                // "C:/c/a1_7/bin/x.exe" with dir "C:/c/a1_7" leaves "/bin/x.exe", appended to
                // "a1_7" for testPath.
                path = path.Replace("\\", "/").Replace(dir.Replace("\\", "/"), "");
                var testPath = Path.Combine(ClientConstants.APP_COMMON_PATH, app.AppId + "_" + app.AppVer + path);
                // If the package file is not actually on disk, it is downloaded again and the path
                // and svrApp are resolved once more.
                if (!File.Exists(testPath))
                {
                    LogHelper.Log($"应用{testPath}安装文件不存在", WeldeRo.INFO);
                    path = AppInfoHelper.External_DownLoadApp(new List<AppEntity>() { app }, out svrApp);
                    path = AppInfoHelper.GetAppPathEntity(new List<AppEntity>() { app }, out svrApp);
                }
            }

            //没有更新包时的安装路径，发布策略的时候要用此路径
            if (path.IsNullOrEmpty())
            {
                // Looks for any folder whose name starts with the app id; if one exists, the
                // install target becomes the bare name AppId_localVersion rather than the full
                // versioned path.
                var dicArr = Directory.GetDirectories(ClientConstants.APP_COMMON_PATH, app.AppId + "*", SearchOption.TopDirectoryOnly);
                if (dicArr.Length > 0)
                {
                    dir = app.AppId + "_" + appVer;
                }
            }
            if (!dir.IsNullOrEmpty())
            {
                // dir is either the full server-versioned path or the bare local-version folder
                // name chosen above.
                path = AppInfoHelper.External_InstallApp(new List<AppEntity>() { app }, out svrApp, dir);
                LogHelper.Log($"应用{app.AppId}安装路径为{path}", WeldeRo.INFO);
            }
            //回写数据库
            if (svrApp != null)
            {
                // Stamps the server version onto the record before saving, so the local entry
                // records the version just installed.
                svrApp.AppVer = app.AppVer;
                AppInfoHelper.UpdateLocalAppInfo(svrApp);
            }
            if (!path.IsNullOrEmpty())
            {
                LogHelper.Log($"应用已更新设置路径为{path}", WeldeRo.INFO);
            }
            // Apps with this URL string count as installed and are returned even when no install
            // path was produced.
            if (app.UrlListStr == "oberta://")
            {
                return app;
            }
            if (path.IsNullOrEmpty())
            {
                LogHelper.Log($"应用安装失败", WeldeRo.ERROR);
                return null;
            }

            // Returns the record from the download step, not svrApp, so callers copy IsDir,
            // AppPath and AppExe from it.
            return rsApp;
        }

        /// <summary>
        /// 从服务器上获取应用列表
        /// </summary>
        /// <param name="versionFile">版本文件名</param>
        /// <returns></returns>
        private List<AppEntity> GetSvrApps(string versionFile)
        {
            var arr = AppInfoHelper.GetAppVersionInfo(versionFile);
            // A null or empty version array yields null rather than an empty list.
            if (arr == null || arr.Length == 0)
            {
                return null;
            }
            return arr.ToList();
        }

        private bool DownloadVersionFile(string resCommonsSavePath, string resCommonPath, string fileName)
        {
            var zipFile = Path.Combine(resCommonPath, fileName);
            // Nothing is downloaded here: the zip must already be in resCommonPath, and a missing
            // file returns false.
            if (!File.Exists(zipFile))
            {
                LogHelper.Log($"应用程序增量信息文件-{fileName}下载失败", WeldeRo.INFO);
                return false;
            }
            try
            {
                //解压文件versions.zip，文件路径：.../lantevanRes/appcache/app/common/versions.zip
                System.IO.Compression.DeviceDataHelper.Unzip(zipFile, resCommonsSavePath);
                return true;
            }
            catch (Exception ex)
            {
                // Extraction errors are logged and turned into a false result instead of
                // propagating.
                LogHelper.Log("versions增量信息文件解压失败：" + ex.Message, WeldeRo.ERROR, ex);
            }
            return false;
        }

        /// <summary>
        /// 获取应用所在目录
        /// </summary>
        /// <param name="app"></param>
        /// <returns></returns>
        private string GetAppDir(AppEntity app)
        {
            // Uses the locally recorded version, so after a new version is stored the path points
            // at that version's folder.
            var dir = Path.Combine(ClientConstants.APP_COMMON_PATH, app.AppId + "_" + GetAppVer(app.AppId));
            // Example: a1 at local version 3 with AppPath "bin" resolves to
            // APP_COMMON_PATH/a1_3/bin if that folder exists, otherwise APP_COMMON_PATH/a1_3.
            if (Directory.Exists(Path.Combine(dir, app.AppPath)))
                return Path.Combine(dir, app.AppPath);
            return dir;
        }
    }
}
