using System;
using System.Collections.Generic;
using System.Globalization;

namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// Small extensions the views and players call: number parsing, minute:second display,
    /// indexed iteration and the local form of a stored path.
    /// </summary>
    public static class CommonExtensions
    {
        /// <summary>The text as a double (invariant culture), or fallback when it is not a number.</summary>
        public static double ToDouble(this string text, double fallback)
        {
            double value;
            return double.TryParse(text?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        /// <summary>"mm:ss" with the minutes of all hours counted in, e.g. 1:02:03 gives "62:03".</summary>
        public static string ToMinSecond(this TimeSpan span)
        {
            if (span < TimeSpan.Zero)
            {
                span = TimeSpan.Zero;
            }
            return string.Format("{0:00}:{1:00}", (int)span.TotalMinutes, span.Seconds);
        }

        /// <summary>Runs the action for each item with its index.</summary>
        public static void Each<T>(this IEnumerable<T> items, Action<T, int> action)
        {
            int i = 0;
            foreach (var item in items)
            {
                action(item, i++);
            }
        }

        /// <summary>Runs the action for each item.</summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>The local form of a stored resource path (see ZaldeNix.PathHelper.GetConvertPath).</summary>
        public static string GetConvertPath(this string path)
        {
            return SELMELIO.ZaldeNix.PathHelper.GetConvertPath(path);
        }
    }
}
