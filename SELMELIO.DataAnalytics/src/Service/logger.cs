using System;
using System.IO;
using SELMELIO.DataAnalytics.Tracker;

namespace SELMELIO.DataAnalytics.Service
{
    /// <summary>
    /// The scanner's own log: one folder a day under EliminationData, which the scanner deletes
    /// once it is older than ClearDataDay days.
    /// </summary>
    static class logger
    {
        private static readonly object mLockObj = new object();

        internal static void WriteLog(string message)
        {
            var folder = Path.Combine(string.Concat(TrackerFactory.SelmelioPath, "\\EliminationData"), DateTime.Now.ToString("yyyyMMdd"));
            lock (mLockObj)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, "DataAnalytics.log"),
                    DateTime.Now.ToString("HH:mm:ss ") + message + Environment.NewLine);
            }
        }
    }
}
