/*
 * Packs a courseware chapter into a single offline file and downloads embedded textbook resources
 * into a local cache. Export builds a staging folder for each user and chapter and copies the
 * textbook PDF, its thumbnail and its search dictionaries into it. It then makes sure the needed
 * tools exist, copies the tool folder, and walks the pages: thumbnails first, then resources by
 * preview type. The helpers rewrite page paths in place to PrefixFile-relative names, so the JSON
 * written afterwards refers to files inside the package. The folder is zipped with a user-derived
 * password, and Save puts a fixed-size header holding the encrypted password in front.
 */
using SELMELIO.HttpProxy;
using EncryptorHelper = SELMELIO.Utilities.EncryptorHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Model;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Utilities;
using Microsoft.VisualBasic.FileIO;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.models.LessonData.Card;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.Lesson.Services;
using lantevan.sdk.utility.Common;
using lantevan.sdk.utility.Converters;
using Newtonsoft.Json;
using SearchOption = System.IO.SearchOption;

namespace lantevan.sdk.reader.Lesson.Extensions
{
    public static class PackageExportExtensions
    {
        /// <summary>
        /// Marks a path as relative to the package root, as in PrefixFile + "/resource/name".
        /// </summary>
        public const string PrefixFile = "~|xznOffline";

        /// <summary>
        /// Returns the local path of the resource file, or empty when it has no file name or the
        /// download fails, paired with the resource model fetched for the id. A file already in the
        /// cache folder is reused without downloading.
        /// </summary>
        public static Tuple<string, ResourcesModel> DownloadEmbedRes(string resId)
        {
            var resInfo = LantevanService.EmbedResInfo(resId, true);
            var lantevan = resInfo?.ResInfo;
            var fileUrlFieldValue = new TextBookFileHelper().GetResourceName(lantevan);
            if (string.IsNullOrWhiteSpace(fileUrlFieldValue))
            {
                return Tuple.Create(string.Empty, lantevan);
            }

            var oldExt = Path.GetExtension(fileUrlFieldValue);
            var fileName = Path.GetFileName(fileUrlFieldValue);
            // Known extensions are remapped before the file is named, so the cache lookup and the
            // download both use the mapped name.
            if (FileFormat.ExtensionMap.ContainsKey(oldExt))
            {
                fileName = Path.ChangeExtension(fileName, FileFormat.ExtensionMap[oldExt]);
            }

            var lantevanOfficial = LantevanPathHelper.GetAesEncPath("21", lantevan.TbId);
            Directory.CreateDirectory(lantevanOfficial);
            var path = Path.Combine(lantevanOfficial, fileName);
            if (File.Exists(path))
            {
                return Tuple.Create(path, lantevan);
            }
            // The download goes to name.temp and is renamed only after it succeeds, so a failed
            // transfer does not sit at the path the cache check above accepts.
            var tempPath = fileName + ".temp";

            var download = new TransferFileModel
            {
                FileSize = lantevan.FileSize,
                UrlPathName = fileUrlFieldValue,
                NewName = tempPath,
                DestPath = lantevanOfficial,
                IsOverride = true,
                DeviceFlag = DeviceFlags.CloudRes, //申请通用-教材资源
                TransType = TransferType.CloudRes, //申请通用-教材资源
                ShowSpeedFlg = false
            };
            var helper = new TransFileCommonHelper();
            if (helper.DownloadFile(download))
            {
                // path + ".temp" is the same file as DestPath combined with NewName.
                File.Move(path + ".temp", path);
                return Tuple.Create(path, lantevan);
            }
            
            return Tuple.Create(string.Empty,lantevan);
        }

        /// <summary>
        /// Fetches the card tool when the book needs it and either its archive or card.html is
        /// missing, then always lets CheckAppData check the book's other tools; Export calls this
        /// before copying the tool folder.
        /// </summary>
        static void CheckTools(string textBookId)
        {
            var required = ToolsUpdateHelper.GetResRelyComponents(textBookId);
            if (required.Contains("CharacterCartTool.zip"))
            {
                // 角色卡片工具
                var cardHtml = Path.Combine(LantevanPathHelper.GetAppToolPath("1003"), "card.html");
                var cardZip = Path.Combine(LantevanPathHelper.GetToolDir(), "1003");
                // apptools中无角色卡片工具 需下载
                if (!File.Exists(Path.Combine(cardZip, "CharacterCartTool.zip")) || !File.Exists(cardHtml))
                {
                    ToolsUpdateHelper.UpdateApp("1003", "CharacterCartTool.zip");
                }
            }

            // 检查文件其他的工具
            ToolsUpdateHelper.CheckAppData(textBookId);
        }


