using System;

namespace Student.Util.Download.Entity
{
    public class DownloadUploadCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// BookObjectWork sets Error to the exception message only on failure.
        /// </summary>
        public DownloadUploadCompleteState State { get; set; }

        /// <summary>
        /// Why it failed.
        /// </summary>
        public string Error { get; set; }
    }
}
