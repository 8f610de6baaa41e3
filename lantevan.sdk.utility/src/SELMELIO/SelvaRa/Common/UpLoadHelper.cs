/*
 * Builds upload transfers that send a local file to the main device at Hci_Client.IpAddress, with
 * the destination on a computer. The two UpLoadFile overloads hand the transfer to a shared
 * TransferListHelper queue and return at once; progress and results come later through that
 * queue's callbacks. UploadUserPhoto, UploadFile2 and UploadFile3 skip the queue: each runs one
 * transfer on its own TransFileCommonHelper and blocks until its thread ends. They report success
 * only when the file's state is Uploaded.
 */
using SELMELIO.HttpProxy;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Utilities;
using System;
using System.IO;

namespace SELMELIO.SelvaRa.Common
{
    public class UpLoadHelper
    {
        private static readonly TransFileCommonHelper transHelper = new TransFileCommonHelper();
        /// <summary>
        /// Each UpLoadHelper starts its own queue on construction, with three background worker
        /// threads polling the list. Replacing it through the setter sends later uploads to the new
        /// queue, while files already queued stay on the old one.
        /// </summary>
        private TransferListHelper transferList = new TransferListHelper(3);
        public TransferListHelper TransferList { get => transferList; set => transferList = value; }


        /// <summary>
        /// Only the file name of filePath is kept. For example, fileUrl "Docs" and filePath
        /// "C:\tmp\a.txt" give the destination "Docs\a.txt". FileInfo does not need the file to
        /// exist at this point.
        /// </summary>
        public void UpLoadFile(string filePath, string fileUrl, UserResourceModel userRm, bool isOverride = true, NotifyInfo notifyChange = null)
        {
            FileInfo fileSourse = new FileInfo(filePath);
            var fileName = fileSourse.Name;

            var destPath = string.Format(@"{0}\{1}", fileUrl, fileName);

            TransferFileModel transFile = new TransferFileModel();
            transFile.TransFlags = DeviceFlags.Main_Device;
            transFile.IsDest = true;
            transFile.IpAddress = Hci_Client.IpAddress;
            transFile.SourceFilePath = fileSourse.FullName;
            transFile.FullDestFilePath = destPath;
            transFile.IsPush = false;
            transFile.IsSync = false;
            transFile.TransDetailInfo.InitializeFileInfo(transFile.SourceFilePath, transFile.FullDestFilePath);
            transFile.Notify = notifyChange;
            transFile.IsNeedOverride = isOverride;
            transFile.DestDeviceType = DeviceType.COMPUTER;
            // The resource goes with the file: the finished upload saves it to the server, and
            // the manager window finds the file by the resource's id.
            transFile.UserRm = userRm;
            // A null resource leaves ResId null.
            transFile.ResId = userRm?.ID;

            // StartTrans overwrites this Registing state with Wait, so the file enters the queue
            // as waiting, with type UserTrans.
            transFile.TransDetailInfo.InitializeTypeAndState(TransferType.UserTrans, TransferState.Registing);

            // The call returns before any data moves. TransferList reports each file's result on a
            // worker thread and reports the end of all work on the UI thread.
            TransferList.StartTrans(transFile);
        }
        /// <summary>
        /// Same queued upload as above, but with no change notifier and no user resource, so
        /// nothing is saved to the server by id.
        /// </summary>
        public void UpLoadFile(string filePath, string fileUrl, bool isOverride = true)
        {
            FileInfo fileSourse = new FileInfo(filePath);
            var fileName = fileSourse.Name;

            var destPath = string.Format(@"{0}\{1}", fileUrl, fileName);

            TransferFileModel transFile = new TransferFileModel();
            transFile.TransFlags = DeviceFlags.Main_Device;
            transFile.IsDest = true;
            transFile.IpAddress = Hci_Client.IpAddress;
            transFile.SourceFilePath = fileSourse.FullName;
            transFile.FullDestFilePath = destPath;
            transFile.IsPush = false;
            transFile.IsSync = false;
            transFile.TransDetailInfo.InitializeFileInfo(transFile.SourceFilePath, transFile.FullDestFilePath);
            transFile.IsNeedOverride = isOverride;
            transFile.DestDeviceType = DeviceType.COMPUTER;
            transFile.TransDetailInfo.InitializeTypeAndState(TransferType.UserTrans, TransferState.Registing);

            TransferList.StartTrans(transFile);
        }

