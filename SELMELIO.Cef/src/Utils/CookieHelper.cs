using System.Collections.Generic;
using System.Net;
using Xilium.CefGlue;

namespace SELMELIO.Cef.Utils
{
    /// <summary>
    /// The browser's cookies for the programs' own HTTP calls: <see cref="RefreshCookies"/> reads
    /// the browser's cookie store into a copy that <see cref="GetDicWebCookies"/> hands out.
    /// </summary>
    public static class CookieHelper
    {
        private static Dictionary<string, Cookie> mDicWebCookies = new Dictionary<string, Cookie>();

        /// <summary>
        /// Deletes the browser's cookies of a URL, or all of them when no URL is given.
        /// </summary>
        public static void DeleteCefCookies(string url = null)
        {
            CefCookieManager.GetGlobal(null).DeleteCookies(url ?? string.Empty, string.Empty);
        }

        /// <summary>
        /// Reads the browser's cookies again, keyed by name.
        /// </summary>
        public static void RefreshCookies()
        {
            var visitor = new CookieVisitor();
            CefCookieManager.GetGlobal(null).VisitAllCookies(visitor);
            mDicWebCookies = visitor.Cookies;
        }

        public static Dictionary<string, Cookie> GetDicWebCookies()
        {
            return mDicWebCookies;
        }

        private class CookieVisitor : CefCookieVisitor
        {
            public readonly Dictionary<string, Cookie> Cookies = new Dictionary<string, Cookie>();

            protected override bool Visit(CefCookie cookie, int count, int total, out bool delete)
            {
                delete = false;
                Cookies[cookie.Name] = new Cookie(cookie.Name, cookie.Value, cookie.Path ?? "/", cookie.Domain);
                return true;
            }
        }
    }
}
