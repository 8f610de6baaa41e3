using System;
using System.Configuration;
using System.IO;
using SELMELIO.Configuration;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Platform;
using SELMELIO.DataAnalytics.Tracker;
using SELMELIO.Logs;
using SELMELIO.ZalreMex.Web;
using SELMELIO.ZaldeNix;
using Xilium.CefGlue;

namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// Start of the process (App.Main): the browser process sets up the settings store, the
    /// tracker and CEF before the application runs; a CEF sub-process (started by CEF with the
    /// same program) only runs CEF's process.
    /// </summary>
    public class AppStartContext
    {
        public static readonly AppStartContext Instance = new AppStartContext();

        /// <summary>Folder of the program's own data (settings, tracker data).</summary>
        public string DataFolder { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");

        /// <summary>
        /// Opens the settings store (Data\settings.json) for ConfigManager, starts the tracker
        /// (appSettings TrackerServerUrl; without it the tracker drops every event) and CEF.
        /// Returns 0, or CEF's start code when CEF could not start.
        /// </summary>
        public int OnStart(string[] args)
        {
            InitConfiguration();
            InitTracker();
            int cefResult = CefRuntimeHelper.SingleStart();
            if (cefResult != 0)
            {
                LogHelper.Instance.Error("CEF start failed: " + cefResult);
            }
            return cefResult;
        }

        public void InitConfiguration()
        {
            Directory.CreateDirectory(DataFolder);
            var store = new FileConfiguration();
            store.Load(Path.Combine(DataFolder, "settings.json"), null);
            ConfigManager.Init(store);
        }

        public void InitTracker()
        {
            var config = new DefaultTrackerConfig
            {
                Name = ApplicationConsts.SELMELIO_CLIENT_ID,
                AppKey = ApplicationConsts.SELMELIO_CLIENT_ID,
                AppFolder = DataFolder,
                ServerUrl = ConfigurationManager.AppSettings["TrackerServerUrl"],
                PostTimeout = 10000,
                MaxRecordCountWhenPost = 50,
                ClearDataDay = 7,
                SpinTimeSeconds = 10
            };
            var product = new ProductInfoProvider
            {
                ProductName = ApplicationConsts.SELMELIO_CLIENT_ID,
                ProductVersion = typeof(AppStartContext).Assembly.GetName().Version.ToString()
            };
            TrackerManager.Init(config, new TrackerFactory(config, new EnvironmentProvider(), product));
        }

        /// <summary>Runs a CEF sub-process (renderer, GPU, ...) with the client's render handler.</summary>
        public int OnSubProcessStart(string[] args)
        {
            CefRuntime.Load();
            return CefRuntime.ExecuteProcess(new CefMainArgs(args), new CefTeacherApp());
        }
    }
}
