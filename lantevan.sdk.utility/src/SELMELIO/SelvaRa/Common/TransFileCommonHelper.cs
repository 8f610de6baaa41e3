using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Threading;
using SELMELIO.Data;
using SELMELIO.LantevanUtility;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Utilities;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// The shared file-transfer helper of the SDK: resource addresses by device, and the download
    /// and upload of one TransferFileModel through HttpHelper. A device's address is appSettings
    /// "ResUrl.&lt;device&gt;" (ResUrl.Virtual, ...), else ResServerUrl; uploads go to
    /// DataTransmissionUrl, in parts of DataTransmissionPartSizeK kilobytes (default 1024).
    /// </summary>
    public class TransFileCommonHelper
    {
        /// <summary>
        /// Where uploads go (appSettings DataTransmissionUrl).
        /// </summary>
        public static string DataTransmissionUrl { get; set; } = ConfigurationManager.AppSettings["DataTransmissionUrl"];

        /// <summary>
        /// The id of this helper's transfers.
        /// </summary>
        public long DevId { get; set; }

        /// <summary>
        /// The address of a resource path on a device's server; an address that is already
        /// absolute comes back as it is.
        /// </summary>
        public static string GetResUrl(DeviceFlags device, string path)
        {
            if (string.IsNullOrEmpty(path) || Uri.IsWellFormedUriString(path, UriKind.Absolute))
                return path;
            string root = ConfigurationManager.AppSettings["ResUrl." + device] ?? ConfigurationManager.AppSettings["ResServerUrl"];
            if (string.IsNullOrEmpty(root))
                return path;
            return root.TrimEnd('/') + "/" + path.Replace('\\', '/').TrimStart('/');
        }

        /// <summary>
        /// Downloads the file's TransferUrl (a path on its device's server, see GetResUrl) into its
        /// SavePath (the DestPath folder and the file's name when no SavePath is set), continuing
        /// a part already there when IsOverride.
        /// </summary>
        public bool DownloadFile(TransferFileModel transFile, TransportInfo transInfo = null)
        {
            transFile.TransferUrl = GetResUrl(transFile.DeviceFlag, transFile.TransferUrl);
            if (string.IsNullOrEmpty(transFile.SavePath))
            {
                string name = !string.IsNullOrEmpty(transFile.NewName) ? transFile.NewName
                    : Path.GetFileName(new Uri(transFile.TransferUrl).LocalPath);
                transFile.SavePath = Path.Combine(transFile.DestPath ?? "", name);
            }
            return NewHttpHelper(transFile).HttpDownFile(transFile, transInfo);
        }

        /// <summary>
        /// An HttpHelper that keeps the file's bytes done, size and percent as the transfer goes.
        /// </summary>
        private static HttpHelper NewHttpHelper(TransferFileModel transFile)
        {
            return new HttpHelper
            {
                TransportFinishSizeCallBack = (key, finishedSize, totalSize) =>
                {
                    transFile.TransSize = finishedSize;
                    transFile.FinishedSize = finishedSize;
                    transFile.Size = totalSize;
                    transFile.Progress = totalSize > 0 ? Math.Round(finishedSize * 100.0 / totalSize, 2) : 0;
                }
            };
        }

        /// <summary>
        /// Uploads the file to its server path (FullDestFilePath) on a new thread; the caller
        /// joins the thread to wait, and finds the result in the file's TransState.
        /// </summary>
        public Thread UploadFileWithDest(TransferFileModel transFile)
        {
            var thread = new Thread(() => UploadFile(transFile)) { IsBackground = true };
            thread.Start();
            return thread;
        }

        /// <summary>
        /// Uploads the file in parts to DataTransmissionUrl; true when every part was accepted.
        /// </summary>
        public bool UploadFile(TransferFileModel transFile)
        {
            transFile.TransferUrl = DataTransmissionUrl;
            int partSizeK;
            if (!int.TryParse(ConfigurationManager.AppSettings["DataTransmissionPartSizeK"], out partSizeK))
                partSizeK = 1024;
            bool result = !string.IsNullOrEmpty(transFile.TransferUrl) && NewHttpHelper(transFile).HttpPostFile(transFile, partSizeK);
            transFile.TransState = result ? TransferState.Uploaded : TransferState.Failed;
            return result;
        }

        /// <summary>
        /// Syncs the signed-in user's FDF data (annotations) of a book: with syncNet the server copy
        /// (/my_cloud/&lt;org&gt;/&lt;user&gt;/sys/annot/&lt;book&gt;/&lt;book&gt;.fdf on MyCloundDisk) replaces the
        /// local one first; the data is handed to saveFdf (data, address, 1 when it came from the
        /// server) and returned.
        /// </summary>
        public FdfSyncResult Sync2019FdfData(string tbId, Action<string, string, int> saveFdf, bool syncNet = false)
        {
            var result = new FdfSyncResult();
            string userId = CommonParamter.Instance.LoginUserId;
            string fdfName = LantevanPathHelper.GetFDFName(tbId);
            string localFile = Path.Combine(LantevanPathHelper.GetAnnotFolderPath(userId, tbId), fdfName);
            string serverPath = "/my_cloud/" + (CommonParamter.Instance.OrgsPath ?? string.Empty).Trim('/') + "/" + userId + "/sys/annot/" + tbId + "/" + fdfName;
            bool downloaded = false;
            if (syncNet)
            {
                // Downloaded beside the local copy, which it replaces only once it is whole.
                string downloadFile = localFile + ".download";
                var transInfo = new TransportInfo();
                try
                {
                    downloaded = DownloadFile(new TransferFileModel { DeviceFlag = DeviceFlags.MyCloundDisk, TransferUrl = serverPath, SavePath = downloadFile }, transInfo);
                    if (downloaded)
                        File.Copy(downloadFile, localFile, true);
                }
                catch (WebException ex)
                {
                    SELMELIO.Logs.LogHelper.Instance.Warn("FDF下载失败：" + tbId + " " + ex.Message);
                }
                finally
                {
                    File.Delete(downloadFile);
                }
                result.IsCancel = transInfo.TransferCancelled;
                if (result.IsCancel)
                    return result;
            }
            result.IsSuccess = !syncNet || downloaded || File.Exists(localFile);
            if (result.IsSuccess)
            {
                result.FdfContent = File.Exists(localFile) ? File.ReadAllText(localFile) : string.Empty;
                result.IsSucceedCombineFdf = true;
                saveFdf?.Invoke(result.FdfContent, GetResUrl(DeviceFlags.MyCloundDisk, serverPath), downloaded ? 1 : 0);
            }
            return result;
        }

        /// <summary>
        /// Tells the server that a book failed to load (POST {WebServerUrl}feedback/bookloading.json).
        /// </summary>
        public bool SendBookLoadingAbnormalFeedback(string tbId)
        {
            string reply = HttpHelper.HttpPost(ConfigHelper.WebServerUrl + "feedback/bookloading.json", new Dictionary<string, string>
            {
                { "bookId", tbId },
                { "userId", CommonParamter.Instance.LoginUserId }
            });
            return !string.IsNullOrEmpty(reply);
        }

        /// <summary>
        /// 0 when the signed-in user's book file is on disk and matches its MD5; 1 when the book or
        /// its file is not there; 2 when the file does not match.
        /// </summary>
        public int CheckBookFlag(string tbId)
        {
            TransferTextbookModel book = new TransferTextBookDataAccess().GetUserDownloadedbookData(CommonParamter.Instance.LoginUserId, tbId);
            if (book == null || string.IsNullOrEmpty(book.LocalPath) || string.IsNullOrEmpty(book.FilePath1))
                return 1;
            string file = Path.Combine(book.LocalPath, book.TextBookId + SdkConstants.PDF_SUFFIX);
            if (!File.Exists(file))
                return 1;
            return string.IsNullOrEmpty(book.Md5_1) || string.Equals(Md5Helper.GetFileMd5(file), book.Md5_1, StringComparison.OrdinalIgnoreCase) ? 0 : 2;
        }
    }
}
