/*
 * Builds transfer requests for downloads and hands them to a transfer-list helper. It also
 * downloads a user's photo directly by trying each resource-server device in turn. Three methods
 * fill a TransferFileModel with the URL, destination, overwrite flag and extra data, then pass it
 * to StartTrans on whatever helper TransferOperList holds at call time. The photo method strips a
 * leading separator, builds the local path under the data directory, and walks the device list
 * building either a plain HTTP URL or a cloud-storage URL. On the first success it stores the
 * local path in the shared ExplorerHelper.LocalPhotoFullName and stops.
 */
using System;
using SELMELIO.Models;
using System.IO;
using SELMELIO.Logs;
using SELMELIO.DataAnalytics;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZaldeNix;
using SELMELIO.ZalreMex.Enums;

namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 下载帮助类
    /// </summary>
    public class DownloadHelper
    {
        public DownloadHelper()
        {
            mTransferOper = new TransferListHelper();
            mTbFileOper = new TextBookFileHelper();
            mHttpOper = new HttpHelper();
        }

        TransferListHelper mTransferOper;
        TextBookFileHelper mTbFileOper;
        HttpHelper mHttpOper;

        /// <summary>
        /// 下载进度操作对象
        /// </summary>
        public TransferListHelper TransferOperList
        {
            get { return mTransferOper; }
            // Replacing this helper redirects every later StartTrans call from the download
            // methods away from the instance the constructor created.
            set { mTransferOper = value; }
        }

        /// <summary>
        /// 下载文件到指定路径
        /// </summary>
        /// <param name="filePath"></param>
        public void DownLoadFile2Path(string fileUrl, string savePath, string lastWriteTime ,bool isOverride = true, bool isUnzip = false)
        {
            TransferFileModel tFm = new TransferFileModel();
            tFm.DeviceFlag = DeviceFlags.UserResSrv; //资源服务器；
            tFm.UrlPathName = fileUrl;
            tFm.DestPath = savePath;
            tFm.TransType = TransferType.Download;
            // The write time is passed through as the caller's string, unparsed.
            tFm.LastWirteTime = lastWriteTime;
            tFm.IsOverride = isOverride;
            tFm.IsUnZip = isUnzip;
            TransferOperList.StartTrans(tFm);
        }

        /// <summary>
        /// 下载文件到指定路径
        /// </summary>
        /// <param name="filePath"></param>
        public void DownLoadFile2Path(string fileUrl, string savePath,UserResourceModel userRm, bool isOverride = true,
            DeviceFlags deviceFlg= DeviceFlags.UserResSrv)
        {
            TransferFileModel tFm = new TransferFileModel();
            tFm.DeviceFlag = deviceFlg; //用户资源服务器；
            // userRm must not be null here, because its FileSize and Title are read directly on
            // the next lines.
            tFm.UserRm = userRm;
            tFm.FileSize = userRm.FileSize;
            tFm.UrlPathName = fileUrl;
            tFm.DestPath = savePath;
            tFm.Title = userRm.Title;
            tFm.IsOverride = isOverride;
            // The saved file is named after the last segment of the resource's converted FilePath,
            // not after fileUrl.
            tFm.NewName = Path.GetFileName(PathHelper.GetConvertPath(userRm?.FilePath));

            tFm.TransType = TransferType.Download;
            tFm.TransState = TransferState.Waiting;
            TransferOperList.StartTrans(tFm);
        }

        /// <summary>
        /// 下载自定义首页工具
        /// </summary>
        /// <param name="fileUrl"></param>
        /// <param name="savePath"></param>
        /// <param name="appCenter"></param>
        /// <param name="isOverride"></param>
        /// <param name="isUnzip"></param>
        public void DownloadAppTool(string fileUrl, string savePath, AppCenterModel appCenter, bool isOverride = true, bool isUnzip = false)
        {
            TransferFileModel tFm = new TransferFileModel();
            tFm.DeviceFlag = DeviceFlags.UserResSrv; //资源服务器；
            tFm.UrlPathName = fileUrl;
            tFm.DestPath = savePath;
            tFm.AppCenter = appCenter;
            tFm.IsOverride = isOverride;
            tFm.TransType = TransferType.Download;
            tFm.TransState = TransferState.Waiting;
            tFm.IsUnZip = isUnzip;
            // Unlike the other download methods, this one clears ShowSpeedFlg on its transfer.
            tFm.ShowSpeedFlg = false;
            TransferOperList.StartTrans(tFm);
        }
        /// <summary>
        /// 下载用户头像
        /// </summary>
        /// <param name="photoPathName"></param>
        /// <returns></returns>
        public bool DownloadUserPhoto(string photoPathName)
        {
            bool blnRet = false;
            // Path.Combine returns only its second argument when that argument is rooted, so a
            // leading separator is removed first. For example, "/photos/u1.jpg" becomes
            // "photos/u1.jpg" and lands under the data directory.
            if (photoPathName.StartsWith("/") || photoPathName.StartsWith(@"\"))
            {
                photoPathName = photoPathName.Substring(1);
            }
            var localFullName = Path.Combine(UtilityHelper.GetDataDir(), photoPathName);
            // Devices are tried in list order, and the loop stops at the first one that reports
            // success.
            var webDevList = RequestUrls.GetWebDevices(DeviceFlags.UserResSrv, true);
            foreach (var dev in webDevList)
            {
                try
                {
                    var dType = dev.ServiceType;
                    // Service types not listed below leave blnRet unchanged for this device.
                    switch ((DeviceTypes)dType)
                    {
                        default:
                            //Do nothing
                            break;
                        case DeviceTypes.Http:
                            string strHttpUrl = Path.Combine(ExplorerHelper.CreateWebSrvUrlByDev(dev), photoPathName);
                            string localPath = Path.GetDirectoryName(localFullName);
                            // The Http path receives the target directory rather than the full
                            // file name, and false as its third argument.
                            blnRet = mHttpOper.HttpDownFile(strHttpUrl, localPath, false);
                            break;
                        case DeviceTypes.Https:
                            LogHelper.Instance.Error("https产品手册 暂未实现！！！");
                            break;
                        case DeviceTypes.AliYun:
                            TransferFileModel tFm = new TransferFileModel();
                            tFm.NewName = Path.GetFileName(photoPathName);
                            tFm.DestPath = Path.GetDirectoryName(localFullName);
                            // For the cloud-storage path IsOverride is false, unlike the queued
                            // downloads, which default to true.
                            tFm.IsOverride = false;
                            tFm.TransType = TransferType.Download;

                            var bkAcl = dev.BucketAcl;
                            // A private bucket gets a request URL built from the device id, the
                            // path and the long-time extension setting. Any other ACL uses the
                            // public service URL joined to the path with "/".
                            if (bkAcl == VarConstant.bucketAclPrivate)
                            {
                                string ext = CommonParamter.Instance.strOssExtLongTime;
                                tFm.SrcFullName = ExplorerHelper.CreateRequestAliyunUrl(dev.Id, photoPathName, ext);
                            }
                            else
                            {
                                string strUrl = ExplorerHelper.CreateAliyunWebSrvUrl(dev);
                                tFm.SrcFullName = strUrl + "/" + photoPathName;
                            }
                            tFm.FileName = Path.GetFileName(photoPathName);
                            blnRet = mHttpOper.HttpDownFile(tFm);
                            break;
                        case DeviceTypes.UcSql:
                            LogHelper.Instance.Error("UcSql 产品手册 暂未实现！！！");
                            break;
                    }
                    // Only the current device's result is checked. On success, the shared static
                    // path is what DownloadUuserPhotoHelper later reads.
                    if (blnRet)
                    {
                        ExplorerHelper.LocalPhotoFullName = localFullName;
                        break;
                    }
                }
                catch (Exception e)
                {
                    // A thrown exception counts as failure, and the loop moves on to the next
                    // device.
                    blnRet = false;
                    LogHelper.Instance.Error("download User Photo failed device type:" + dev.ServiceType + e);
                }
            }

            // The result is false when the device list is empty or when every device fails.
            return blnRet;
        }
    }
}
