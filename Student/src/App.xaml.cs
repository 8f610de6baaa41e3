using System;
using System.Configuration;
using System.IO;
using System.Windows;
using SELMELIO.Cef;
using SELMELIO.Configuration;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Tracker;
using Student.Util;

namespace Student
{
    /// <summary>
    /// The student client: starts the settings store, usage tracking and the browser, then shows
    /// the sign-in window; a partner's sign-in parameter may come as the first argument.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // CEF starts this program again for its sub-processes: they run its render side only.
            int subProcessExit = BrowserProcessStartHelper.ExecuteSubProcess(e.Args);
            if (subProcessExit >= 0)
            {
                Shutdown(subProcessExit);
                return;
            }
            base.OnStartup(e);
            var settings = new FileConfiguration();
            settings.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration.json"), "");
            ConfigManager.Init(settings);
            TrackerManager.Init(new TrackerFactory(new DefaultTrackerConfig
            {
                AppKey = "Student",
                ServerUrl = ConfigurationManager.AppSettings["WebServerUrl"],
                PostTimeout = 5000,
                MaxRecordCountWhenPost = 50,
                ClearDataDay = 7,
                SpinTimeSeconds = 10,
                ScanCycle = 60000,
                AutoPost = true,
                PostDataCycle = 60000
            }));
            BrowserProcessStartHelper.SingleStart();

            if (e.Args.Length > 0)
                LoginApi.Thirdpartyparameter = e.Args[0];
            AppViewModel.loginWindow = new LoginWindow();
            AppViewModel.loginWindow.Show();
        }
    }
}
