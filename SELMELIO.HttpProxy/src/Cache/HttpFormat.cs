namespace SELMELIO.HttpProxy.Cache
{
    /// <summary>
    /// 缓存源的格式
    /// </summary>
    static class HttpFormat
    {
        public const string HTTP = "HTTP";

        /// <summary>
        /// HandleM3u8 redirects to Src only for entries in this format.
        /// </summary>
        public const string FILE = "FILE";

        public const string M3U8 = "M3U8";
    }
}
