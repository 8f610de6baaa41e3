using System;
using System.Net;
using SELMELIO.Logs;
using SELMELIO.Models;

namespace SELMELIO.SelvaRa.Transfer
{
    /// <summary>
    /// Carries out one job of a transfer list.
    /// </summary>
    internal class FileTransferWorker
    {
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
