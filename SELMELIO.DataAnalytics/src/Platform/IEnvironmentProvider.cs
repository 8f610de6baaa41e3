namespace SELMELIO.DataAnalytics.Platform
{
    /// <summary>
    /// Facts about the machine the tracker runs on.
    /// </summary>
    public interface IEnvironmentProvider
    {
        string GetDeviceId();
    }
}
