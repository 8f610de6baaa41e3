using System;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// Progress of a download: its state, address, bytes so far and in all.
    /// </summary>
    public class TransportFileEventArgs : EventArgs
    {
        public int Status { get; set; }

        public string DownLoadUrl { get; set; }

        public long DownloadExistSize { get; set; }

        public long DownloadAllSize { get; set; }
    }
}
