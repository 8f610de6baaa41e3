/*
 * Builds TransferFileModel objects for uploads. It either queues them on its own
 * TransferListHelper, which has one worker so queued uploads run one after another, or uploads
 * them on the caller's thread. Queued uploads report only through TransferList's callbacks.
 * SyncUploadFile goes through TransferListHelper.UploadFileFunc and tries every device for the
 * upload flag. The photo and resource methods call UploadFile against a single device.
 */
using System;
using System.Collections.Generic;
using SELMELIO.Enums;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Paramter;
using System.IO;
using SELMELIO.Logs;
using SELMELIO.ZalreMex.Enums;

namespace SELMELIO.ZalreMex.Common
{
    public class UpLoadHelper
    {
        /// <summary>
        /// Replacing this after files are queued leaves those files on the old instance and its
        /// callbacks.
        /// </summary>
        public TransferListHelper TransferList { get; set; }

        //系统助手类对象
        private HttpHelper mHttpOper;
        /// <summary>
        /// Supplies the devices used by UploadResFile.
        /// </summary>
        private LoginHelper mLoginOper;

        public UpLoadHelper()
        {
            mHttpOper = new HttpHelper();
            mLoginOper = new LoginHelper();
            // A limit of one worker makes queued uploads run one at a time, in the order they were
            // queued.
            TransferList = new TransferListHelper(1);
        }

        /// <summary>
        /// Returns at once; userRm must not be null, since its size, title and format are copied.
        /// </summary>
        public void UpLoadFile(string fileUrl, string filePath, UserResourceModel userRm, bool isOverride = true)
        {
            TransferFileModel transFileMdl = new TransferFileModel();
            transFileMdl.UserRm = userRm;
            transFileMdl.FileSize = userRm.FileSize;
            transFileMdl.Title = userRm.Title;
            transFileMdl.DeviceFlag = DeviceFlags.UploadFlag;
            transFileMdl.SrcFullName = fileUrl;
            transFileMdl.FileName = Path.GetFileName(fileUrl);
            transFileMdl.UploadSubjoinPath = filePath;
            transFileMdl.IsOverride = isOverride;
            transFileMdl.TransType = TransferType.Upload;
            transFileMdl.TransState = TransferState.Waiting;
            transFileMdl.FileFormat = userRm.FileFormat;
            TransferList.StartTrans(transFileMdl);
        }

        /// <summary>
        /// Same as the overload above, but without a UserRm, size, title or format on the model.
        /// </summary>
        public void UpLoadFile(string fileUrl, string filePath, bool isOverride = true)
        {
            TransferFileModel transFileMdl = new TransferFileModel();
            transFileMdl.DeviceFlag = DeviceFlags.UploadFlag;
            transFileMdl.SrcFullName = fileUrl;
            transFileMdl.FileName = Path.GetFileName(fileUrl);
            transFileMdl.UploadSubjoinPath = filePath;
            transFileMdl.IsOverride = isOverride;
            transFileMdl.TransType = TransferType.Upload;
            TransferList.StartTrans(transFileMdl);
        }

        /// <summary>
        /// Blocks the caller and bypasses the queue, so no callbacks fire and the finish poller is
        /// not started.
        /// </summary>
        public bool SyncUploadFile(string fileUrl, string filePath, bool isOverride=true)
        {
            TransferFileModel transFileMdl = new TransferFileModel();
            transFileMdl.DeviceFlag = DeviceFlags.UploadFlag;
            transFileMdl.SrcFullName = fileUrl;
            transFileMdl.FileName = Path.GetFileName(fileUrl);
            transFileMdl.UploadSubjoinPath = filePath;
            transFileMdl.IsOverride = isOverride;
            transFileMdl.TransType = TransferType.Upload;
            bool isUploaded = TransferList.UploadFileFunc(transFileMdl);
            if (isUploaded)
            {
                transFileMdl.TransState = TransferState.Completed;
                return isUploaded;
            }
            transFileMdl.TransState = TransferState.Failed;
            return isUploaded;
        }

        /// <summary>
        /// An empty destName makes UploadFile fall back to the source file name; no DeviceFlag is
        /// set because the device comes from GetResUploadDevice.
        /// </summary>
        public bool UploadUserPhoto(string srcFile, string destPath, string destName="")
        {
            TransferFileModel transFileMdl = new TransferFileModel();
            transFileMdl.SrcFullName = srcFile;
            transFileMdl.UploadSubjoinPath = destPath;
            transFileMdl.FileName = Path.GetFileName(srcFile);
            transFileMdl.NewName = destName;
            return UploadResFile(transFileMdl);
        }

