namespace lantevan.sdk.reader.View.Controls
{
    /// <summary>
    /// Work handed to the UI thread.
    /// </summary>
    public delegate void UIDispatcherHandler();
}
