/*
 * Gives the process one media player factory and one HTTP proxy manager, each built on first use
 * through Lazy. CreateMedia uses the scheme of the URL to pick which kind of media the factory
 * creates.
 */
using System;
using Declarations;
using Declarations.Media;
using SELMELIO.HttpProxy.Bootstrap;

namespace SELMELIO.ZalreMex.Common
{
    class MediaPlayerHelper
    {
        static readonly Lazy<MediaPlayerFactory> mFactory = new Lazy<MediaPlayerFactory>();
        static readonly Lazy<HttpProxyManager> mProxy = new Lazy<HttpProxyManager>(() => new HttpProxyManager(new CacheSetting()));

        private MediaPlayerHelper()
        {
        }

        public static IMediaPlayerFactory PlayerFactory
        {
            get { return mFactory.Value; }
        }

        public static HttpProxyManager ResProxy
        {
            get { return mProxy.Value; }
        }

        public static IMedia CreateMedia(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }

            if (url.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase)
            || url.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
            {
                return PlayerFactory.CreateMedia<IMedia>(url);
            }
            else
            {
                return PlayerFactory.CreateMedia<IMediaFromFile>(url);
            }
        }
    }
}
