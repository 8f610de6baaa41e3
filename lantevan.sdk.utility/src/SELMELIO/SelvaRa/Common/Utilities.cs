using System.Configuration;

namespace SELMELIO.SelvaRa.Common
{
    public static class Utilities
    {
        /// <summary>
        /// The books' folder under SystemDomains.ResourcesPath: appSettings TextbookFolder, where
        /// the textbook downloads (lantevan.sdk.transfer) put them; default "Textbooks".
        /// </summary>
        public static string GetLantevanMainFolderPath()
        {
            return ConfigurationManager.AppSettings["TextbookFolder"] ?? "Textbooks";
        }
    }
}
