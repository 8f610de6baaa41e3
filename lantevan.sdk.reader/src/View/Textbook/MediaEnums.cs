namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// Where a media marker plays.
    /// </summary>
    public static class MediaEnums
    {
        /// <summary>ShowType of a marker: in the resource tab, in a resource window, embedded in the page.</summary>
        public static class EShowType
        {
            public const int Tab = 0;
            public const int ResWindow = 1001;
            public const int EmbededPlay = 1002;
        }
    }
}
