using System;
using System.Configuration;
using System.IO;
using System.Threading;
using SELMELIO.Models;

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
    }
}
