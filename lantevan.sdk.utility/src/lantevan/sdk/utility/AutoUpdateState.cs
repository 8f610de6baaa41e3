namespace lantevan.sdk.utility
{
    /// <summary>
    /// States an update or login window reports in a StateChanged message.
    /// </summary>
    public enum AutoUpdateState
    {
        Opened,
        Closed
    }
}
