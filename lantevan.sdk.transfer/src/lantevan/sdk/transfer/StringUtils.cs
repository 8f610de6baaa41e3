namespace lantevan.sdk.transfer
{
    internal static class StringUtils
    {
        /// <summary>
        /// The text holds more than white space.
        /// </summary>
        public static bool HasContent(string text)
        {
            return !string.IsNullOrWhiteSpace(text);
        }
    }
}
