/*
 * Adds a Contains overload taking a StringComparison; true whenever IndexOf finds toCheck,
 * including an empty toCheck.
 */
using System;
using System.Security.Cryptography;

namespace lantevan.sdk.reader.ViewModel
{
    public static class StringExtension
    {
        public static bool Contains(this string source, string toCheck, StringComparison comp)
        {
            return source.IndexOf(toCheck, comp) >= 0;
        }
    }

}
