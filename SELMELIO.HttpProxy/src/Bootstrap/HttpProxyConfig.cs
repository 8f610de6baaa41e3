namespace SELMELIO.HttpProxy.Bootstrap
{
    /// <summary>
    /// 代理服务的地址
    /// </summary>
    static class HttpProxyConfig
    {
        /// <summary>
        /// 代理服务的Url前缀，如 http://127.0.0.1:30510/
        /// </summary>
        internal static string WorkingHost { get; set; }

        /// <summary>
        /// Null until set; the HttpProxyManager constructor that takes a CacheSetting sets it.
        /// </summary>
        public static string GetWorkingHost()
        {
            return WorkingHost;
        }

        /// <summary>
        /// M3u8生成的本地播放列表(相对缓存目录和服务地址)
        /// </summary>
        public static string GetM3u8File(string id)
        {
            // An id "abc" gives "m3u8/abc/index.m3u8".
            return "m3u8/" + id + "/index.m3u8";
        }
    }
}
