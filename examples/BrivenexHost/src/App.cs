using System;
using System.Configuration;
using System.IO;
using System.Windows;
using lantevan.Brivenex;
using SELMELIO.Cef;
using SELMELIO.Configuration;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Tracker;
using SELMELIO.Logs;
using SELMELIO.SelvaRa.Paramter;

namespace BrivenexHost
{
    /// <summary>
    /// The example host of the courseware module (lantevan.Brivenex): it does the host's part (the settings
    /// store, usage tracking, the browser, the signed-in user, the module's start) and shows the
    /// module's main screen.
    /// </summary>
    public class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;

            // The module's settings (brivenexApi, ProductId, chineseCardHost) are read from this
            // store, so it is set before the module's first use.
            var settings = new FileConfiguration();
            settings.Load(Path.Combine(baseDir, "settings.json"), "");
            ConfigManager.Init(settings);

            TrackerManager.Init(new DefaultTrackerConfig
            {
                AppKey = "BrivenexHost",
                AppFolder = baseDir,
                ServerUrl = ConfigurationManager.AppSettings["TrackerServerUrl"],
                PostTimeout = 5000,
                MaxRecordCountWhenPost = 50,
                ClearDataDay = 7,
                SpinTimeSeconds = 10
            });

            BrowserProcessStartHelper.SingleStart();

            // The signed-in user (no sign-in service here: the Windows user), whom the module's
            // Login copies.
            CommonParamter.Instance.LoginUserId = Environment.UserName;
            CommonParamter.Instance.LoginUserName = Environment.UserName;
            CommonParamter.Instance.UserShowName = Environment.UserName;
            // Phones may control the class (the QR code and remote control), and 上课 lets the
            // teacher pick the group (and 互动课堂, which starts LantevanClass.exe).
            CommonParamter.Instance.IsNeedQrCode = true;
            CommonParamter.Instance.IsAllPower = true;

            var main = new MainWindow();
            MainWindow = main;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            try
            {
                NbParameters.Instance.Initialize();
                BrivenexService.Login();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("课件模块初始化失败：" + ex);
            }
            main.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            BrowserProcessStartHelper.Shutdown();
            base.OnExit(e);
        }
    }
}
