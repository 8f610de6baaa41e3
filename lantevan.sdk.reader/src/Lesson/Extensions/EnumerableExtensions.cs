/*
 * Runs an action on each item in order, together with its zero-based position.
 */
using System;
using System.Collections.Generic;

namespace lantevan.sdk.reader.Lesson.Extensions
{
    public static class EnumerableExtensions
    {
        public static void Each<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            int i = 0;
            foreach (var item in source)
            {
                action(item, i);
                i++;
            }
        }
    }
}
