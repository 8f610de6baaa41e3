using System;

namespace SELMELIO.DataAnalytics.Utils
{
    static class DateTimeUtil
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        internal static DateTime GetCurUtcTime()
        {
            return DateTime.UtcNow;
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        internal static long ToUnixTime(DateTime dt)
        {
            // Unspecified-kind values count as local time; fractions are cut, so 1.9 seconds past
            // the epoch gives 1.
            return (long)(dt.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }

        internal static long GetUtcTimeUnix()
        {
            return ToUnixTime(GetCurUtcTime());
        }
    }
}
