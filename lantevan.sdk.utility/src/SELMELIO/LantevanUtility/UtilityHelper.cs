using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Utilities;

namespace SELMELIO.LantevanUtility
{
    /// <summary>
    /// File, time and resource helpers of the reader.
    /// </summary>
    public static class UtilityHelper
    {
        /// <summary>
        /// The chapter and every chapter under it (by PId) of the book, the chapter first.
        /// </summary>
        public static System.Collections.Generic.List<string> GetSubChapterLst(string chapterId, string tbId)
        {
            var ids = new System.Collections.Generic.List<string> { chapterId };
            var chapters = new SELMELIO.CalveNix.ChaptersDataAccess().GetLstChaptersByTbId(tbId) ?? new System.Collections.Generic.List<ChaptersModel>();
            for (int i = 0; i < ids.Count; i++)
            {
                ids.AddRange(chapters.Where(c => c.PId == ids[i] && !ids.Contains(c.ID)).Select(c => c.ID));
            }
            return ids;
        }

        /// <summary>The time now in the client's stored format.</summary>
        public static string GetDateTimeNow()
        {
            return DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE);
        }

        /// <summary>The size of a file in bytes, 0 when it does not exist.</summary>
        public static long GetFileSize(string path)
        {
            return !string.IsNullOrEmpty(path) && File.Exists(path) ? new FileInfo(path).Length : 0;
        }

        /// <summary>Copies a file into a folder (made when missing) under a name.</summary>
        public static bool CopyFile(string sourceFile, string targetFolder, string fileName, bool overwrite)
        {
            try
            {
                Directory.CreateDirectory(targetFolder);
                File.Copy(sourceFile, Path.Combine(targetFolder, fileName), overwrite);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error($"复制文件失败:[{sourceFile}] {ex}");
                return false;
            }
        }

        /// <summary>Deletes a file; errors are logged.</summary>
        public static void DelFile(string path)
        {
            try
            {
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error($"删除文件失败:[{path}] {ex}");
            }
        }

        /// <summary>Deletes a folder with its contents; errors are logged.</summary>
        public static void DelDirFiles(string dir)
        {
            try
            {
                if (!string.IsNullOrEmpty(dir) && Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error($"删除目录失败:[{dir}] {ex}");
            }
        }

        /// <summary>The [Description] of an enum value, or its name.</summary>
        public static string GetEnumDescription(Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            var field = value.GetType().GetField(value.ToString());
            var attr = field?.GetCustomAttribute<DescriptionAttribute>();
            return attr?.Description ?? value.ToString();
        }

        /// <summary>An image as Base64 text in a format.</summary>
        public static string ImgToBase64String(Image image, ImageFormat format)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, format);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>The user's lesson folder on the personal cloud for a book.</summary>
        private static string CloudLessonFolder(string bookId)
        {
            return $"/my_cloud/{(CommonParamter.Instance.OrgsPath ?? string.Empty).Trim('/')}/{(CommonParamter.Instance.LoginUserId ?? string.Empty).Trim('/')}/sys/lesson/{bookId}";
        }

        /// <summary>
        /// Where a favourite's thumbnail is kept on the personal cloud: the file's name in the book's
        /// lesson folder (in its common subfolder when <paramref name="isCommonFolder"/>). Addresses
        /// already on a server are kept.
        /// </summary>
        public static string GetCloudThumb(this string path, string bookId, bool isCommonFolder = true)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            if (path.StartsWith("http", StringComparison.OrdinalIgnoreCase) || path.StartsWith("/my_cloud") || path.StartsWith("/pub_cloud"))
            {
                return path;
            }
            return CloudLessonFolder(bookId) + (isCommonFolder ? "/common/" : "/") + Path.GetFileName(path);
        }

        /// <summary>Where a favourite's cover picture is kept on the personal cloud (below <paramref name="subFolder"/> of the book's lesson folder).</summary>
        public static string ToImgFileCloud(this string path, string bookId, string subFolder = "")
        {
            if (string.IsNullOrEmpty(path) || path.StartsWith("http", StringComparison.OrdinalIgnoreCase) || path.StartsWith("/my_cloud") || path.StartsWith("/pub_cloud"))
            {
                return path;
            }
            var folder = CloudLessonFolder(bookId) + (string.IsNullOrEmpty(subFolder) ? string.Empty : "/" + subFolder.Trim('/'));
            return folder + "/" + Path.GetFileName(path);
        }

        /// <summary>Whether a user resource's local file differs from what was last stored (size or MD5).</summary>
        public static bool IsUserResChanged(UserResourceModel model)
        {
            if (model == null || string.IsNullOrEmpty(model.FullPath) || !File.Exists(model.FullPath))
            {
                return false;
            }
            var size = GetFileSize(model.FullPath);
            if (size != model.FileSize)
            {
                return true;
            }
            return !string.Equals(Md5Helper.GetFileMd5(model.FullPath), model.FileMd5, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Copies a user resource's file to where its stored path places it in the user's resource
        /// folder, so it opens from there without a download.
        /// </summary>
        public static void CopyFileToReference(UserResourceModel model)
        {
            if (model == null || string.IsNullOrEmpty(model.FullPath) || !File.Exists(model.FullPath))
            {
                return;
            }
            var folder = !string.IsNullOrEmpty(model.EcryType) ? LantevanPathHelper.GetResUserAesEncFolder(model.Creator) : LantevanPathHelper.GetResUserFolder(model.Creator);
            var target = Path.Combine(folder, PathHelper.GetRelativeFileName(model.FilePath));
            if (!string.Equals(Path.GetFullPath(target), Path.GetFullPath(model.FullPath), StringComparison.OrdinalIgnoreCase))
            {
                CopyFile(model.FullPath, folder, Path.GetFileName(target), true);
            }
        }

        /// <summary>
        /// Whether a book's resources are shown in the pinyin font. The models default it to on, and
        /// no book record of the client carries the flag, so every book uses it.
        /// </summary>
        public static bool IsUsePinyinFont(string bookId)
        {
            return true;
        }
    

        /// <summary>An image file as Base64 text in a format; empty when there is no such file.</summary>
        public static string ImgToBase64String(string imagePath, ImageFormat format)
        {
            if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
            {
                return string.Empty;
            }
            using (var image = Image.FromFile(imagePath))
            {
                return ImgToBase64String(image, format);
            }
        }
    }
}
