using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// Request parameters as a query string, and their signature.
    /// </summary>
    public static class HttpParamExtensions
    {
        /// <summary>
        /// "k1=v1&amp;k2=v2", values URL-encoded, in the dictionary's order.
        /// </summary>
        public static string ToUrlParameters(this Dictionary<string, string> param)
        {
            return string.Join("&", param.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value ?? "")));
        }

        /// <summary>
        /// The signature: lower-case hex MD5 of "k1=v1&amp;k2=v2" with the keys in ordinal order and
        /// the values as they are, after "url?" when withUrl.
        /// </summary>
        public static string GetSortMD5(this Dictionary<string, string> param, string url, bool withUrl)
        {
            string text = string.Join("&", param.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value));
            if (withUrl)
                text = url + "?" + text;
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }
    }
}
