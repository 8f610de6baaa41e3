using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// UnRealityHttpClient over System.Net.Http: follows redirects when asked, tries a request
    /// again up to retryCount times when it fails to connect, and uses the system proxy when asked.
    /// </summary>
    public class HttpClientUnReality : UnRealityHttpClient
    {
        private readonly HttpClient mClient;
        private readonly int mRetryCount;

        public HttpClientUnReality(bool allowAutoRedirect, int retryCount = 0, bool useProxy = true)
        {
            // A negative retry count is treated as 0, which means a single attempt.
            mRetryCount = Math.Max(0, retryCount);
            // The handler decompresses gzip and deflate replies, so callers read plain bodies.
            var handler = new HttpClientHandler
            {
                AllowAutoRedirect = allowAutoRedirect,
                UseProxy = useProxy,
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };
            mClient = new HttpClient(handler);
            // TryAddWithoutValidation adds the agent string without the header parser checking its
            // format.
            mClient.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", HttpHelper.USER_AGENT);
        }

        public override HttpRequestHeaders DefaultRequestHeaders => mClient.DefaultRequestHeaders;

        public override TimeSpan Timeout
        {
            get { return mClient.Timeout; }
            set { mClient.Timeout = value; }
        }

        public override Uri BaseAddress
        {
            get { return mClient.BaseAddress; }
            set { mClient.BaseAddress = value; }
        }

        public override Task<HttpResponseMessageUnReality> GetAsync(string url)
        {
            return SendAsync(() => mClient.GetAsync(url));
        }

        public override Task<HttpResponseMessageUnReality> PostAsync(string url, HttpContent content)
        {
            return SendAsync(() => mClient.PostAsync(url, content));
        }

        private async Task<HttpResponseMessageUnReality> SendAsync(Func<Task<HttpResponseMessage>> send)
        {
            // With retryCount n there are at most n + 1 attempts, made back to back with no delay.
            // Only HttpRequestException is retried, and the last one propagates to the caller.
            for (int i = 0; ; i++)
            {
                try
                {
                    return new HttpResponseMessageUnReality(await send().ConfigureAwait(false));
                }
                catch (HttpRequestException) when (i < mRetryCount)
                {
                }
            }
        }

        /// <summary>
        /// Disposing the client also disposes the handler it was built with. This instance cannot
        /// send afterwards.
        /// </summary>
        public override void Dispose()
        {
            mClient.Dispose();
        }
    }
}
