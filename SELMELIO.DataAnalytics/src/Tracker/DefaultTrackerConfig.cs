using System;
using System.Security.Cryptography;

namespace SELMELIO.DataAnalytics.Tracker
{
    /// <summary>
    /// Provide configurations for the data folder, file scanning, queueing and posting to the server
    /// </summary>
    public class DefaultTrackerConfig : ITrackerConfig
    {
        /// <summary>
        /// AppKey has no comment of its own and no default value; callers must set it.
        /// </summary>
        public string AppKey { get; set; }

        // app.data.folder
        public string AppFolder { get; set; }

        // max data size in the app.data.folder
        public long MaxDataSize { get; set; }

        // the file scan period in the folder
        public TimeSpan ScanPeriod { get; set; }

        // trackerQueue capacity
        public int TrackerQueueCapacity { get; set; }

        // always delete the full and un-sent file when start
        public bool AlwaysDeleteFile { get; set; }

        // single file record count
        public int SingleFileSize { get; set; }

        // max record count post to server
        public int MaxRecordCountWhenPost { get; set; }

        // post timeout (unit: ms)
        public int PostTimeout { get; set; }

        public string Name { get; set; }

        public string ServerUrl { get; set; }

        public int ScanCycle { get; set; }

        public bool AutoPost { get; set; }

        public int PostDataCycle { get; set; }

        public int ClearDataDay { get; set; }

        public int SpinTimeSeconds { get; set; }

        /// <summary>
        /// The constructor sets nothing, so every setting starts at its default: null strings, zero
        /// sizes, counts and timeout, a zero scan period and false for AlwaysDeleteFile.
        /// </summary>
        public DefaultTrackerConfig()
        {
        }
    }
}
