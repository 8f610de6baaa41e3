using System;

namespace lantevan.Brivenex.UserControls
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The last second of that day (23:59:59).
        /// </summary>
        public static DateTime ToLastSecond(this DateTime value)
        {
            return value.Date.AddDays(1).AddSeconds(-1);
        }
    }
}
