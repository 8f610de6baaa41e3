namespace lantevan.sdk.transfer
{
    /// <summary>
    /// Kind of a download message.
    /// </summary>
    public enum DownloadMsgEnum
    {
        Error,
        OverCount,
        Pause
    }
}
