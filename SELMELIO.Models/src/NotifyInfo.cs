namespace SELMELIO.Models
{
    /// <summary>
    /// Tells of a change to a queued file transfer.
    /// </summary>
    public delegate void NotifyInfo(TransferFileModel transFile);
}
