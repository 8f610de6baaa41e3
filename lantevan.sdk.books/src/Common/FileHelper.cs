using System.IO;
using System.Text;

namespace lantevan.sdk.books.Common
{
    public static class FileHelper
    {
        public static string ReadFile(string path)
        {
            return File.ReadAllText(path, Encoding.UTF8);
        }

        /// <summary>
        /// Writes the file, making its folder first.
        /// </summary>
        public static void FileWriteAllByte(string path, byte[] bytes)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }
    }
}
