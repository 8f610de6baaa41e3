namespace lantevan.sdk.reader.View
{
    /// <summary>Asks the host to open a resource (by id) after it was synced from the preview window.</summary>
    public delegate void OpenSyncResDelegate(string resId);
}
