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
    }
}
