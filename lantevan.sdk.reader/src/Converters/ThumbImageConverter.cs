/*
 * Resolves the thumbnail shown for a courseware page item, returning a pack-relative icon inside
 * the reader assembly, a local file path or a remote URL. Personal resources are judged by file
 * format alone, and user annotations may get an audio or animation icon. Otherwise a locally
 * cached thumbnail under the user's lesson folder for the current chapter is preferred, before the
 * page's Thumbnail field is read as a cloud path, an http URL or a pack URI.
 * GetCoverImageUrlByFormat maps formats to icons, and any exception falls back to the default
 * icon.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.reader.View.Textbook;
using lantevan.sdk.reader.ViewModel;


namespace lantevan.sdk.reader.Converters
{
    public class ThumbImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This default icon is returned whenever no better image is found; it is set to the
            // same value again before the final annotation check and in the catch.
            var imageUrl = "/lantevan.sdk.reader;component/Resources/Images/Collections/default.png";
            var fileUrl = string.Empty;
            try
            {
                var coursewarePageData = value as CoursewarePageData;
                if (coursewarePageData == null)
                {
                    return imageUrl;
                }

                // Resources from 我的资源, except AtmosTopic previews, never look at Thumbnail. Their
                // Content must be a UserResourceModel, and the icon comes only from FileFormat, so
                // ".pptx" gives ppt.png.
                if(coursewarePageData.From==CoursewareCatelog.我的资源&& coursewarePageData.PreviewResourceType != PreviewResource.AtmosTopic)
                {
                    var model = (coursewarePageData.Content as SELMELIO.Models.UserResourceModel);
                    if(model==null || string.IsNullOrEmpty(model.FileFormat))
                    {
                        return imageUrl;
                    }
                    imageUrl = GetCoverImageUrlByFormat(model.FileFormat);
                    return imageUrl;
                }

                if (coursewarePageData.PreviewResourceType == PreviewResource.UserAnno)
                {
                    var coursewareAnnotContentModel = coursewarePageData.Content as CoursewareAnnotContentModel;
                    if (coursewareAnnotContentModel != null)
                    {
                        // The .mp3 check ignores case through ToLower, unlike
                        // GetCoverImageUrlByFormat. A null FilePath throws here, and the catch
                        // turns that into the default icon.
                        if(coursewareAnnotContentModel.FilePath.ToLower().EndsWith(".mp3")){
                            imageUrl = "/lantevan.sdk.reader;component/Resources/Images/Collections/audio.png";
                            return imageUrl;
                        }
                        // ResType 9 gets the animation icon, and other annotations continue to the
                        // path lookup below.
                        if (coursewareAnnotContentModel.ResType == 9)
                        {
                            imageUrl = "/lantevan.sdk.reader;component/Resources/Images/Collections/animation.png";
                            return imageUrl;
                        }
                    }
                }


                // The cached thumbnail lives in the user's lesson folder for the current textbook,
                // under the first chapter id of the collection's ChapterInfo. Without ChapterInfo
                // no folder can be built, so the default icon is returned.
                var collectionLocalPath = LantevanPathHelper.GetUserLessonFolder(CommonParamter.Instance.LoginUserId,
                    BaseBookReader.Instance.TextbookID, false);
                if (MyCollectionViewModel.Instance.ChapterInfo==null) {
                    return imageUrl;
                }
                collectionLocalPath = Path.Combine(collectionLocalPath,
                    MyCollectionViewModel.Instance.ChapterInfo.ChaptersId.First());

                // The cached file name is the page Id plus "_thumb" plus the Thumbnail's
                // extension: Id "p7" with Thumbnail "a/b.jpg" gives "p7_thumb.jpg".
                var localLessonCollThumbImagePath = Path.Combine(collectionLocalPath,
                    coursewarePageData.Id + "_thumb" + Path.GetExtension(coursewarePageData.Thumbnail));

                if (File.Exists(localLessonCollThumbImagePath))
                {
                    return localLessonCollThumbImagePath;
                }
                // Thumbnail prefixes are checked in order: my_cloud, pub_cloud, http (ignoring
                // case), then pack. A my_cloud path returns whatever GetResUrl gives, without
                // further fallback.
                fileUrl = coursewarePageData.Thumbnail;
                if (fileUrl.StartsWith("/my_cloud") || fileUrl.StartsWith("my_cloud/"))
                {
                    return TransFileCommonHelper.GetResUrl(SELMELIO.Models.DeviceFlags.MyCloundDisk, fileUrl);
                }
                if (fileUrl.StartsWith("/pub_cloud") || fileUrl.StartsWith("pub_cloud/"))
                {
                    var resolvedUrl = TransFileCommonHelper.GetResUrl(SELMELIO.Models.DeviceFlags.PubCloundDisk, fileUrl);
                    // When the pub_cloud path does not resolve, annotation pages from 授课导航 with a
                    // non-.mp4 file get an icon from the file's extension. .mp4 files and other
                    // pages fall through to the http and pack checks.
                    if(string.IsNullOrEmpty(resolvedUrl))
                    {
                        if (coursewarePageData.From == CoursewareCatelog.授课导航 && coursewarePageData.PreviewResourceType == PreviewResource.UserAnno)
                        {
                            var coursewareAnnotContentModel = coursewarePageData.Content as CoursewareAnnotContentModel;
                            if (coursewareAnnotContentModel != null&&!string.IsNullOrEmpty(coursewareAnnotContentModel.FilePath))
                            {
                               
                                var extension2 = System.IO.Path.GetExtension(coursewareAnnotContentModel.FilePath);
                                if(extension2!=".mp4"){
                                    imageUrl = GetCoverImageUrlByFormat(extension2);
                                    return imageUrl;
                                }
                            }
                        }
                    }
                    else
                    {
                        return resolvedUrl;
                    }
                       
                }

                if(fileUrl.ToLower().StartsWith("http")){
                    return fileUrl;
                }

                if(fileUrl.StartsWith("pack")){
                    return fileUrl;
                }

                // This is the last resort for 授课导航 annotations: the icon comes from the file
                // extension, which here also lets .mp4 get the video icon. Everything else keeps
                // the default icon.
                imageUrl = "/lantevan.sdk.reader;component/Resources/Images/Collections/default.png";
                if (coursewarePageData.From == CoursewareCatelog.授课导航 && coursewarePageData.PreviewResourceType == PreviewResource.UserAnno) {
                    var coursewareAnnotContentModel = coursewarePageData.Content as CoursewareAnnotContentModel;
                    if (coursewareAnnotContentModel != null && !string.IsNullOrEmpty(coursewareAnnotContentModel.FilePath))
                    {
                        var extension2 = Path.GetExtension(coursewareAnnotContentModel.FilePath);
                        imageUrl = GetCoverImageUrlByFormat(extension2);
                        return imageUrl;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception during lookup, such as a failed cast or a null member, yields the
                // default icon instead of failing the binding.
                imageUrl = "/lantevan.sdk.reader;component/Resources/Images/Collections/default.png";
            }
            return imageUrl;
        }

        /// <summary>
        /// Maps an extension with a leading dot to a pack icon path. Matching is case-sensitive, so
        /// ".MP4", or an extension without the dot, falls to the default icon.
        /// </summary>
        private string GetCoverImageUrlByFormat(string fileFormat){

            var imageUrl="/lantevan.sdk.reader;component/Resources/Images/Collections/default.png";
            switch (fileFormat)
            {//文件格式.mp4,.ppt,.pptx,.doc,.docx,.swf,.mp3
                case ".mp4":
                    imageUrl = "/lantevan.sdk.reader;component/Resources/Images/Collections/video.png";
                    break;

                case ".ppt":
                case ".pptx":
                    imageUrl = "/lantevan.sdk.reader;component/Resources/Images/Collections/ppt.png";
                    break;

                // Every extension in this list shares the audio icon.
                case ".mp3":
                case ".wav":
                case ".ra":
                case ".midi":
                case ".wma":
                case ".wam":
                case ".ogg":
				case ".aiff" :
				case ".flac" :
				case ".snd" :
				case ".voc" :
				case ".mod" :
				case ".s3m" :
				case ".mtm" :
				case ".far" :
				case ".kar" :
				case ".cd" :
				case ".vqf" :
				case ".asf" :
				case ".rm" :
				case ".ape" :
				case ".avs" :
                    imageUrl = "/lantevan.sdk.reader;component/Resources/Images/Collections/audio.png";
                    break;

                case ".pdf":
                    imageUrl = "/lantevan.sdk.reader;component/Resources/Images/Collections/pdf.png";
                    break;


                case ".doc":
                case ".docx":
                case ".txt":
                case ".rtf":
                    imageUrl = "/lantevan.sdk.reader;component/Resources/Images/Collections/word.png";
                    break;

                // Both .swf and .html map to the animation icon, the same one used for ResType 9
                // annotations.
                case ".swf":
                case ".html":
                    imageUrl = "/lantevan.sdk.reader;component/Resources/Images/Collections/animation.png";
                    break;

                case ".xls":
                case ".xlsx":
                    imageUrl = "/lantevan.sdk.reader;component/Resources/Images/Collections/excel.png";
                    break;

                default:
                    break;
            }
            return imageUrl;
        }

        /// <summary>
        /// Converting back does nothing; Binding.DoNothing leaves the source unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Windows.Data.Binding.DoNothing;
        }
    }
}
