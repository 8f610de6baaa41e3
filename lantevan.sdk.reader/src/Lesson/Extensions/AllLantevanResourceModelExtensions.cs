/*
 * Classifies resources as image, video or audio by file extension and builds CoursewarePageData
 * pages from textbook embedded resources and from user resources. A textbook resource is first
 * turned into an annotation model and its file is fetched through DownloadEmbedRes. The
 * annotation's extension then decides between a static image page and an embedded-resource page.
 * User resources become pages directly, with a cloud thumbnail, and Copy gives a separate instance
 * through a JSON round trip.
 */
using System;
using System.IO;
using System.Linq;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Utilities;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.reader.View.Textbook;

namespace lantevan.sdk.reader.Lesson.Extensions
{
    public static class AllLantevanResourceModelExtensions
    {
        /// <summary>
        /// Maps a zero-based index to a sort key in steps of 100: index 0 gives 100 and index 2
        /// gives 300.
        /// </summary>
        public static long SortIndex(int index)
        {
            return (index + 1) * 100;
        }

        /// <summary>
        /// Matches the stored FileFormat, lowercased, against the image list; the AnnotContentModel
        /// overloads below instead take the dot-prefixed extension from FilePath.
        /// </summary>
        public static bool IsImage(this UserResourceModel resitem)
        {
            return FileFormat.ImageExtensions.Contains(resitem.FileFormat.ToLower());
        }

        public static bool IsVideo(this AnnotContentModel resitem)
        {
            return FileFormat.lstFormateMV.Contains(Path.GetExtension(resitem.FilePath.ToLower()));
        }

        public static bool IsAudio(this AnnotContentModel resitem)
        {
            return FileFormat.lstFormateSound.Contains(Path.GetExtension(resitem.FilePath.ToLower()));
        }

        public static bool IsImage(this AnnotContentModel resitem)
        {
            return FileFormat.ImageExtensions.Contains(Path.GetExtension(resitem.FilePath.ToLower()));
        }

        /// <summary>
        /// Checks against lstFormateImage rather than ImageExtensions, so its result can differ
        /// from IsImage for the same path.
        /// </summary>
        public static bool IsFullImage(this AnnotContentModel resitem)
        {
            return FileFormat.lstFormateImage.Contains(Path.GetExtension(resitem.FilePath.ToLower()));
        }

        public static CoursewarePageData ToCoursewarePageData(this ResourcesModel p, string startTime = "",
            string endTime = "")
        {
            var annotModel = BaseBookReader.Instance.ConvertResToAnnotModel(p);
            annotModel.StartTime = startTime;
            annotModel.EndTime = endTime;
            var path = PackageExportExtensions.DownloadEmbedRes(p.ResID).Item1;
            // Image resources become static pages whose content is fill-rect data; every other
            // kind keeps the annotation model as an embedded-resource page.
            if (annotModel.IsImage())
            {
                var pageData = BaseBookReader.Instance.GetFillRectData(path, p.ResID);
                pageData.IsEmbedResource = true;
                var page = new CoursewarePageData
                {
                    Id = Guid.NewGuid().ToString("N"),
                    Thumbnail = BaseBookReader.Instance.GetResPreviewFileUrl(p.TbId, p.ResID),
                    Title = pageData.CurrentPageIndex.ToString(),
                    Content = pageData,
                    PreviewResourceType = PreviewResource.StaticResource,
                    ResGroupType = "教材内容",
                    ResId = p.ResID,
                };
                // Keeps the text after the last "AESENC" marker in the downloaded path; a path
                // with no marker is kept whole, and an empty path gives null. The page already
                // holds pageData, so setting this after the page is built still reaches it.
                pageData.CoverImage = path.Split(new[] { "AESENC" }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
                return page;
            }

            return new CoursewarePageData
            {
                Id = Guid.NewGuid().ToString("n"),
                Thumbnail = BaseBookReader.Instance.GetResPreviewFileUrl(p.TbId, p.ResID),
                Title = p.Title,
                ResId = p.ResID,
                Content = annotModel,
                PreviewResourceType = PreviewResource.EmbedOtherResource,
                ResGroupType = string.IsNullOrEmpty(p.ZynrlxName) ? "内嵌" : p.ZynrlxName
            };
        }

        public static CoursewarePageData ToCoursewarePageData(this UserResourceModel obj)
        {
            // Images use their own file as the thumbnail source; other user resources use the book
            // image.
            var thumbnailFullPath = obj.IsImage()
                ? UtilityHelper.GetCloudThumb(obj.FullPath, obj.Tbid, true)
                : UtilityHelper.GetCloudThumb(obj.TbImage, obj.Tbid, true);

            return new CoursewarePageData()
            {
                Thumbnail = thumbnailFullPath,
                Content = obj,
                Title = obj.Title,
                ResId = obj.ID,
                PreviewResourceType = PreviewResource.UserResource,
                ResGroupType = string.IsNullOrEmpty(obj.ExZynrlName) ? "用户资源" : obj.ExZynrlName
            };
        }

        /// <summary>
        /// Null input returns null; otherwise a new instance is built from the JSON text of the
        /// source, so members the serializer skips are not carried over.
        /// </summary>
        public static UserResourceModel Copy(this UserResourceModel obj)
        {
            if (obj == null)
            {
                return obj;
            }

            var jsonStr = JsonHelper.Instance.SerializeString(obj);
            return JsonHelper.Instance.JsonsDeserialize<UserResourceModel>(jsonStr);
        }
    }
}
