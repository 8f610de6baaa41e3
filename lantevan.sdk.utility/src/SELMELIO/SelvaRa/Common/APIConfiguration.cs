using System.Configuration;

namespace SELMELIO.SelvaRa.Common
{
    public static class APIConfiguration
    {
        /// <summary>
        /// The device service's address (appSettings DeviceUrl), without a trailing slash.
        /// </summary>
        public static string GetDeviceURL()
        {
            return (ConfigurationManager.AppSettings["DeviceUrl"] ?? "").TrimEnd('/');
        }
    }
}
