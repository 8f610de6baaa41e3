using System;
using SELMELIO.Logs;
using SELMELIO.Models;

namespace SELMELIO.SelvaRa.Common
{
    public static class TransferFileModelExtensions
    {
        /// <summary>
        /// Carries out a queued transfer on the calling worker: a download (TransType Download)
        /// or an upload, from Wait to Transing, then Completed or Failed, telling Notify
        /// at each change. Another worker that picks the same file waits for it and finds it done.
        /// True when this call carried the transfer out.
        /// </summary>
        public static bool TransFuncAsync(this TransferFileModel transFile)
        {
            lock (transFile.Locker)
            {
                if (transFile.TransState != TransferState.Wait && transFile.TransState != TransferState.Transing)
                    return false;
                transFile.TransState = TransferState.Transing;
                transFile.Notify?.Invoke(transFile);
                bool result;
                try
                {
                    var helper = new TransFileCommonHelper();
                    result = transFile.TransType == TransferType.Download
                        ? helper.DownloadFile(transFile, null)
                        : helper.UploadFile(transFile);
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("传输文件失败:" + transFile.FileName + " " + ex.Message);
                    result = false;
                }
                if (result)
                {
                    transFile.Progress = 100;
                    transFile.FinishedSize = transFile.FileSize;
                    transFile.TransSize = transFile.FileSize;
                    transFile.FinishedTime = DateTime.Now;
                }
                // Done is one state for both ways, the one the manager window counts as finished.
                transFile.TransState = result ? TransferState.传输完成 : TransferState.Failed;
                transFile.Notify?.Invoke(transFile);
                return true;
            }
        }
    }
}
