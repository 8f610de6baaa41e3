namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// The file a transport moves now: where it goes, its size, the part size read at a time and
    /// how far it got.
    /// </summary>
    public class TransportFileState
    {
        public string CurrentPath { get; set; }

        public string CurrentName { get; set; }

        public long ReadFileSize { get; set; } = 8192;

        public long FileSize { get; set; }

        public long FinishPosition { get; set; }

        public bool IsDownSuccess { get; set; }
    }
}
