namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// This is the callback signature for file-transfer notifications, carrying
    /// TransportFileEventArgs.
    /// </summary>
    public delegate void TransportFileHandler(object sender, TransportFileEventArgs e);
}
