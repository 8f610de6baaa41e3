namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// How a resource marker with several resources opens (OpenMode); 0 opens the resource.
    /// </summary>
    public static class ResOpenMode
    {
        public const int OpenMode_MoreResList = 1;
        public const int OpenMode_ShowResMenu = 2;
    }
}
