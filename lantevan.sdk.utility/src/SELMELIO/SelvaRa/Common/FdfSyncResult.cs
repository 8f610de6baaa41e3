namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// The result of syncing a book's FDF data (TransFileCommonHelper.Sync2019FdfData).
    /// </summary>
    public class FdfSyncResult
    {
        /// <summary>
        /// The server copy's download was cancelled.
        /// </summary>
        public bool IsCancel { get; set; }

        /// <summary>
        /// The FDF data could be had: from the server when asked for, else from the local copy.
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// FdfContent holds the book's FDF data (empty for a book without annotations).
        /// </summary>
        public bool IsSucceedCombineFdf { get; set; }

        public string FdfContent { get; set; }
    }
}
