/*
 * Extension methods on lists of resource URLs download each kind of course resource (images,
 * media, H5 packages, XMind files, card tools, exercises) into a local folder. Plain URLs go
 * through DownloadAsync, which runs a WebClientEx download on a thread-pool task. Official
 * resources are looked up by id through LantevanService and fetched by DownloadLantevanResource
 * under a "~$" temporary name. That file is then either passed to FileDecrypt or read through
 * FileDecryptedStream into DotZipHelper, and deleted afterwards. Each loop awaits one item at a
 * time, logs and swallows per-item exceptions, and returns true once the list is exhausted.
 */
using SELMELIO.HttpProxy.Files;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.Utilities;
using lantevan.Brivenex.Extensions;
using lantevan.Brivenex.Responses;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Threading.Tasks;

namespace lantevan.Brivenex.Helpers
{
    static class ResourceDownloadExtension
    {
        /// <summary>
        /// A single static instance is shared by every DownloadMedia call that handles an official
        /// resource.
        /// </summary>
        static readonly EncryptorHelper _encryptorHelper = new EncryptorHelper();
        /// <summary>
        /// 官方资源标识
        /// </summary>
        const string _OFFICIAL_RESOURCE = "data-lantevan-player=1";

        /// <summary>
        /// 下载多个图片
        /// </summary>
        /// <param name="imageList"></param>
        /// <param name="folder"></param>
        /// <returns></returns>
        public static async Task<bool> DownLoadImage(this List<string> imageList, string folder)
        {
            // Items are awaited one after another, so downloads run sequentially in list order; a
            // failing item is logged and the loop moves on.
            foreach (var image in imageList)
            {
                try
                {
                    var url = image;
                    var fileName = Path.GetFileName(image);
                    // A relative path is joined directly to the base URL after trimming its
                    // trailing slash, so it is expected to start with "/": base "B/" plus
                    // "/x/y.jpg" gives "B/x/y.jpg".
                    if (!image.StartsWith("http"))
                    {
                        url = $"{ConstValues.BrivenexResourceUrl.TrimEnd('/')}{image}";
                    }

                    // For these names and path fragments the parent directory is prefixed to the
                    // file name, so same-named files from different directories do not overwrite
                    // each other in one folder.
                    if (fileName.Contains("prev0.jpg")||image.Contains("pub_cloud/12/")||image.Contains("pub_cloud/13/"))
                    {
                        // For example, ".../a/b/prev0.jpg" becomes "bprev0.jpg".
                        fileName = $"{GetParentUriString(url)}{fileName}";
                    }

                    var saveAs = Path.Combine(folder, fileName);
                    // DownloadAsync reports failure as false rather than throwing, so a failed
                    // image only shows up in this log line.
                    var reuslt = await DownloadAsync(url, saveAs);
                    LogHelper.Instance.Info($@"图片{url}:{reuslt}");
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error(ex);
                }
            }
            // Reached whenever the loop finishes, so the result does not reflect individual
            // failures.
            return true;
        }

        /// <summary>
        /// 下载多个视频
        /// </summary>
        /// <param name="mediaList"></param>
        /// <param name="folder"></param>
        /// <returns></returns>
        public static async Task<bool> DownloadMedia(this List<string> mediaList, string folder)
        {
            foreach (var media in mediaList)
            {
                try
                {
                    LogHelper.Instance.Info($@"视频{media}");
                    //如果是官方资源，使用加密算法下载
                    if (IsOfficial(media))
                    {
                        // GetQueryString builds an absolute Uri, so a relative media string throws
                        // here and is logged by the catch below.
                        var resId = GetQueryString(media);
                        // A null result means the lookup or the transfer failed or threw; the item
                        // is skipped without trying a plain download.
                        var resInfo = await DownloadLantevanResource(resId, folder);

                        if (resInfo == null)
                        {
                            continue;
                        }
                        var encFileName = Path.Combine(folder, resInfo.FileRealName);
                        // The output is named after the resId plus the extension of the resource
                        // name, e.g. resId "42" with ".mp4" gives "42.mp4".
                        var saveAs = Path.Combine(folder, $"{resId}{resInfo.FileExtensions}");
                        _encryptorHelper.FileDecrypt(encFileName, saveAs);
                        // The "~$" temporary file is removed after FileDecrypt writes the output.
                        if (File.Exists(encFileName))
                        {
                            File.Delete(encFileName);
                        }
                        continue;
                    }

                    // Non-official media are saved under the last path segment of their URL.
                    var fileName = Path.GetFileName(media);

                    var fullPath = Path.Combine(folder, fileName);

                    await DownloadAsync(media, fullPath);

                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error(ex);
                }
            }
            return true;
        }

