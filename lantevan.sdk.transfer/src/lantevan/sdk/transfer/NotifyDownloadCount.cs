namespace lantevan.sdk.transfer
{
    /// <summary>
    /// Tells the front end that a book finished downloading, so the count of finished books changed.
    /// </summary>
    public delegate void NotifyDownloadCount();
}
