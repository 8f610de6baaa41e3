namespace lantevan.sdk.transfer
{
    /// <summary>
    /// Gives the front end a book's download progress in percent.
    /// </summary>
    public delegate void NotifyDownloadProgress(string tbId, int progress);
}
