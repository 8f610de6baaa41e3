using System;
using System.IO;

namespace SELMELIO.OSPlatform
{
    /// <summary>
    /// 系统目录: where the client keeps its user data.
    /// </summary>
    public static class SystemPath
    {
        /// <summary>
        /// The user data directory, %LOCALAPPDATA%\SELMELIO\UserData; made on first use.
        /// </summary>
        public static string UserDataDirecotry
        {
            get
            {
                var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SELMELIO", "UserData");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// The scripts that converted documents' index pages share (page_index.js and the rest).
        /// </summary>
        public static string IndexJSDirectory
        {
            get { return Path.Combine(UserDataDirecotry, "page_index"); }
        }
    }
}
