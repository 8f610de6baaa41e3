namespace lantevan.sdk.transfer
{
    internal static class ShareConstants
    {
        /// <summary>
        /// The flags of a stored chapter record (TransferTextbookModel.TBDownloadChapters).
        /// </summary>
        public const string ConstStrIsChecked = "1";
        public const string ConstStrIsNotChecked = "0";
    }
}
