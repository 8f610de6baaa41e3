using lantevan.sdk.models;
using lantevan.sdk.utility.Common;
using SELMELIO.LantevanUtility;
using SELMELIO.LocalDB;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace lantevan.sdk.reader.Common.Package
{
    /// <summary>
    /// Fetches the files a course package carries besides the user's own data: a book's embedded
    /// resources, the shared components they rely on, the user's resources and the book's tools.
    /// A file already on disk is not fetched again. Each call answers 0 when every file is there
    /// and -1 when one is missing after its download or CancelToken was cancelled; the files come
    /// back as ResFileInfo entries for the package's file list.
    /// </summary>
    public class PackageResDownloader
    {
        /// <summary>The shared components that are tools, installed by the tool updater instead.</summary>
        private static readonly string[] ToolPackages = { "CharacterCartTool.zip", "GGB.tool" };

        private readonly TextBookFileHelper mTbFileOper = new TextBookFileHelper();
        private readonly TransFileCommonHelper mTransHelper = new TransFileCommonHelper();

        public CancellationToken CancelToken { get; set; } = CancellationToken.None;

        /// <summary>
        /// 下载内嵌资源: the file of a book resource, in the book's protected resource folder
        /// (kind "21"), under the stored extension where FileFormat maps one. Resources that carry
        /// no file (voice, galleries 6 and 7, a resource without a file name) stand for the book's
        /// resource folder.
        /// </summary>
        public int DownloadNqRes(ResourcesModel res, out ResFileInfo fileInfo)
        {
            fileInfo = null;
            if (res == null || CancelToken.IsCancellationRequested)
            {
                return -1;
            }
            var folder = LantevanPathHelper.GetAesEncPath("21", res.TbId);
            Directory.CreateDirectory(folder);
            var name = mTbFileOper.GetResourceName(res);
            if (string.IsNullOrEmpty(name) || res.Gallery == 6 || res.Gallery == 7
                || string.Compare(res.FileFormat, ".voice", StringComparison.OrdinalIgnoreCase) == 0)
            {
                fileInfo = new ResFileInfo { FilePath = folder, IsFolder = true };
                return 0;
            }

            var fileName = Path.GetFileName(name);
            var ext = Path.GetExtension(fileName) ?? string.Empty;
            if (FileFormat.ExtensionMap.ContainsKey(ext))
            {
                fileName = Path.ChangeExtension(fileName, FileFormat.ExtensionMap[ext]);
            }
            var path = Path.Combine(folder, fileName);
            // The download goes to a .temp file renamed on success, so a broken download is never
            // taken for the resource.
            if (!File.Exists(path) && !Download(name, DeviceFlags.CloudRes, folder, fileName, res.FileSize))
            {
                LogHelper.Instance.Error($"内嵌资源下载失败.[ResID:{res.ResID}]");
                return -1;
            }
            fileInfo = new ResFileInfo { FilePath = path };
            return 0;
        }

        /// <summary>
        /// 下载依赖文件: the shared components named in relys (comma-separated; "0" and empty
        /// names are none), kept in Data\pub_cloud\20. A zip goes into the package with the folder
        /// it unpacks to; VoiceToolApp.zip is never fetched, and the tool packages are installed
        /// through the tool updater (the package carries tools through DownloadBookTools).
        /// </summary>
        public int DownloadCommonFiles(string relys, out List<ResFileInfo> filesInfo)
        {
            filesInfo = new List<ResFileInfo>();
            var commonDir = LantevanPathHelper.GetDataCommonDir("20");
            var names = (relys ?? string.Empty).Split(',').Select(item => item.Trim())
                .Where(item => item.Length > 0 && item != "0").Distinct().ToList();
            foreach (var name in names)
            {
                if (CancelToken.IsCancellationRequested)
                {
                    return -1;
                }
                if (name == "VoiceToolApp.zip")
                {
                    continue;
                }
                if (ToolPackages.Contains(name))
                {
                    var app = SQLiteHelper.SqliteConn.Table<AppEntity>().ToList().FirstOrDefault(item => Path.GetFileName(item.path ?? string.Empty) == name);
                    if (app != null)
                    {
                        ToolsUpdateHelper.UpdateApp(app.appId, name);
                    }
                    continue;
                }

                var path = Path.Combine(commonDir, name);
                if (!File.Exists(path) && !Download("pub_cloud/20/" + name, DeviceFlags.Server, commonDir, name, 0))
                {
                    LogHelper.Instance.Error($"依赖文件下载失败.[{name}]");
                    return -1;
                }
                if (name.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
                {
                    if (!Directory.Exists(Path.Combine(commonDir, Path.GetFileNameWithoutExtension(name))))
                    {
                        DotZipHelper.Decompression(path, commonDir, true);
                    }
                    filesInfo.AddZip(path, commonDir);
                }
                else
                {
                    filesInfo.AddFile(path);
                }
            }
            return 0;
        }

        /// <summary>
        /// 下载用户资源: the file of one of the user's resources, where the reader keeps it (the
        /// user's plain or protected resource folder), fetched from the user's cloud or the
        /// central resource server when it is not there.
        /// </summary>
        public int DownloadUserRes(UserResourceModel res, out ResFileInfo fileInfo)
        {
            fileInfo = null;
            if (res == null || CancelToken.IsCancellationRequested)
            {
                return -1;
            }
            var localPath = res.FullPath;
            if (string.IsNullOrEmpty(localPath) || !File.Exists(localPath))
            {
                var info = UserResourcesManager.Instance.GetUserResInfo(res, CommonParamter.Instance.LoginUserId);
                if (!info.Item1)
                {
                    return -1;
                }
                localPath = res.FullPath;
                if (!File.Exists(localPath))
                {
                    // As in Download, the file arrives under a .temp name and is renamed only once
                    // it is whole.
                    var tempPath = localPath + ".temp";
                    try
                    {
                        Directory.CreateDirectory(info.Item3);
                        if (new HttpHelper().HttpDownFile(TransFileCommonHelper.GetResUrl(info.Item4, info.Item2), tempPath) && File.Exists(tempPath))
                        {
                            File.Move(tempPath, localPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Instance.Error(ex);
                    }
                    if (File.Exists(tempPath))
                    {
                        File.Delete(tempPath);
                    }
                    if (!File.Exists(localPath))
                    {
                        LogHelper.Instance.Error($"用户资源下载失败.[ID:{res.ID}]");
                        return -1;
                    }
                }
            }
            fileInfo = new ResFileInfo { FilePath = localPath };
            return 0;
        }

        /// <summary>
        /// 下载工具: installs the tools the book relies on (its components that are packages of the
        /// tool list) and answers their folders, each holding the package and what it unpacked to.
        /// </summary>
        public int DownloadBookTools(string bookId, out List<ResFileInfo> filesInfo)
        {
            filesInfo = new List<ResFileInfo>();
            if (CancelToken.IsCancellationRequested)
            {
                return -1;
            }
            var relys = ToolsUpdateHelper.GetResRelyComponents(bookId).Split(',').Select(item => item.Trim()).ToList();
            ToolsUpdateHelper.CheckAppData(bookId);
            foreach (var app in SQLiteHelper.SqliteConn.Table<AppEntity>().ToList())
            {
                var fileName = Path.GetFileName(app.path ?? string.Empty);
                if (fileName.Length == 0 || !relys.Contains(fileName))
                {
                    continue;
                }
                var appDir = LantevanPathHelper.GetAppToolPath(app.appId);
                if (app.localVersion < app.version || !File.Exists(Path.Combine(appDir, fileName)))
                {
                    LogHelper.Instance.Error($"工具下载失败.[AppId:{app.appId}]");
                    return -1;
                }
                filesInfo.AddFolder(appDir);
            }
            return 0;
        }

        private bool Download(string urlPath, DeviceFlags device, string folder, string fileName, long fileSize)
        {
            var tempName = fileName + ".temp";
            var download = new TransferFileModel
            {
                FileSize = fileSize,
                UrlPathName = urlPath,
                NewName = tempName,
                DestPath = folder,
                IsOverride = true,
                DeviceFlag = device,
                TransType = TransferType.Download,
                ShowSpeedFlg = false
            };
            try
            {
                if (!mTransHelper.DownloadFile(download) || !File.Exists(Path.Combine(folder, tempName)))
                {
                    return false;
                }
                File.Move(Path.Combine(folder, tempName), Path.Combine(folder, fileName));
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
                return false;
            }
        }
    }
}
