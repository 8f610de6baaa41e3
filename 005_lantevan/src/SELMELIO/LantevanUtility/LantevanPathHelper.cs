using System.IO;
using SELMELIO.OSPlatform;

namespace SELMELIO.LantevanUtility
{
    /// <summary>
    /// Files of the client in the user data folder.
    /// </summary>
    public static class LantevanPathHelper
    {
        /// <summary>
        /// The chosen login server (JSON), ServerInfo\server.json in the user data folder.
        /// </summary>
        public static string GetServerFilePath()
        {
            return Path.Combine(SystemPath.UserDataDirecotry, "ServerInfo", "server.json");
        }
    }
}
