namespace SELMELIO.DataAnalytics.Tracker
{
    /// <summary>
    /// Tracker settings read by the trackers, the scanners and the post job.
    /// </summary>
    public interface ITrackerConfig
    {
        string Name { get; }

        string AppKey { get; }

        // app.data.folder
        string AppFolder { get; }

        // address asked for the upload end point and the token
        string ServerUrl { get; }

        // max record count post to server
        int MaxRecordCountWhenPost { get; }

        // post timeout (unit: ms)
        int PostTimeout { get; }

        // DefaultScanner: period of the folder scan (unit: ms)
        int ScanCycle { get; }

        // DefaultScanner: post the stored data on a timer
        bool AutoPost { get; }

        // DefaultScanner: period of the post (unit: ms)
        int PostDataCycle { get; }

        // days the stored data and logs are kept
        int ClearDataDay { get; }

        // SqliteScanner: seconds between two passes
        int SpinTimeSeconds { get; }
    }
}
