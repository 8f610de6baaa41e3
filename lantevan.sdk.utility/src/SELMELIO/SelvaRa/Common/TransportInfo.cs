using SELMELIO.Models;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// The state of one transport: its file, its state and the requests to pause or cancel it, and
    /// the Last-Modified/ETag of its server copy.
    /// </summary>
    public class TransportInfo
    {
        public string Id { get; set; }

        public TransportFileState CurrentFileState { get; } = new TransportFileState();

        public TransferState TransferState { get; set; } = TransferState.UnStarted;

        public TransferServerState ServerState { get; set; }

        public bool TransferPauseRequested { get; set; }

        public bool TransferCancelled { get; set; }

        /// <summary>
        /// Started by the user rather than by an automatic update.
        /// </summary>
        public bool IsManual { get; set; }

        public string LastWriteTime { get; set; }

        public string ETag { get; set; }

        public static TransportInfo GenerateNewTransportInfo(string id)
        {
            return new TransportInfo { Id = id };
        }
    }
}
