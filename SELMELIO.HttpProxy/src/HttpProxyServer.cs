using System;
using SELMELIO.HttpProxy.Bootstrap;

namespace SELMELIO.HttpProxy
{
    /// <summary>
    /// The proxy the players reach resources through: one HttpProxyManager with the default cache
    /// settings, started on first use.
    /// </summary>
    public static class HttpProxyServer
    {
        private static readonly Lazy<HttpProxyManager> mManager =
            new Lazy<HttpProxyManager>(() => new HttpProxyManager(new CacheSetting()));

        public static HttpProxyManager Manager
        {
            get { return mManager.Value; }
        }

        /// <summary>
        /// The proxy address of a resource address; an empty one stays as it is.
        /// </summary>
        public static string GetAccessServerUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return url;
            }
            return mManager.Value.CreateProxyUrl(new HttpProxyParas { Src = url });
        }
    }
}
