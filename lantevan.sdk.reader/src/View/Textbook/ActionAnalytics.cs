namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// Usage-tracking action ids of the reader's hot zones, package import and user-resource sync.
    /// </summary>
    public static class ActionAnalytics
    {
        public const string OPEN_HOT_ZONE = "jx200057";
        public const string CLOSE_HOT_ZONE = "jx200058";
        public const string IMPORT_FINISH = "jx200059";
        public const string SYNC_BOOK_DOWNLOAD_USERRESOURCE = "jx200060";
    }
}