        public bool UploadUserPhoto(string srcFile, string destPath, string destName = "", DeviceModel device = null)
        {
            try
            {
                var destFileName = string.Format(@"{0}\{1}.jpg", destPath, destName);
                TransferFileModel transFile = new TransferFileModel();
                transFile.TransFlags = DeviceFlags.Main_Device;
                transFile.IsDest = true;
                transFile.IpAddress = Hci_Client.IpAddress;
                transFile.SourceFilePath = srcFile;
                transFile.FullDestFilePath = destFileName;
                transFile.IsPush = false;
                transFile.IsSync = false;
                transFile.DestDeviceType = DeviceType.COMPUTER;
                transFile.TransDetailInfo.InitializeFileInfo(transFile.SourceFilePath, transFile.FullDestFilePath);

                transFile.TransDetailInfo.InitializeTypeAndState(SELMELIO.Models.TransferType.UserPhotoTrans, SELMELIO.Models.TransferState.Registing);

                // A new helper per call with a fresh id from SequenceIdHelper, so this upload runs
                // apart from the TransferList queue and its worker threads.
                var transHelper = new TransFileCommonHelper();
                transHelper.DevId = SequenceIdHelper.GetId();
                var downLoadThread = transHelper.UploadFileWithDest(transFile);
                // Join blocks the caller until the transfer thread ends; true when the file was
                // uploaded.
                downLoadThread.Join();
                // Any other final state, such as a failed transfer, returns false.
                return transFile.TransState == SELMELIO.Models.TransferState.Uploaded;
            }
            catch (Exception ex)
            {
                // Errors are logged and end in false, so the caller cannot tell an exception from
                // a transfer that did not finish as Uploaded.
                Log.WriteLog("上传列表图片失败： " + ex.Message);
            }

            return false;
        }


        /// <summary>
        /// Like UploadUserPhoto, but destName is used exactly as given with no extension added. An
        /// empty destName leaves a path ending in a backslash.
        /// </summary>
        public bool UploadFile2(string srcFile, string destPath, string destName = "", DeviceModel device = null)
        {
            try
            {
                var destFileName = string.Format(@"{0}\{1}", destPath, destName);
                TransferFileModel transFile = new TransferFileModel();
                transFile.TransFlags = DeviceFlags.Main_Device;
                transFile.IsDest = true;
                transFile.IpAddress = Hci_Client.IpAddress;
                transFile.SourceFilePath = srcFile;
                transFile.FullDestFilePath = destFileName;
                transFile.IsPush = false;
                transFile.IsSync = false;
                transFile.DestDeviceType = DeviceType.COMPUTER;
                transFile.TransDetailInfo.InitializeFileInfo(transFile.SourceFilePath, transFile.FullDestFilePath);

                // This general upload is still registered with the UserPhotoTrans type.
                transFile.TransDetailInfo.InitializeTypeAndState(SELMELIO.Models.TransferType.UserPhotoTrans, SELMELIO.Models.TransferState.Registing);

                var transHelper = new TransFileCommonHelper();
                transHelper.DevId = SequenceIdHelper.GetId();
                var downLoadThread = transHelper.UploadFileWithDest(transFile);
                downLoadThread.Join();
                return transFile.TransState == SELMELIO.Models.TransferState.Uploaded;
            }
            catch (Exception ex)
            {
                Log.WriteLog("上传列表图片失败： " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Returns (true, "") when the file was uploaded, (false, "") when it was not, and
        /// (false, exception message) on an error so the caller can show the reason.
        /// </summary>
        public Tuple<bool, string> UploadFile3(string srcFile, string destPath, string destName = "", DeviceModel device = null)
        {
            // result stays false. Only the error path returns it, so a caught exception always
            // yields false.
            bool result = false;
            string msgLog = "";
            try
            {
                var destFileName = string.Format(@"{0}\{1}", destPath, destName);
                TransferFileModel transFile = new TransferFileModel();
                transFile.TransFlags = DeviceFlags.Main_Device;
                transFile.IsDest = true;
                transFile.IpAddress = Hci_Client.IpAddress;
                transFile.SourceFilePath = srcFile;
                transFile.FullDestFilePath = destFileName;
                transFile.IsPush = false;
                transFile.IsSync = false;
                transFile.DestDeviceType = DeviceType.COMPUTER;
                transFile.TransDetailInfo.InitializeFileInfo(transFile.SourceFilePath, transFile.FullDestFilePath);

                transFile.TransDetailInfo.InitializeTypeAndState(SELMELIO.Models.TransferType.UserPhotoTrans, SELMELIO.Models.TransferState.Registing);

                var transHelper = new TransFileCommonHelper();
                transHelper.DevId = SequenceIdHelper.GetId();
                var downLoadThread = transHelper.UploadFileWithDest(transFile);
                downLoadThread.Join();
                // On this path msgLog is still empty, so the message only carries text when an
                // exception occurred.
                return new Tuple<bool, string>(transFile.TransState == SELMELIO.Models.TransferState.Uploaded, msgLog);
            }
            catch (Exception ex)
            {
                Log.WriteLog("上传列表图片失败： " + ex.Message);
                // The exception text is both logged and handed back to the caller.
                msgLog = ex.Message;
                return new Tuple<bool, string>(result, msgLog);
            }
        }
    }
}
