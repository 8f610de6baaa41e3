using SELMELIO.DataAnalytics.Tracker;

namespace SELMELIO.DataAnalytics.Models
{
    /// <summary>
    /// Where the tracker database lives: the root folder TrackerFactory takes from the tracker config.
    /// </summary>
    static class DataAnalyticsConfig
    {
        internal static string RootPath => TrackerFactory.SelmelioPath;
    }
}
