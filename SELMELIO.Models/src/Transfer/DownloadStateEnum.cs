namespace SELMELIO.Models.Transfer
{
    /// <summary>
    /// Step of a textbook download.
    /// </summary>
    public enum DownloadStateEnum
    {
        /// <summary>
        /// Waiting; with IsStarted false the book is paused.
        /// </summary>
        Activiting,

        /// <summary>
        /// Confirmed for download and queued or running.
        /// </summary>
        Confirmed
    }
}
