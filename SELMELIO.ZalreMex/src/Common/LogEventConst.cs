namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 资源下载
    /// </summary>
    public static class LogEventConst
    {
        public const string DirectDownload = "DirectDownload";
        /// <summary>
        /// The URL fills {0} as it is, with no escaping.
        /// </summary>
        public const string JMDownloadUrlParam = "url={0}";
    }
}
