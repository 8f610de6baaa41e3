using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SELMELIO.Utilities
{
    public class Md5Helper
    {
        /// <summary>
        /// The MD5 of the string's UTF-8 bytes as 32 lower-case hex digits; empty for null.
        /// </summary>
        public string GetStringMd5Value(string value)
        {
            if (value == null)
                return string.Empty;
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(value)))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>The MD5 of a file's bytes (as GetFileMd5).</summary>
        public string GetFileMd5Value(string path)
        {
            return GetFileMd5(path);
        }

        /// <summary>
        /// The MD5 of a file's bytes as 32 lower-case hex digits; empty when the file does not exist.
        /// </summary>
        public static string GetFileMd5(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return string.Empty;
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(path))
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(stream))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
