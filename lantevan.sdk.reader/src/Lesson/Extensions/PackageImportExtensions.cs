using System;
using System.IO;
using System.Text;
using Microsoft.VisualBasic.FileIO;
using Newtonsoft.Json;
using SELMELIO.LantevanUtility;
using SELMELIO.Utilities;
using lantevan.sdk.models.LessonData;

namespace lantevan.sdk.reader.Lesson.Extensions
{
    /// <summary>
    /// Reads the courseware packages PackageExportExtensions.Export writes: a 4096-byte head
    /// holding the zip's password (encrypted, zero-padded), then the password zip with
    /// xlp100.xc, textbook/ (the book's files in the layout of the local store), Tools/,
    /// thumbnail/ and resource/.
    /// </summary>
    public static class PackageImportExtensions
    {
        private const int KeyInfoLength = 4096;

        /// <summary>The prefix PackageExportExtensions.PrefixFile puts before the package's own files.</summary>
        private const string PrefixFile = "~|xznOffline";

        /// <summary>
        /// Unpacks the package into the local store: the book's files and tools where the reader
        /// keeps them, the thumbnails and pictures beside the chapter's courseware (the paths that
        /// pointed into the package then point there). The package's page groups are added after
        /// those of the user's courseware of that chapter, which is saved. Progress gets the
        /// unpacked share (0-100) of 100. Throws when the package can't be read.
        /// </summary>
        public static CoursewareMainData Import(string packageFile, string userId, Func<int, int, bool> progress = null)
        {
            var tempFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var tempZip = tempFolder + ".xxx";
            try
            {
                string pwd;
                using (var stream = File.OpenRead(packageFile))
                {
                    var keyBuffer = new byte[KeyInfoLength];
                    if (stream.Read(keyBuffer, 0, keyBuffer.Length) != keyBuffer.Length)
                    {
                        throw new InvalidDataException("课件包格式不正确");
                    }
                    var keyLength = Array.IndexOf(keyBuffer, (byte)0);
                    pwd = new EncryptorHelper().StringDecrypt(Encoding.UTF8.GetString(keyBuffer, 0, keyLength < 0 ? keyBuffer.Length : keyLength));
                    using (var zip = File.Create(tempZip))
                    {
                        stream.CopyTo(zip);
                    }
                }
                using (var zip = File.OpenRead(tempZip))
                {
                    DotZipHelper.Decompression(zip, tempFolder, true, p => progress?.Invoke(p, 100), pwd);
                }

                var json = File.ReadAllText(Path.Combine(tempFolder, "xlp100.xc"), new UTF8Encoding(false));
                var package = JsonConvert.DeserializeObject<CoursewareMainData>(json);
                var chapterFolder = Path.Combine(LantevanPathHelper.GetUserLessonFolder(userId, package.TextbookId, false), package.ChapterId);
                CopyFolder(Path.Combine(tempFolder, "thumbnail"), Path.Combine(chapterFolder, "thumbnail"));
                CopyFolder(Path.Combine(tempFolder, "resource"), Path.Combine(chapterFolder, "resource"));
                CopyFolder(Path.Combine(tempFolder, "textbook"), SdkConstants.SdkDirectory);
                CopyFolder(Path.Combine(tempFolder, "Tools"), LantevanPathHelper.GetToolDir());
                package = JsonConvert.DeserializeObject<CoursewareMainData>(json.Replace(PrefixFile, chapterFolder.Replace('\\', '/')));

                var lessonFile = LantevanPathHelper.GetLantevanLessonFilePath(userId, package.TextbookId, package.ChapterId);
                CoursewareMainData result = null;
                if (!File.Exists(lessonFile) || !lessonFile.TryLoad(out result) || result == null)
                {
                    result = package;
                }
                else
                {
                    foreach (var group in package.CourseWareResources)
                    {
                        result.CourseWareResources.Add(group);
                    }
                }
                result.UserId = userId;
                result.SaveAs(lessonFile);
                return result;
            }
            finally
            {
                if (File.Exists(tempZip))
                {
                    File.Delete(tempZip);
                }
                if (Directory.Exists(tempFolder))
                {
                    Directory.Delete(tempFolder, true);
                }
            }
        }

        private static void CopyFolder(string source, string target)
        {
            if (Directory.Exists(source))
            {
                FileSystem.CopyDirectory(source, target, true);
            }
        }
    }
}
