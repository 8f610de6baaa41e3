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
        Deleted = 21,

        /// <summary>
        /// The names the upload/download manager window (lantevan.sdk.utility's
        /// DownloadResourcesWindow) gives the queue's states: a file in the queue shows as
        /// transferring until it is done, and pausing holds it back (TransferListHelper's
        /// SuspendTrans/ResumeTrans); waiting is a file set back before it is queued again.
        /// </summary>
        等待传输 = Registing,
        正在传输 = Wait,
        暂停 = Pause,
        停止 = Abort,
        传输完成 = Completed,
        已删除 = Deleted,

        /// <summary>
        /// The states of the reader's book download (lantevan.sdk.reader's TBDownloadOperate) and its transfer
        /// checks: nothing under way, running, suspended, cancelled or being cancelled, and done
        /// (with success or not).
        /// </summary>
        None = 22,
        Processing = 23,
        Suspend = 24,
        Cancel = 25,
        Cancelling = 26,
        Done = 27,
        Success = 28
    }
}
