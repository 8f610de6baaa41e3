using System.IO;
using Ionic.Zip;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// Zip extraction through DotNetZip.
    /// </summary>
    public static class DotZipHelper
    {
        /// <summary>
        /// Extracts the zip into the folder; with deleteZip the zip is deleted afterwards. Existing
        /// files are overwritten.
        /// </summary>
        public static void Decompression(string zipFile, string destDir, bool deleteZip)
        {
            Directory.CreateDirectory(destDir);
            using (var zip = ZipFile.Read(zipFile))
            {
                zip.ExtractAll(destDir, ExtractExistingFileAction.OverwriteSilently);
            }
            if (deleteZip)
            {
                File.Delete(zipFile);
            }
        }
    }
}
