namespace SELMELIO.LantevanUtility
{
    /// <summary>
    /// Conversions of loosely typed values written as extensions.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// The value as an int (an int, or text or another value that parses as one); otherwise
        /// <paramref name="defaultValue"/>.
        /// </summary>
        public static int ToIntEx(this object value, int defaultValue)
        {
            if (value is int number)
            {
                return number;
            }
            int result;
            return value != null && int.TryParse(value.ToString(), out result) ? result : defaultValue;
        }
    }
}