        /// <summary>
        /// Points the model's thumbnail at the package copy when one was saved, then needs the
        /// resource file. Returns true once a cached or downloaded file exists, and that file is
        /// copied under folder keeping its path below the SDK directory.
        /// </summary>
        private static bool ExportEmbedResource(this CoursewareAnnotContentModel course, string folder,
            string thumbnailFolder)
        {
            var thumbnail = SaveThumbnail(course.ThunbImg, thumbnailFolder);
            if (!string.IsNullOrEmpty(thumbnail))
            {
                course.ThunbImg = $"{PrefixFile}/thumbnail/{thumbnail}";
            }

            var lantevanOfficialFile = DownloadEmbedRes(course.Id).Item1;
            if (string.IsNullOrEmpty(lantevanOfficialFile))
            {
                return false;
            }

            FileExtensions.LantevanOfficialCopyToFolder(lantevanOfficialFile, folder);
            return true;
        }

        /// <summary>
        /// Always returns true: a missing thumbnail leaves the page's Thumbnail unchanged, so no
        /// page fails the export here.
        /// </summary>
        private static bool ExportThumbnail(CoursewarePageData page, string folder)
        {
            Directory.CreateDirectory(folder);
            var thumbnail = SaveThumbnail(page.Thumbnail, folder);
            if (string.IsNullOrEmpty(thumbnail))
            {
                return true;
            }

            page.Thumbnail = $"{PrefixFile}/thumbnail/{thumbnail}";
            return true;
        }

        /// <summary>
        /// Downloads the cover image into the resource folder and points CoverImage at the package
        /// copy; false when the download fails, which stops the static-resource pass.
        /// </summary>
        private static bool ExportStaticResource(FillRectDataRoot content, string tempResourceFolder)
        {
            Directory.CreateDirectory(tempResourceFolder);
            var resource = SaveUserImage(content.CoverImage, tempResourceFolder);
            if (string.IsNullOrEmpty(resource))
            {
                return false;
            }

            content.CoverImage = $"{PrefixFile}/resource/{resource}";
            return true;
        }

