using System.IO;
using SELMELIO.OSPlatform;
using SELMELIO.SelvaRa.Paramter;

namespace lantevan.sdk.utility.Common
{
    /// <summary>
    /// The signed-in user's files, in a folder of their own under the user data folder
    /// (SystemPath.UserDataDirecotry\&lt;LoginUserId&gt;, or "default" before sign-in).
    /// </summary>
    public static class CommonPath
    {
        public static string UserDataFolder
        {
            get
            {
                string user = CommonParamter.Instance.LoginUserId;
                string dir = Path.Combine(SystemPath.UserDataDirecotry, string.IsNullOrEmpty(user) ? "default" : user);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// The user's database (the book list).
        /// </summary>
        public static string UserDatabaseFilePath
        {
            get { return Path.Combine(UserDataFolder, "user.s3db"); }
        }

        /// <summary>
        /// The user's remembered chapter positions (JSON).
        /// </summary>
        public static string UserChapterFilePath
        {
            get { return Path.Combine(UserDataFolder, "userchapter.json"); }
        }
    }
}
