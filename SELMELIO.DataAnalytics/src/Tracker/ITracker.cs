using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Platform;

namespace SELMELIO.DataAnalytics.Tracker
{
    /// <summary>
    /// Receives the activities the program records.
    /// </summary>
    public interface ITracker
    {
        string Name { get; }

        IProductInfoProvider ProductInfoProvider { get; }

        ITrackerConfig TrackerConfig { get; }

        IEnvironmentProvider EnvironmentProvider { get; }

        void Close();

        /// <summary>
        /// One overload per activity type; the static type at the call picks which one runs.
        /// </summary>
        void OnEvent(FullActivity activity);

        void OnEvent(EventActivity activity);

        void NotifySync();
    }
}
