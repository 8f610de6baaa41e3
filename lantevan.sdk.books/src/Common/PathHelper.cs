using System;
using System.IO;

namespace lantevan.sdk.books.Common
{
    /// <summary>
    /// The books' folders beside the program.
    /// </summary>
    public static class PathHelper
    {
        public static string GetBooksPath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "books");
        }

        public static string GetCachePath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cache");
        }
    }
}
