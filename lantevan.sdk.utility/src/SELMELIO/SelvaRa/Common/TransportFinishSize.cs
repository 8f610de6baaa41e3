namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// Progress of a transfer: its key (address or cache name), bytes done and in all.
    /// </summary>
    public delegate void TransportFinishSize(string key, long finishedSize, long totalSize);
}
