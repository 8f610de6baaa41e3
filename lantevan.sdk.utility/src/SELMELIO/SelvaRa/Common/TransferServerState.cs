namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// What is known of the server side of a transfer.
    /// </summary>
    public enum TransferServerState
    {
        Unknown,
        Ready,
        Busy
    }
}