        public bool UploadResFile(TransferFileModel transFileMdl)
        {
            // A null or empty device list fails at once, without logging.
            List<DeviceModel> resDevs = mLoginOper.GetResUploadDevice();
            if (resDevs == null || resDevs.Count < 1)
            {
                return false;
            }
            // Only the first device is tried, unlike UploadFileFunc, which walks the whole list.
            DeviceModel userResDev = resDevs[0];
            bool isUploaded = UploadFile(transFileMdl, userResDev);
            if (isUploaded)
            {
                transFileMdl.TransState = TransferState.Completed;
            }
            else
            {
                transFileMdl.TransState = TransferState.Failed;
                // FinishedSize is reset to 0 on failure.
                transFileMdl.FinishedSize = 0;
            }
            return isUploaded;
        }

        /// <summary>
        /// The caller picks the device, so GetResUploadDevice is not consulted.
        /// </summary>
        public bool UploadUserPhotoActivity(string srcFile, string destPath, string destName,DeviceModel dev)
        {
            TransferFileModel transFileMdl = new TransferFileModel();
            transFileMdl.SrcFullName = srcFile;

            transFileMdl.UploadSubjoinPath = destPath;
            transFileMdl.FileName = Path.GetFileName(srcFile);
            transFileMdl.NewName = destName;

            bool isUploaded = UploadFile(transFileMdl, dev);
            if (isUploaded)
            {
                transFileMdl.TransState = TransferState.Completed;
            }
            else
            {
                transFileMdl.TransState = TransferState.Failed;
                transFileMdl.FinishedSize = 0;
            }

            return isUploaded;
        }

        /// <summary>
        /// Tries the one given device; the Aliyun and FileServer types only log and return false.
        /// </summary>
        public bool UploadFile(TransferFileModel transFileMdl, DeviceModel dev)
        {
            bool ok = false;
            try
            {
                switch (dev.ServiceType)
                {
                    case (int)EnumServiceType.WebServer:
                        transFileMdl.DestPath = ExplorerHelper.CreateWebSrvUrlByDev(dev);
                        try
                        {
                            ok = mHttpOper.HttpPostFile(transFileMdl, 1024);
                        }
                        catch (Exception)
                        {
                            // This inner failure is not logged; only exceptions from the other
                            // cases reach the outer handler.
                            ok = false;
                        }
                        break;

                    case (int)EnumServiceType.Aliyun:
                        LogHelper.Instance.Error("资源文件格式不正确");
                        break;

                    case (int)EnumServiceType.Other_FTP:
                        // NewName is the remote name. Example: destPath "\photo", an empty NewName
                        // and FileName "me.jpg" give "\photo\me.jpg", which is sent as
                        // "photo\me.jpg".
                        if (string.IsNullOrEmpty(transFileMdl.NewName))
                        {
                            transFileMdl.NewName = transFileMdl.FileName;
                        }
                        string sourcePath = Path.Combine(transFileMdl.UploadSubjoinPath, transFileMdl.NewName);
                        if (sourcePath.StartsWith(@"\") || sourcePath.StartsWith("/"))
                        {
                            sourcePath = sourcePath.Substring(1);
                        }
                        EnumAppType appType = EnumAppType.PEPSCHOOL;//应用类型
                        var result = ExplorerHelper.GetAliyunUploadUrl
                            (ExplorerHelper.CreateRequestAliyunUrl(dev.Id, sourcePath, appType.ToString()));
                        string strUploadUrl = string.Empty;
                        // Only this result code leads to the PUT; any other result, or null,
                        // returns false.
                        if (result != null && result._APP_RESULT_OPT_CODE == "10000")
                        {
                            strUploadUrl = result.RESULT_URL;
                            transFileMdl.DestFullName = strUploadUrl;
                            transFileMdl.RegName =CommonParamter.Instance.LoginUserName;
                            ok = mHttpOper.AliyunPutFile(transFileMdl);
                        }
                        break;

                    case (int)EnumServiceType.FileServer:
                        LogHelper.Instance.Error("红丫丫资源不支持上传");
                        break;
                }

            }
            catch (Exception)
            {
                ok = false;
                LogHelper.Instance.Error("传输文件失败：" + transFileMdl.UrlPathName);
            }
            return ok;

        }
    }
}
