namespace lantevan.sdk.reader.Transfer
{
    /// <summary>
    /// Why a textbook download stands still; stored with the download row when it is paused.
    /// </summary>
    public enum TransferPauseState
    {
        None = 0,
        PausedByUser = 1
    }
}
