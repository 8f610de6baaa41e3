using System;
using System.Configuration;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using lantevan.sdk.sdkContext;
using SELMELIO.Cef;
using SELMELIO.Configuration;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Tracker;
using SELMELIO.Logs;
using SELMELIO.OsInfo;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Utilities;
using SELMELIO.ZalreMex.Common;

namespace miviTo
{
    /// <summary>
    /// The teacher's textbook client: shows the start-up picture, starts the settings store, the
    /// usage tracking, the browser and the reader SDK (with the channel of app.config), takes a
    /// course package to import from its first argument, and opens the main window.
    /// </summary>
    public partial class App : Application
    {
        private static SplashScreen mSplash;

        /// <summary>Closes the start-up picture; the main window calls it once it is loaded.</summary>
        public static void CloseSplash()
        {
            mSplash?.Close(TimeSpan.FromMilliseconds(300));
            mSplash = null;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // CEF starts this program again for its sub-processes: they run its render side only.
            int subProcessExit = BrowserProcessStartHelper.ExecuteSubProcess(e.Args);
            if (subProcessExit >= 0)
            {
                Shutdown(subProcessExit);
                return;
            }
            mSplash = new SplashScreen("Resources/Images/splash.png");
            mSplash.Show(false);
            DispatcherUnhandledException += App_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            var settings = new FileConfiguration();
            settings.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration.json"), "");
            ConfigManager.Init(settings);
            ClearCacheIfAsked();
            InitTracker();
            BrowserProcessStartHelper.SingleStart();
            SDKContext.Instance.Init(AppConstants.SERVER_URL_NO_SAAS, AppConstants.CLIENT_ID, Environment.OSVersion.IsLessThan(OsVersion.Windows10), AppConstants.PRODUCT_ID);
            if (e.Args.Length > 0)
            {
                CommonParamter.Instance.PackageFilePath = e.Args[0];
            }
            // 自动升级 (the system settings' AutoUpdate, on unless set to False).
            if (!string.Equals(ConfigHelper.GetKeyValue("AutoUpdate"), "False", StringComparison.OrdinalIgnoreCase))
            {
                ClientUpdateHelper.AutoUpdate(AppConstants.PRODUCT_ID);
            }
            base.OnStartup(e);
        }

        /// <summary>
        /// The tracker posts to appSettings TrackerServerUrl; without it every event is dropped.
        /// </summary>
        private static void InitTracker()
        {
            TrackerManager.Init(new DefaultTrackerConfig
            {
                AppKey = "miviTo",
                ServerUrl = ConfigurationManager.AppSettings["TrackerServerUrl"],
                PostTimeout = 10000,
                MaxRecordCountWhenPost = 50,
                ClearDataDay = 7,
                SpinTimeSeconds = 10
            });
        }

        /// <summary>
        /// 清理缓存: the system settings ask for it with clearCacheOnStartup=1; the browser's cache is
        /// deleted before the browser starts, and the flag is cleared.
        /// </summary>
        private static void ClearCacheIfAsked()
        {
            if (ConfigHelper.GetKeyValue("clearCacheOnStartup") != "1")
            {
                return;
            }
            try
            {
                var cacheDir = SELMELIO.Configuration.Cef.Instance.UserDataDirectory;
                if (Directory.Exists(cacheDir))
                {
                    Directory.Delete(cacheDir, true);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("清理缓存失败：" + ex.Message);
            }
            ConfigHelper.UpdateKeyValue("clearCacheOnStartup", "0");
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            LogHelper.Instance.Error(e.Exception);
            e.Handled = true;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogHelper.Instance.Error(e.ExceptionObject?.ToString());
        }
    }
}
