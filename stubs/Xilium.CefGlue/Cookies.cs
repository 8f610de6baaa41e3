// Stand-in for Xilium.CefGlue's cookie manager (not served by any registry here): one in-memory
// cookie store for the process; visitors see its cookies in order.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xilium.CefGlue
{
    public sealed class CefCookie
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Domain { get; set; }
        public string Path { get; set; }
    }

    public abstract class CefCompletionCallback
    {
    }

    public abstract class CefSetCookieCallback
    {
    }

    public abstract class CefCookieVisitor
    {
        protected abstract bool Visit(CefCookie cookie, int count, int total, out bool delete);

        internal bool Call(CefCookie cookie, int count, int total, out bool delete)
        {
            return Visit(cookie, count, total, out delete);
        }
    }

    public sealed class CefCookieManager
    {
        private static readonly CefCookieManager Global = new CefCookieManager();
        private readonly List<KeyValuePair<string, CefCookie>> _cookies = new List<KeyValuePair<string, CefCookie>>();

        public static CefCookieManager GetGlobal(CefCompletionCallback callback)
        {
            return Global;
        }

        /// <summary>Deletes the cookies of a URL (all URLs when empty), of one name when given.</summary>
        public bool DeleteCookies(string url, string cookieName)
        {
            lock (_cookies)
            {
                _cookies.RemoveAll(c => (string.IsNullOrEmpty(url) || c.Key == url)
                    && (string.IsNullOrEmpty(cookieName) || c.Value.Name == cookieName));
            }
            return true;
        }

        /// <summary>Sets a cookie of a URL, replacing one of the same name there.</summary>
        public bool SetCookie(string url, CefCookie cookie, CefSetCookieCallback callback)
        {
            lock (_cookies)
            {
                _cookies.RemoveAll(c => c.Key == url && c.Value.Name == cookie.Name);
                _cookies.Add(new KeyValuePair<string, CefCookie>(url, cookie));
            }
            return true;
        }

        public bool VisitAllCookies(CefCookieVisitor visitor)
        {
            CefCookie[] cookies;
            lock (_cookies)
            {
                cookies = _cookies.Select(c => c.Value).ToArray();
            }
            for (int i = 0; i < cookies.Length; i++)
            {
                bool delete;
                if (!visitor.Call(cookies[i], i, cookies.Length, out delete)) break;
            }
            return true;
        }
    }
}