        /// <summary>
        /// 下载多个H5
        /// </summary>
        /// <param name="h5List"></param>
        /// <param name="folder"></param>
        /// <returns></returns>
        public static async Task<bool> DownloadH5(this List<string> h5List, string folder)
        {
            // Only entries containing ".html" are processed; the rest are dropped before the loop.
            h5List = h5List.Where(p => p.Contains(".html")).ToList();

            foreach (var h5 in h5List)
            {
                LogHelper.Instance.Info($@"H5:{h5}");
                try
                {
                    // H5 links carry their resource id in the "id" query key rather than the
                    // default "resId".
                    var resInfo = await DownloadLantevanResource(GetQueryString(h5, "id"), folder);

                    if (resInfo == null)
                    {
                        continue;
                    }
                    var encFileName = Path.Combine(folder, resInfo.FileRealName);
                    // The downloaded temporary file is read through FileDecryptedStream and
                    // unpacked by DotZipHelper straight into the target folder. The using block
                    // closes the stream before the file is deleted below.
                    using (FileDecryptedStream fdStream = new FileDecryptedStream(File.OpenRead(encFileName)))
                    {
                        DotZipHelper.Decompression(fdStream, folder, true, null);
                    }
                    if (File.Exists(encFileName))
                    {
                        File.Delete(encFileName);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error(ex);
                }
            }
            return true;
        }

        /// <summary>
        /// 下载XMind
        /// </summary>
        /// <param name="xMindList"></param>
        /// <param name="folder"></param>
        /// <returns></returns>
        public static async Task<bool> DownloadXMind(this List<string> xMindList, string folder)
        {
            foreach (var xMind in xMindList)
            {
                try
                {
                    LogHelper.Instance.Info($@"xmind:{xMind}");
                    var fileName = Path.GetFileName(xMind);
                    var fullPath = Path.Combine(folder, fileName);
                    await DownloadAsync(xMind, fullPath);

                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error(ex);
                }
            }
            return true;
        }

        /// <summary>
        /// 下载卡片资源
        /// </summary>
        /// <param name="cardList"></param>
        /// <param name="cardFolder"></param>
        /// <returns></returns>
        public static Task<bool> DownloadCard(this List<string> cardList, string cardFolder)
        {
            return Task.Factory.StartNew(() =>
            {
                // An empty list finishes immediately with true and never touches the tool archive.
                if (!cardList.Any())
                {
                    return true;
                }
                var toolPath = SELMELIO.LantevanUtility.LantevanPathHelper.GetAppToolPath(SELMELIO.LantevanUtility.SdkConstants.CHINESE_CARD_APP_ID);
                var zipPath = Path.Combine(toolPath, "cartTool.zip");
                // The archive is kept in the tool path and fetched only when it is not already
                // there; a failed fetch makes the task return false.
                if (!File.Exists(zipPath))
                {
                    if (!DownLoadFile("/pub_cloud/110/1003/applyZip/cartTool.zip", toolPath, ""))
                    {
                        return false;
                    }
                }
                // Unlike the per-item loops, exceptions here are not caught, so they fault the
                // returned task.
                using (FileDecryptedStream fdStream = new FileDecryptedStream(File.OpenRead(zipPath)))
                {
                    DotZipHelper.Decompression(fdStream, cardFolder, "cartTool/", string.Empty);
                }
                return true;
            });
        }

        /// <summary>
        /// 下载习题资源
        /// </summary>
        /// <param name="examList"></param>
        /// <param name="examFolder"></param>
        /// <returns></returns>
        public static async Task<bool> DownloadExam(this List<string> examList, string examFolder)
        {
            foreach (var examRes in examList)
            {
                try
                {
                    LogHelper.Instance.Info($@"习题:{examRes}");
                    var fileName = Path.GetFileName(examRes);

                    var fullPath = Path.Combine(examFolder, fileName);

                    await DownloadAsync(examRes, fullPath);

                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error(ex);
                }
            }
            return true;
        }

        #region 自定义扩展方法

        /// <summary>
        /// 判断是否官方资源，如果是，则使用解密算法
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        static bool IsOfficial(string url)
        {
            // A plain substring test, so the marker may appear anywhere in the URL.
            return url.Contains(_OFFICIAL_RESOURCE);
        }

        /// <summary>
        /// 获取Uri的resId的值
        /// </summary>
        /// <param name="httpUrl"></param>
        /// <returns></returns>
        static string GetQueryString(string httpUrl, string key = "resId")
        {
            var uri = new Uri(httpUrl);
            // The indexer of the parsed query collection returns null when the key is absent, and
            // that null is passed on as the id.
            return HttpUtility.ParseQueryString(uri.Query)[key];
        }

        /// <summary>
        /// 获取URL中的目录
        /// </summary>
        /// <param name="httpUrl"></param>
        /// <returns></returns>
        static string GetParentUriString(string httpUrl)
        {
            var uri = new Uri(httpUrl);
            // Segments of ".../a/b/file.jpg" are "/", "a/", "b/", "file.jpg"; the second-to-last,
            // "b/", has its separators stripped, giving "b". With a single segment after the host,
            // the result is the root "/" stripped to "".
            var parentUir = uri.Segments[uri.Segments.Length - 2].Replace("/", "").Replace("\\", "");
            return parentUir;
        }

        /// <summary>
        /// 下载官方资源
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="saveAsFolder"></param>
        /// <returns></returns>
        static Task<LocalCoursewareModel> DownloadLantevanResource(string resId, string saveAsFolder)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    var localCoursewareModel = new LocalCoursewareModel();
                    // A null lookup result, or any exception in the steps below, yields null,
                    // which the callers treat as "skip this item".
                    var onlineResModel = LantevanService.GetResInfo(resId);
                    if (onlineResModel == null)
                    {
                        return null;
                    }

                    var resName = new TextBookFileHelper().GetResourceName(onlineResModel);
                    var fileExtensions = Path.GetExtension(resName);
                    // The "~$" prefix gives the downloaded file a temporary name, separate from
                    // the final output that callers produce from it.
                    var realFileName = "~$" + Path.GetFileName(resName);
                    localCoursewareModel.FileExtensions = fileExtensions;
                    localCoursewareModel.FileRealName = realFileName;
                    // The resource name serves both as the transfer path and as the source of the
                    // extension and file name.
                    var downLoadResult = DownLoadFile(resName, saveAsFolder, realFileName);

                    if (!downLoadResult)
                    {
                        return null;
                    }

                    return localCoursewareModel;
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// 下载文件 目前仅供下载官方资源
        /// </summary>
        /// <param name="fileUrl"></param>
        /// <param name="savePath"></param>
        /// <param name="newName"></param>
        /// <param name="deviceFlg"></param>
        /// <returns></returns>
        static bool DownLoadFile(string fileUrl, string savePath, string newName, DeviceFlags deviceFlg = DeviceFlags.Local)
        {
            TransferFileModel model = new TransferFileModel();
            model.DeviceFlag = deviceFlg;
            model.UrlPathName = fileUrl;
            model.NewName = newName;
            model.DestPath = savePath;
            model.TransType = TransferType.Download;
            // IsOverride is set, so an existing file at the destination is replaced.
            model.IsOverride = true;
            model.Title = Path.GetFileName(fileUrl);
            model.ShowSpeedFlg = false;
            return new TransFileCommonHelper().DownloadFile(model, null);
        }

        /// <summary>
        /// 异步下载所需资源
        /// </summary>
        /// <param name="url"></param>
        /// <param name="saveAs"></param>
        /// <returns></returns>
        static Task<bool> DownloadAsync(string url, string saveAs)
        {
            // The blocking download runs on a thread-pool task so callers can await it.
            return Task.Factory.StartNew(() =>
            {
                using (WebClientEx client = new WebClientEx())
                {
                    try
                    {
                        client.Timeout = -1;
                        client.DownloadBigFile(url, saveAs);
                        return true;
                    }
                    catch (Exception)
                    {
                        // Any failure, including a bad URL or an I/O error, becomes false. Only
                        // DownLoadImage looks at this result, and only to log it.
                        return false;
                    }
                }
            });
        }

        #endregion
    }
}
