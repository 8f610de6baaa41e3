namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// GeoGebra页面（index.html）中嵌入文件的标记: the line holding the tag is rewritten as
    /// "ggbBase64": "{文件的Base64}",
    /// </summary>
    public static class SYSTEM_DEFINE
    {
        public const string GGB_FILE_START_TAG = "\"ggbBase64\"";
        public const string GGB_FILE_START_TAG1 = ": \"{0}\",";
    }
}
