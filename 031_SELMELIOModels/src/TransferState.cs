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
        Canceled = 10,

        /// <summary>
        /// The states lantevan.sdk.utility's transfers use: a transport's progress (HttpHelper)
        /// and an upload's life in the SelvaRa queue (TransferListHelper), registered, waiting for
        /// a worker, transferring, then uploaded, edited or deleted.
        /// </summary>
        Preparing = 11,
        pendingResult = 12,
        InProgress = 13,
        Paused = 14,
        Cancelled = 15,
        Registing = 16,
        Wait = 17,
        Transing = 18,
        Uploaded = 19,
        Edited = 20,
        Deleted = 21
    }
}
