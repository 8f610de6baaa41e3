/*
 * Converts any object to an int through its string form, falling back to a default instead of
 * throwing.
 */
#region Using Directives

using System;
using System.Runtime.CompilerServices;
using System.Windows;
using SELMELIO.Logs;
using SELMELIO.Models;


#endregion

namespace lantevan.sdk.utility.Extensions
{
    public static class SystemExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToInt(this object value, int defaultValue = 0)
        {
            try
            {
                string text = Convert.ToString(value);
                // Null converts to an empty string, so it yields defaultValue.
                if (string.IsNullOrWhiteSpace(text))
                    return defaultValue;

                return Convert.ToInt32(text);
            }
            catch (Exception ex)
            {
                // Text such as "12.5", "abc" or "3000000000" fails to convert, is logged and
                // yields defaultValue.
                SelmelioLogger.DevException(ex);
                return defaultValue;
            }
        }
    }
}
