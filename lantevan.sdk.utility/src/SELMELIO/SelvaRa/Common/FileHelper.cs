using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// File and folder helpers of the transfers.
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// A name made from the text: its SHA-256 in hex, cut to at most length characters.
        /// </summary>
        public static string GenerateHashString(int length, string text)
        {
            using (var sha = SHA256.Create())
            {
                string hash = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")).Select(b => b.ToString("x2")));
                return hash.Length > length ? hash.Substring(0, length) : hash;
            }
        }

        /// <summary>
        /// Deletes the folder with all it holds; true when it is gone afterwards.
        /// </summary>
        public static bool DeleteFolder(string path)
        {
            try
            {
                if (Directory.Exists(path))
                    Directory.Delete(path, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the file; true when it is gone afterwards.
        /// </summary>
        public static bool DeleteFile(string path)
        {
            try
            {
                if (File.Exists(path))
                    File.Delete(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
