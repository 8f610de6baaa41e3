using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// A reply of UnRealityHttpClient: status, headers and body.
    /// </summary>
    public class HttpResponseMessageUnReality
    {
        /// <summary>
        /// Status, headers and content are read from the wrapped response on each access. This
        /// wrapper never disposes that response.
        /// </summary>
        private readonly HttpResponseMessage mResponse;

        public HttpResponseMessageUnReality(HttpResponseMessage response)
        {
            mResponse = response;
        }

        public HttpStatusCode StatusCode => mResponse.StatusCode;

        public HttpResponseHeaders Headers => mResponse.Headers;

        public HttpContent Content => mResponse.Content;
    }
}
