namespace SELMELIO.DataAnalytics.Tracker
{
    /// <summary>
    /// Uploads the stored tracker data in the background between Start and Stop.
    /// </summary>
    public interface IScanner
    {
        string Name { get; }

        ITrackerConfig TrackerConfig { get; }

        void Start();

        void Stop();
    }
}
