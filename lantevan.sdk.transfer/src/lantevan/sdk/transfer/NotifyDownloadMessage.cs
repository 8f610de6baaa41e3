namespace lantevan.sdk.transfer
{
    /// <summary>
    /// Gives the front end a message about a book's download.
    /// </summary>
    public delegate void NotifyDownloadMessage(string tbId, string msg, DownloadMsgEnum downloadMsgEnum);
}
