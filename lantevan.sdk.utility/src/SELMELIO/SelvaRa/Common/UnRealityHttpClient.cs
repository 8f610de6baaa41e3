using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// The SDK's HTTP client: headers, timeout and base address of one client, GET and POST.
    /// </summary>
    public abstract class UnRealityHttpClient : IDisposable
    {
        public abstract HttpRequestHeaders DefaultRequestHeaders { get; }

        public abstract TimeSpan Timeout { get; set; }

        public abstract Uri BaseAddress { get; set; }

        public abstract Task<HttpResponseMessageUnReality> GetAsync(string url);

        public abstract Task<HttpResponseMessageUnReality> PostAsync(string url, HttpContent content);

        public abstract void Dispose();
    }
}
