using SELMELIO.DataAnalytics.Utility;

namespace SELMELIO.DataAnalytics.Platform
{
    /// <summary>
    /// The machine's device id comes from the id file DeviceIdHelper keeps.
    /// </summary>
    public class EnvironmentProvider : IEnvironmentProvider
    {
        public string GetDeviceId()
        {
            return DeviceIdHelper.GetId();
        }
    }
}
