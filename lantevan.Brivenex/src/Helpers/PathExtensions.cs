using System.IO;

namespace lantevan.Brivenex.Helpers
{
    public static class PathExtensions
    {
        /// <summary>
        /// Makes the folder if it is missing and answers its path.
        /// </summary>
        public static string CreateDirectory(this string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
