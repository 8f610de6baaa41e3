namespace SELMELIO.Extensions
{
    /// <summary>
    /// Extension forms of the string checks, so callers can write value.IsNullOrEmpty().
    /// </summary>
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    

        /// <summary>The text without the characters a file name may not hold.</summary>
        public static string RemoveInvalidChars(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            var invalid = System.IO.Path.GetInvalidFileNameChars();
            return new string(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(value, c => System.Array.IndexOf(invalid, c) < 0)));
        }
    }
}
