using System;

namespace lantevan.sdk.reader.Lesson.Extensions
{
    public static class SystemExtensions
    {
        public static string WithoutHost(this string url)
        {
            return new Uri(url).PathAndQuery;
        }

    }
}
