using System.IO;
using System.IO.Compression;

namespace SELMELIO.ResourceDownload
{
    /// <summary>
    /// 解压: extracts a zip file into a folder, replacing files of the same name.
    /// </summary>
    public class UnzipHelper
    {
        private readonly string mZipPath;
        private readonly bool mDeleteAfterUnzip;

        public UnzipHelper(string zipPath, bool deleteAfterUnzip)
        {
            mZipPath = zipPath;
            mDeleteAfterUnzip = deleteAfterUnzip;
        }

        public void Unzip(string targetDir)
        {
            var root = Path.GetFullPath(targetDir);
            using (var archive = ZipFile.OpenRead(mZipPath))
            {
                foreach (var entry in archive.Entries)
                {
                    var path = Path.GetFullPath(Path.Combine(root, entry.FullName));
                    // An entry that would land outside the target folder is skipped.
                    if (!path.StartsWith(root + Path.DirectorySeparatorChar))
                    {
                        continue;
                    }
                    if (string.IsNullOrEmpty(entry.Name))
                    {
                        Directory.CreateDirectory(path);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    entry.ExtractToFile(path, true);
                }
            }
            if (mDeleteAfterUnzip)
            {
                File.Delete(mZipPath);
            }
        }
    }
}
