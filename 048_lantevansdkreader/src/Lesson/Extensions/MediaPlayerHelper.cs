using System;
using SELMELIO.HttpProxy.Bootstrap;

namespace lantevan.sdk.reader.Lesson.Extensions
{
    /// <summary>
    /// Plays protected media through the local media proxy (SELMELIO.HttpProxy), which serves a
    /// protected file decrypted as it streams it.
    /// </summary>
    public static class MediaPlayerHelper
    {
        /// <summary>Created on first use and shared by all callers.</summary>
        private static readonly Lazy<HttpProxyManager> mProxy = new Lazy<HttpProxyManager>(() => new HttpProxyManager(new CacheSetting()));

        /// <summary>The proxy address that serves the (protected) local file decrypted.</summary>
        public static string GetDecryptedUrl(string file)
        {
            return mProxy.Value.CreateProxyUrl(new HttpProxyParas { Src = file });
        }
    }
}
