using System;
using System.Collections.Concurrent;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// The Last-Modified and ETag a download's server sent, by address, so a continued download
    /// can tell whether the file changed since.
    /// </summary>
    public static class ETagHelper
    {
        private static readonly ConcurrentDictionary<string, Tuple<string, string>> mTags = new ConcurrentDictionary<string, Tuple<string, string>>();

        public static void Lookup(string url, ref string lastWriteTime, ref string etag)
        {
            Tuple<string, string> tag;
            if (url != null && mTags.TryGetValue(url, out tag))
            {
                lastWriteTime = tag.Item1;
                etag = tag.Item2;
            }
        }

        public static void Add(string url, string lastWriteTime, string etag)
        {
            if (url != null)
                mTags[url] = Tuple.Create(lastWriteTime, etag);
        }
    }
}
