using System;
using System.IO;

namespace SELMELIO.LantevanUtility
{
    /// <summary>
    /// Server paths of user resources: a stored path such as "/my_cloud/org/user/sys/resuser/a.mp4"
    /// is turned into the forms the transfer code and the local folders use.
    /// </summary>
    public static class PathHelper
    {
        /// <summary>A stored path with forward slashes and no leading slash (the form download addresses take).</summary>
        public static string GetConvertPath(this string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            return path.Replace('\\', '/').TrimStart('/');
        }

        /// <summary>The file's name below the user's resource folder: the last part of the path.</summary>
        public static string GetRelativeFileName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            return Path.GetFileName(path.Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>The folder of a stored path on the server ("/my_cloud/org/user/sys/resuser").</summary>
        public static string GetServerSaveDir(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            var converted = "/" + GetConvertPath(path);
            int index = converted.LastIndexOf('/');
            return index <= 0 ? "/" : converted.Substring(0, index);
        }
    }
}
