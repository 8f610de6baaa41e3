namespace SELMELIO.Models.Transfer
{
    /// <summary>
    /// How a textbook came onto this machine.
    /// </summary>
    public enum DownloadTypeEnum
    {
        /// <summary>
        /// Its files were downloaded from the server.
        /// </summary>
        URLDownload = 1
    }
}
