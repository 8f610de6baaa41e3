using SELMELIO.Models;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// Queues downloads of user resources on its transfer list.
    /// </summary>
    public class DownloadHelper
    {
        public TransferListHelper TransferOperList { get; set; } = new TransferListHelper(3);

        /// <summary>
        /// Downloads fileUrl into the folder savePath (under the resource's file name), reporting
        /// progress through notifyChange.
        /// </summary>
        public void DownLoadFile2Path(string fileUrl, string savePath, UserResourceModel userRm, bool isOverride = true,
            DeviceFlags deviceFlg = DeviceFlags.CentralUserResource, NotifyInfo notifyChange = null)
        {
            TransferFileModel transFile = new TransferFileModel();
            transFile.DeviceFlag = deviceFlg;
            transFile.UserRm = userRm;
            transFile.ResId = userRm?.ID;
            transFile.TransferUrl = fileUrl;
            transFile.UrlPathName = fileUrl;
            transFile.DestPath = savePath;
            transFile.Title = userRm?.Title;
            transFile.FileName = System.IO.Path.GetFileName(fileUrl.Split('?')[0]);
            transFile.IsOverride = isOverride;
            transFile.Notify = notifyChange;
            transFile.TransDetailInfo.InitializeTypeAndState(TransferType.Download, TransferState.Registing);
            TransferOperList.StartTrans(transFile);
        }

        /// <summary>
        /// Downloads a file now (on the calling thread) into the folder savePath under its own name;
        /// a server path is resolved on the user resource server. True when the file arrived.
        /// </summary>
        public bool DownLoadFile(string fileUrl, string savePath)
        {
            if (string.IsNullOrEmpty(fileUrl) || string.IsNullOrEmpty(savePath))
            {
                return false;
            }
            var url = TransFileCommonHelper.GetResUrl(DeviceFlags.CentralUserResource, fileUrl);
            System.IO.Directory.CreateDirectory(savePath);
            var target = System.IO.Path.Combine(savePath, System.IO.Path.GetFileName(fileUrl.Replace('\\', '/').Split('?')[0]));
            return new HttpHelper().HttpDownFile(url, target) && System.IO.File.Exists(target);
        }
    

        /// <summary>
        /// Queues a download of fileUrl from the user resource server into the folder savePath;
        /// the file gets <paramref name="lastWriteTime"/> as its write time. The outcome is reported
        /// through TransferOperList.
        /// </summary>
        public void DownLoadFile2Path(string fileUrl, string savePath, string lastWriteTime, bool isOverride = true, bool isUnzip = false)
        {
            TransferFileModel transFile = new TransferFileModel();
            transFile.DeviceFlag = DeviceFlags.UserResSrv;
            transFile.TransferUrl = fileUrl;
            transFile.UrlPathName = fileUrl;
            transFile.DestPath = savePath;
            transFile.FileName = System.IO.Path.GetFileName(fileUrl.Split('?')[0]);
            transFile.LastWirteTime = lastWriteTime;
            transFile.IsOverride = isOverride;
            transFile.IsUnZip = isUnzip;
            transFile.TransDetailInfo.InitializeTypeAndState(TransferType.Download, TransferState.Registing);
            TransferOperList.StartTrans(transFile);
        }
    }
}
