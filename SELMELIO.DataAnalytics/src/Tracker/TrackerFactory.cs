using System;
using System.IO;
using SELMELIO.DataAnalytics.Models;
using SELMELIO.DataAnalytics.Network;
using SELMELIO.DataAnalytics.Platform;
using SELMELIO.DataAnalytics.Service;
using SELMELIO.DataAnalytics.Utility;

namespace SELMELIO.DataAnalytics.Tracker
{
    /// <summary>
    /// Creates the trackers and scanners named by the program, and the jobs that post tracker data.
    /// The config given last is the one the post jobs and data folders use.
    /// </summary>
    public class TrackerFactory
    {
        public const string RealtimeTrackerName = "Realtime";
        public const string EmptyTrackerName = "Empty";
        public const string SqliteScannerName = "Sqlite";
        public const string EmptyScannerName = "Empty";

        private static ITrackerConfig mConfig;
        private static IEnvironmentProvider mEnvironmentProvider;
        private static string mScannerName;

        private readonly IProductInfoProvider mProductInfoProvider;

        public TrackerFactory(ITrackerConfig config, IEnvironmentProvider env = null, IProductInfoProvider product = null)
        {
            mConfig = config;
            mEnvironmentProvider = env ?? new EnvironmentProvider();
            mProductInfoProvider = product ?? new ProductInfoProvider();
            SelmelioPath = string.IsNullOrEmpty(config.AppFolder)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SELMELIO")
                : config.AppFolder;
            DataAnalyticsPath = Path.Combine(SelmelioPath, "DataAnalytics");
            Directory.CreateDirectory(DataAnalyticsPath);
        }

        /// <summary>
        /// Root folder of the tracker's database, logs and data.
        /// </summary>
        internal static string SelmelioPath { get; private set; }

        /// <summary>
        /// Folder of the data files waiting to be posted.
        /// </summary>
        internal static string DataAnalyticsPath { get; private set; }

        /// <summary>
        /// "Empty" gives a tracker that drops every activity; any other name, "" too, a tracker
        /// that posts each activity at once.
        /// </summary>
        public ITracker CreateTracker(string name)
        {
            if (name == EmptyTrackerName)
                return new EmptyTracker(name, mConfig, mEnvironmentProvider, mProductInfoProvider);
            return new RealtimeTracker(name, mConfig, mEnvironmentProvider, mProductInfoProvider);
        }

        /// <summary>
        /// "Sqlite" keeps unsent data in the database and "Empty" uploads nothing; any other name,
        /// "" too, keeps it in data files.
        /// </summary>
        public IScanner CreateScanner(string name)
        {
            mScannerName = name;
            if (name == SqliteScannerName)
                return new SqliteScanner(name, mConfig);
            if (name == EmptyScannerName)
                return new EmptyScanner(name, mConfig);
            return new DefaultScanner(name, mConfig);
        }

        internal static PostJob createPostJob(string data)
        {
            return new PostJob(mConfig, mEnvironmentProvider, data);
        }

        /// <summary>
        /// Keeps data that could not be posted for the scanner's next pass.
        /// </summary>
        internal static void writeWaitLog(string data)
        {
            if (mScannerName == SqliteScannerName)
            {
                new DataAnalyticsService(DataAnalyticsConfig.RootPath).AddTrackerData(data);
                return;
            }
            InterProcessLocker.Execute(WaitLogLock, () =>
                File.AppendAllText(Path.Combine(DataAnalyticsPath, DateTime.Now.ToString("yyyyMMdd") + ".txt"),
                    data + Environment.NewLine));
        }

        /// <summary>
        /// Lock file taken by every process that writes or takes the data files.
        /// </summary>
        internal static string WaitLogLock
        {
            get { return Path.Combine(SelmelioPath, "DataAnalytics.lock"); }
        }
    }
}
