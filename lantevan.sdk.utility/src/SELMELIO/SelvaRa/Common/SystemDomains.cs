using System;
using System.Configuration;
using System.IO;

namespace SELMELIO.SelvaRa.Common
{
    public static class SystemDomains
    {
        /// <summary>
        /// The folder books and thumbnails are kept under, ending with a separator (appSettings
        /// ResourcesPath; default: the program's folder).
        /// </summary>
        public static string ResourcesPath
        {
            get
            {
                string path = ConfigurationManager.AppSettings["ResourcesPath"];
                if (string.IsNullOrEmpty(path))
                    path = AppDomain.CurrentDomain.BaseDirectory;
                return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
            }
        }
    }
}
