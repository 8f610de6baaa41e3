using System;

namespace lantevan.sdk.reader.Lesson.Extensions
{
    public static class SystemExtensions
    {
        public static string WithoutHost(this string url)
        {
            return new Uri(url).PathAndQuery;
        }

        /// <summary>
        /// The address with the client id joined to its query, or starting one.
        /// </summary>
        public static string WithClientId(this string url)
        {
            return url + (url.Contains("?") ? "&" : "?") + "client_id=" + SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.ClientId;
        }

    }
}
