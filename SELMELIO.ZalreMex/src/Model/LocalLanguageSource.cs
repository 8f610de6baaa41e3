namespace SELMELIO.ZalreMex.Model
{
    /// <summary>
    /// 教材下载的提示文字
    /// </summary>
    public static class LocalLanguageSource
    {
        public const string Tip = "提示";
        public const string Retry = "重试";
        public const string TextBook = "教材有";
        public const string TextBookDownloadFailedRetry = "教材下载失败，是否重试？";
        /// <summary>
        /// Starts mid-sentence, so it only reads right after a count of files.
        /// </summary>
        public const string TextBookDownloadFailedRetry2 = "个文件下载失败，是否重试？";
    }
}
