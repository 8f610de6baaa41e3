/*
 * Turns an annotation's file path into a playable URL. The file path is joined under the
 * textbook's AES folder, mapped by GetRealMediaPath to the real media path, and then passed to
 * GetDecryptedUrl.
 */
using System;
using System.IO;
using SELMELIO.HttpProxy.Bootstrap;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.LantevanUtility;
using lantevan.sdk.models.LessonData;

namespace lantevan.sdk.reader.Lesson.Extensions
{
    public static class CoursewareAnnotContentModelExtensions
    {
        public static string ToFullName(this CoursewareAnnotContentModel data)
        {
            var path = LantevanPathHelper.GetAesEncPath("21", data.TextBookId);
            var original = Path.Combine(path, data.FilePath);
            original = reader.View.Textbook.BaseBookReader.Instance.GetRealMediaPath(original);

            return MediaPlayerHelper.GetDecryptedUrl(original);
        }

        /// <summary>
        /// The proxy manager is built only on the first read of Value.
        /// </summary>
        private static readonly Lazy<HttpProxyManager> _proxy = new Lazy<HttpProxyManager>(() => 
            new HttpProxyManager(
                // 暂时先统一缓存设定
                new CacheSetting()));
    }
}
