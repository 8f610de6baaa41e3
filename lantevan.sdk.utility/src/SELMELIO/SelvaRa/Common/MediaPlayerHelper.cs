using SELMELIO.HttpProxy;
using SELMELIO.HttpProxy.Bootstrap;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// The players' access to protected media: the local proxy (SELMELIO.HttpProxy) that serves a
    /// protected file decrypted, the one the players share.
    /// </summary>
    public static class MediaPlayerHelper
    {
        public static HttpProxyManager ResProxy
        {
            get { return HttpProxyServer.Manager; }
        }

        /// <summary>The proxy's url that plays the (protected) file or url decrypted.</summary>
        public static string GetDecryptedUrl(string url)
        {
            return ResProxy.CreateProxyUrl(new HttpProxyParas { Src = url });
        }
    }
}
