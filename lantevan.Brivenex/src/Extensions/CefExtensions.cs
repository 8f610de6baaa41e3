using System;
using Xilium.CefGlue;

namespace lantevan.Brivenex.Extensions
{
    /// <summary>
    /// The browser's cookies for the courseware pages.
    /// </summary>
    public static class CefExtensions
    {
        /// <summary>
        /// Sets a cookie (path /) on the URL's host.
        /// </summary>
        public static bool AddCookie(this CefCookieManager manager, string url, string name, string value)
        {
            var uri = new Uri(url);
            return manager.SetCookie(url, new CefCookie { Name = name, Value = value ?? string.Empty, Domain = uri.Host, Path = "/" }, null);
        }

        /// <summary>
        /// Deletes the cookie of that name of the URL.
        /// </summary>
        public static bool DeleteCefCookie(string url, string name)
        {
            return CefCookieManager.GetGlobal(null).DeleteCookies(url, name);
        }
    
        /// <summary>
        /// The value of the cookie of that name on the URL's host; null when there is none.
        /// </summary>
        public static string GetCookie(this CefCookieManager manager, string name, string url)
        {
            var visitor = new CookieFinder(name, new Uri(url).Host);
            manager.VisitAllCookies(visitor);
            return visitor.Value;
        }

        private class CookieFinder : CefCookieVisitor
        {
            private readonly string mName;
            private readonly string mHost;

            public CookieFinder(string name, string host)
            {
                mName = name;
                mHost = host;
            }

            public string Value { get; private set; }

            protected override bool Visit(CefCookie cookie, int count, int total, out bool delete)
            {
                delete = false;
                if (cookie.Name == mName && (string.IsNullOrEmpty(cookie.Domain) || mHost.EndsWith(cookie.Domain.TrimStart('.'))))
                {
                    Value = cookie.Value;
                    return false;
                }
                return true;
            }
        }
    }
}
