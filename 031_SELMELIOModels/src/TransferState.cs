namespace SELMELIO.Models
{
    public enum TransferState
    {
        /// <summary>
        /// UnStarted is 0, so a default TransferState reads as not started.
        /// </summary>
        UnStarted = 0,

        Uploading = 1,
        Downloading = 2,
        Pause = 3,
        Abort = 4,
        Completed = 5,
        Failed = 6,

        /// <summary>
        /// The states of the SelvaRa transfer list (lantevan.sdk.transfer's TransFileList): added
        /// to the list, waiting for a worker, transferring, and cancelled while waiting.
        /// </summary>
        Related = 7,
        Waiting = 8,
        Transfering = 9,
        Canceled = 10
    }
}
