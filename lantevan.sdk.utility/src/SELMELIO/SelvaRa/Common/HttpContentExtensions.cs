using System.Net.Http;

namespace SELMELIO.SelvaRa.Common
{
    public static class HttpContentExtensions
    {
        /// <summary>
        /// The body as text, read to its end.
        /// </summary>
        public static string ReadAsString(this HttpContent content)
        {
            return content.ReadAsStringAsync().Result;
        }
    }
}
