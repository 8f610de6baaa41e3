namespace lantevan.sdk.reader.View.Controls
{
    /// <summary>
    /// A book's download status, as a toast reports it.
    /// </summary>
    public enum DownloadStatus
    {
        Success
    }
}
