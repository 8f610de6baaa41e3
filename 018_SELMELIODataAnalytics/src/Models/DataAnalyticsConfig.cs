namespace SELMELIO.DataAnalytics.Models
{
    /// <summary>
    /// Where the tracker database lives; TrackerFactory sets it from the tracker config.
    /// </summary>
    static class DataAnalyticsConfig
    {
        internal static string RootPath { get; set; }
    }
}
