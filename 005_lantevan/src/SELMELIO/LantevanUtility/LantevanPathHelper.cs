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

        /// <summary>
        /// The tools folder, apptools under SdkConstants.SdkTool7DataDirectory: one folder a tool,
        /// named by its id (GetAppToolPath), holding its package and what it unpacks to.
        /// </summary>
        public static string GetToolDir()
        {
            return Path.Combine(SdkConstants.SdkTool7DataDirectory, "apptools");
        }

        public static string GetAppToolPath(string appId)
        {
            return Path.Combine(GetToolDir(), appId);
        }
    }
}
