/*
 * Copies files, creating the destination directory first and reporting false when the source is
 * missing. Also reads a stream into an array, and places a file under a target folder while
 * keeping its path below the SDK directory.
 */
using System.IO;

namespace lantevan.sdk.reader.Lesson.Extensions
{
    public static class FileExtensions
    {
        public static bool Copy(string source, string dest, bool overWrite = true)
        {
            if (!File.Exists(source))
            {
                return false;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(dest));
            File.Copy(source, dest, overWrite);
            return true;
        }

        /// <summary>
        /// Reads from the stream's current position to its end.
        /// </summary>
        public static byte[] ToBytes(this Stream stream)
        {
            using var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            return buffer.ToArray();
        }

        internal static bool CopyToFolder(string source, string targetFolder)
        {
            if (!File.Exists(source))
            {
                return false;
            }

            Directory.CreateDirectory(targetFolder);
            var name = Path.GetFileName(source);
            var target = Path.Combine(targetFolder, name!);
            return Copy(source, target);
        }

        internal static bool LantevanOfficialCopyToFolder(string source, string targetFolder)
        {
            if (!File.Exists(source))
            {
                return false;
            }
            
            // The target keeps the source path with the SDK directory text removed, and Copy
            // creates any subfolders that path implies.
            var target = Path.Combine(targetFolder, LantevanOfficialSuffix(source));
            return Copy(source, target);
        }

        internal static string LantevanOfficialSuffix(string lantevanOfficial)
        {
            return lantevanOfficial.Replace(SELMELIO.LantevanUtility.SdkConstants.SdkDirectory, "");
        }
    }
}