        /// <summary>
        /// Exports the files one card element refers to and writes the rewritten content back into
        /// item.Content as JSON or a path.
        /// </summary>
        private static bool ExportCardItemResource(EditorItem item, string tempResourceFolder, string folder,
            string thumbnailFolder)
        {
            Directory.CreateDirectory(tempResourceFolder);
            var ret = false;
            var content = item.Content;
            switch (item.Type)
            {
                case ElementType.Formula:
                case ElementType.FormulaAnswer:
                case ElementType.FormulaFill:
                    // A formula keeps its original Png address when the image download fails, and
                    // the element then reports false.
                    var formula = JsonConvert.DeserializeObject<FormulaData>(content);
                    var png = SaveUserImage(formula.Png, tempResourceFolder);
                    formula.Png = string.IsNullOrEmpty(png) ? formula.Png : $"{PrefixFile}/resource/{png}";
                    item.Content = JsonConvert.SerializeObject(formula);
                    ret = !string.IsNullOrEmpty(png);
                    break;
                case ElementType.Image:
                    var image = SaveUserImage(content.ToString(), tempResourceFolder);
                    if (!string.IsNullOrEmpty(image))
                    {
                        item.Content = $"{PrefixFile}/resource/{image}";
                    }
                    ret = !string.IsNullOrEmpty(image);
                    break;
                case ElementType.Comparison:
                    var card = JsonConvert.DeserializeObject<CardData>(content);
                    // Nested elements recurse, and each All stops at the first failure, so later
                    // elements on that side keep their original paths; an empty side counts as
                    // success.
                    var back = card.Back.All(p => ExportCardItemResource(p, tempResourceFolder, folder, thumbnailFolder));
                    var front = card.Front.All(p => ExportCardItemResource(p, tempResourceFolder, folder, thumbnailFolder));
                    item.Content = JsonConvert.SerializeObject(card);
                    ret = back && front;
                    break;
                case ElementType.Video:
                case ElementType.VideoFill:
                case ElementType.VideoPlan:
                    var video = JsonConvert.DeserializeObject<CoursewareAnnotContentModel>(content);
                    ret = ExportEmbedResource(video, folder, thumbnailFolder);
                    item.Content = JsonConvert.SerializeObject(video);
                    break;
                default:
                    // Defined types with no export work pass; a value outside the enum throws,
                    // which the catch in Export turns into false.
                    if (!Enum.IsDefined(typeof(ElementType), item.Type))
                    {
                        throw new ArgumentOutOfRangeException();
                    }

                    ret = true;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Downloads the address, made absolute by the converter and given the client id, to a file
        /// named after the URL's last segment, and returns that name or empty on failure.
        /// </summary>
        private static string SaveUserImage(string image, string saveFolder)
        {
            var ret = false;
            var url = StringImageConverter.ConvertFromWithHttp(image);
            var fileName = Path.GetFileName(url);
            using (var wc = new WebClientEx())
            {
                // The client id joins the URL's query, or starts one.
                ret = wc.DownloadFileEx(url.WithClientId(),
                    Path.Combine(saveFolder, fileName));
            }

            if (!ret)
            {
                return string.Empty;
            }

            return fileName;
        }

        /// <summary>
        /// 保存缩略图 动态课件或加入空间里有缩略图
        /// </summary>
        /// <param name="thumbnailField">缩略图地址</param>
        /// <param name="folder">保存的目录</param>
        /// <returns>缩略图名称</returns>
        private static string SaveThumbnail(string thumbnailField, string folder)
        {
            var thumbnailFullPath = StringImageConverter.ConvertFromWithHttp(thumbnailField);
            // The saved name is a fresh GUID plus the original extension, so thumbnails do not
            // clash by name; it is returned whenever the address converts to a non-empty value.
            var thumbnailName = Guid.NewGuid().ToString("N") + Path.GetExtension(thumbnailField);
            if (string.IsNullOrEmpty(thumbnailFullPath))
            {
                return string.Empty;
            }

            using (var wc = new WebClientEx())
            {
                wc.DownloadFileEx(thumbnailFullPath.WithClientId(),
                    Path.Combine(folder, thumbnailName));
            }

            return thumbnailName;
        }

        /// <summary>
        /// 将zip文件保存为xlp文件
        /// </summary>
        /// <param name="zipFile">zip文件路径</param>
        /// <param name="saveAs">xlp文件保存路径</param>
        /// <param name="keyInfo">附加信息</param>
        private static bool Save(string zipFile, string saveAs, string keyInfo)
        {
            try
            {
                // FileMode.Append below would otherwise add to an existing file instead of
                // replacing it.
                if (File.Exists(saveAs))
                {
                    File.Delete(saveAs);
                }

                var buffer = new byte[2048];
                var keyBuffer = new byte[4096];
                var keyInfoBuffer = Encoding.UTF8.GetBytes(keyInfo);
                Buffer.BlockCopy(keyInfoBuffer, 0, keyBuffer, 0, keyInfoBuffer.Length);
                using (var fs = new FileStream(saveAs, FileMode.Append))
                {
                    fs.Write(keyBuffer, 0, keyBuffer.Length);
                    using (Stream zipReader = File.OpenRead(zipFile))
                    {
                        int ret;
                        while ((ret = zipReader.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            fs.Write(buffer, 0, ret);
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }


        /// <summary>
        /// Returns true only when every step succeeds; any failure or exception returns false and
        /// leaves the staging folder in place. The page objects in mainData are changed in place
        /// during the export.
        /// </summary>
        public static bool Export(this CoursewareMainData mainData, string fileName)
        {
            var ret = false;
            try
            {
                // The staging folder is tied to the logged-in user and the chapter and is wiped at
                // the start, so files from an earlier export of the same chapter do not carry
                // over.
                var tempFolder = SdkConstants.SdkUserDataDirectory +
                    @"Data/Users/" +
                    CommonParamter.Instance.LoginUserId +
                    @"/PackageData/" +
                    mainData.ChapterId +
                    "/";

                var tempTextBookFolder = tempFolder + "/textbook/";
                var tempToolsFolder = tempFolder + "/Tools/";
                var tempResourceFolder = tempFolder + "/resource/";
                var tempThumbnailFolder = tempFolder + "/thumbnail/";
                if (Directory.Exists(tempFolder))
                {
                    Directory.Delete(tempFolder, true);
                }

                Directory.CreateDirectory(tempFolder);
                Directory.CreateDirectory(tempTextBookFolder);
                Directory.CreateDirectory(tempToolsFolder);
                Directory.CreateDirectory(tempResourceFolder);
                Directory.CreateDirectory(tempThumbnailFolder);

                // The book is taken from the first folder the reader opens books from that holds it.
                var pdf = SdkConstants.PdfFolders.Keys.Select(p => Path.Combine(LantevanPathHelper.GetAesEncPath(p, mainData.TextbookId),
                    mainData.TextbookId + SdkConstants.PDF_SUFFIX)).FirstOrDefault(File.Exists);

                // When no folder holds the book, pdf is null, and File.Exists(null) is false, so
                // the copy reports false and the export stops.
                ret = FileExtensions.LantevanOfficialCopyToFolder(pdf, tempTextBookFolder);
                if (!ret)
                {
                    return false;
                }

                //拷贝电子课本缩略图
                var pdfThb = Path.Combine(LantevanPathHelper.GetDataFolderPath("10", mainData.TextbookId), "1001.jpg");
                ret = FileExtensions.LantevanOfficialCopyToFolder(pdfThb, tempTextBookFolder);
                if (!ret)
                {
                    return false;
                }

                //拷贝电子课本检索字典
                foreach (var item in Directory.GetFiles(LantevanPathHelper.GetDataCommonDir("20"), "*.js"))
                {
                    ret = FileExtensions.LantevanOfficialCopyToFolder(item, tempTextBookFolder);
                    if (!ret)
                    {
                        return false;
                    }
                }

                //下载教材依赖的工具
                CheckTools(mainData.TextbookId);
                // 拷贝课件用到的工具
                FileSystem.CopyDirectory(LantevanPathHelper.GetToolDir(), tempToolsFolder, false);

                // Pages from all resources are flattened once so each pass below can filter by
                // preview type.
                var pages = mainData.CourseWareResources.SelectMany(p => p.Pages).ToList();
                // 下载所有的页面的封面 本地或电子白板上中可以使用的
                pages.ForEach(p => { ExportThumbnail(p, tempThumbnailFolder); });

                // Every earlier step returned on false, so ret is true here; a type with no export
                // case, such as UserResource, passes, and a type whose pages fail returns false at
                // once.
                foreach (PreviewResource type in Enum.GetValues(typeof(PreviewResource)).Cast<PreviewResource>().Distinct())
                {
                    switch (type)
                    {
                        case PreviewResource.StaticResource:
                            ret = pages.Where(p => p.PreviewResourceType == PreviewResource.StaticResource).ToList()
                                .All(p => ExportStaticResource((FillRectDataRoot)p.Content, tempResourceFolder));
                            break;
                        case PreviewResource.Card:
                            //卡片课件
                            ret = pages.Where(p => p.PreviewResourceType == PreviewResource.Card).ToList()
                                .Select(p => p.Content)
                                .OfType<Editor>()
                                .SelectMany(p => p.Item).ToList()
                                .All(p => ExportCardItemResource(p, tempResourceFolder, tempTextBookFolder,
                                    tempThumbnailFolder));
                            break;
                        case PreviewResource.EmbedOtherResource:
                            //视频课件 拷贝对应的课程资源
                            ret = pages.Where(p => p.PreviewResourceType == PreviewResource.EmbedOtherResource).ToList()
                                .All(p => ExportEmbedResource(
                                    (CoursewareAnnotContentModel)p.Content!,
                                    tempTextBookFolder,
                                    tempThumbnailFolder));
                            break;
                        case PreviewResource.UserResource:
                            break;
                    }

                    if (!ret)
                    {
                        return false;
                    }
                }

                // Serialized after all passes so the written JSON holds the rewritten package
                // paths.
                var json = JsonConvert.SerializeObject(mainData);
                File.WriteAllText(Path.Combine(tempFolder, "xlp100.xc"),
                    json, new UTF8Encoding(false));

                var tempZip = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid():N}.xxx");
                // The same password protects the zip and, once encrypted, goes into the header
                // that Save writes.
                var pwd = CommonParamter.Instance.LoginUserId + "--" + "xlp100" + "&&" + "PACKAGE_PASSWORD_SALT";
                var keyInfo = new EncryptorHelper().StringEncrypt(pwd);
                //压缩文件
                DotZipHelper.CompressMulti(new List<string> { tempFolder }, tempZip, pwd,
                    isCopy: true);
                ret = Save(tempZip, fileName, keyInfo);
                File.Delete(tempZip);
                return ret;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
