using System.Text;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// String checks and conversions written as extensions.
    /// </summary>
    public static class StringExtensions
    {
        public static bool IsEmptyOrNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// UTF-8 bytes of the text.
        /// </summary>
        public static byte[] ToBytes(this string value)
        {
            return Encoding.UTF8.GetBytes(value);
        }
    }
}
