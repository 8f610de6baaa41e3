using System.IO;
using System.Text;
using SELMELIO.HttpProxy.Files;

namespace lantevan.sdk.journal.Common
{
    public static class Commonhelper
    {
        /// <summary>
        /// The text of an encrypted journal JSON file (Io.LocalPath.jsonBackDir + folder\id\name),
        /// decrypted as it is read (a file without the protected-file header is read as it is);
        /// empty when the file is absent.
        /// </summary>
        public static string GetDecryptionBackJson(string relParentDir, string id, string jsonName)
        {
            string path = string.Format("{0}{1}\\{2}\\{3}", Io.LocalPath.jsonBackDir, relParentDir, id, jsonName);
            if (!File.Exists(path))
            {
                return string.Empty;
            }
            using (var reader = new StreamReader(new FileDecryptedStream(File.OpenRead(path)), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
