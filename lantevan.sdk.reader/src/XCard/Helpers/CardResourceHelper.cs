using System;
using System.IO;
using System.Windows.Media.Imaging;
using SELMELIO.LantevanUtility;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;

namespace lantevan.sdk.reader.XCard.Helpers
{
    /// <summary>
    /// Pictures of cards: kept in the user's lesson folder of the book (its common subfolder) and
    /// uploaded to the same place on the personal cloud, whose path the card saves. A card shows
    /// a picture from the local copy, else from the cloud server.
    /// </summary>
    public static class CardResourceHelper
    {
        private const string LessonMark = "/sys/lesson/";

        /// <summary>
        /// One upload queue (with its threads) for the card pictures, made at the first upload.
        /// </summary>
        private static readonly Lazy<UpLoadHelper> Uploader = new Lazy<UpLoadHelper>(() => new UpLoadHelper());

        /// <summary>
        /// Copies a picture into the book's lesson folder under a new name, queues its upload and
        /// returns its cloud path.
        /// </summary>
        public static string SaveImage(string file, string bookId)
        {
            var local = NewLocalFile(bookId, Path.GetExtension(file));
            File.Copy(file, local, true);
            return Upload(local, bookId);
        }

        /// <summary>
        /// Writes picture bytes into the book's lesson folder (its common subfolder when
        /// <paramref name="isCommonFolder"/>), queues their upload and returns the
        /// cloud path.
        /// </summary>
        public static string SaveImage(byte[] data, string extension, string bookId, bool isCommonFolder = true)
        {
            var local = NewLocalFile(bookId, extension, isCommonFolder);
            File.WriteAllBytes(local, data);
            return Upload(local, bookId, isCommonFolder);
        }

        /// <summary>
        /// A picture as the card keeps it: a cloud path stays; a data URI ("data:image/png;base64,")
        /// or a local file is saved and uploaded.
        /// </summary>
        public static string ToCardImage(string image, string bookId)
        {
            if (string.IsNullOrEmpty(image) || image.StartsWith("http", StringComparison.OrdinalIgnoreCase) || image.StartsWith("/my_cloud") || image.StartsWith("/pub_cloud"))
            {
                return image;
            }
            if (image.StartsWith("data:image/", StringComparison.OrdinalIgnoreCase))
            {
                var comma = image.IndexOf(',');
                var kind = image.Substring("data:image/".Length, image.IndexOf(';') - "data:image/".Length);
                return SaveImage(Convert.FromBase64String(image.Substring(comma + 1)), "." + kind, bookId);
            }
            return File.Exists(image) ? SaveImage(image, bookId) : image;
        }

        /// <summary>
        /// Where a card's picture shows from: the local copy of a cloud path when it is there,
        /// else the cloud server's address; local files and web addresses as they are.
        /// </summary>
        public static string ToLocalOrUrl(string path)
        {
            if (string.IsNullOrEmpty(path) || path.StartsWith("http", StringComparison.OrdinalIgnoreCase) || File.Exists(path))
            {
                return path;
            }
            var mark = path.IndexOf(LessonMark, StringComparison.Ordinal);
            if (path.StartsWith("/my_cloud") && mark > 0)
            {
                var local = Path.Combine(LantevanPathHelper.GetUserLessonFolder(CommonParamter.Instance.LoginUserId, string.Empty, false),
                    path.Substring(mark + LessonMark.Length).Replace('/', Path.DirectorySeparatorChar));
                if (File.Exists(local))
                {
                    return local;
                }
            }
            return TransFileCommonHelper.GetResUrl(path.StartsWith("/pub_cloud") ? SELMELIO.Models.DeviceFlags.PubCloundDisk : SELMELIO.Models.DeviceFlags.MyCloundDisk, path);
        }

        /// <summary>
        /// The picture loaded whole (the file is not held open); null when there is none.
        /// </summary>
        public static BitmapImage LoadImage(string path)
        {
            var source = ToLocalOrUrl(path);
            if (string.IsNullOrEmpty(source)) return null;
            try
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.UriSource = new Uri(source, UriKind.RelativeOrAbsolute);
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
                return image;
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error($"卡片图片加载失败:[{source}] {ex}");
                return null;
            }
        }

        private static string NewLocalFile(string bookId, string extension, bool isCommonFolder = true)
        {
            var folder = LantevanPathHelper.GetUserLessonFolder(CommonParamter.Instance.LoginUserId, bookId, false);
            folder = isCommonFolder ? Path.Combine(folder, "common") : folder;
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, Guid.NewGuid().ToString("n") + extension);
        }

        private static string Upload(string local, string bookId, bool isCommonFolder = true)
        {
            var cloud = UtilityHelper.GetCloudThumb(local, bookId, isCommonFolder);
            Uploader.Value.UpLoadFile(local, cloud.Substring(0, cloud.LastIndexOf('/')), true);
            return cloud;
        }
    }
}
