using System;
using System.Net;
using System.Threading;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;

namespace SELMELIO.SelvaRa.Transfer
{
    /// <summary>
    /// Carries out one job of a transfer list.
    /// </summary>
    internal class FileTransferWorker
    {
        /// <summary>
        /// How often a running download looks at the list's pause and abort.
        /// </summary>
        private const int WatchInterval = 200;

        /// <summary>
        /// Downloads the job's server file (UrlPathName on its device's server) into DestPath
        /// through the SDK's transfer helper, tried twice. The list's pause holds the job (Pause)
        /// until it is resumed, then it goes on; its abort ends the job as Canceled.
        /// </summary>
        public void Download(TransferFileModel transFile, Func<bool> isPaused, Func<bool> isAborted)
        {
            for (int attempt = 0; attempt < 2; attempt++)
            {
                var transInfo = new TransportInfo();
                bool isDone = false;
                using (new Timer(_ =>
                {
                    transInfo.TransferPauseRequested = isPaused();
                    transInfo.TransferCancelled = isAborted();
                }, null, 0, WatchInterval))
                {
                    try
                    {
                        isDone = new TransFileCommonHelper().DownloadFile(transFile, transInfo);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Instance.Error("Download " + transFile.UrlPathName + ": " + ex.Message);
                    }
                }
                if (isDone)
                {
                    transFile.FinishedSize = transFile.FileSize;
                    transFile.TransState = TransferState.Completed;
                    return;
                }
                if (isPaused() && !isAborted())
                {
                    transFile.TransState = TransferState.Pause;
                    while (isPaused() && !isAborted())
                    {
                        Thread.Sleep(WatchInterval);
                    }
                    transFile.TransState = TransferState.Transfering;
                    // A pause is not a failed try.
                    attempt--;
                }
                if (isAborted())
                {
                    transFile.TransState = TransferState.Canceled;
                    return;
                }
            }
            transFile.TransState = TransferState.Failed;
        }

        /// <summary>
        /// Posts the job's local file (SrcFullName) to its server address (UrlPathName).
        /// </summary>
        public void Upload(TransferFileModel transFile)
        {
            try
            {
                using (WebClient client = new WebClient())
                    client.UploadFile(transFile.UrlPathName, transFile.SrcFullName);
                transFile.FinishedSize = transFile.FileSize;
                transFile.TransState = TransferState.Completed;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("Upload " + transFile.SrcFullName + ": " + ex.Message);
                transFile.TransState = TransferState.Failed;
            }
        }
    }
}
