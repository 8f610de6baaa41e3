namespace lantevan.sdk.journal.Common
{
    /// <summary>
    /// 期刊常量: the names of the journal JSON files, the folder of their encrypted copies and the
    /// journal list's address (below WebServerUrl).
    /// </summary>
    public static class Constant
    {
        public const string Json_Journal = "journal.json";

        public const string Json_JournalResource = "journal_resource.json";

        public const string Json_JournalChapter = "journal_chapter.json";

        public const string Json_JournalList = "journal_list.json";

        public const string Json_JournalVersion = "journal_version.json";

        /// <summary>
        /// The folder, below Io.LocalPath.jsonBackDir, of the encrypted JSON files.
        /// </summary>
        public const string Space_Json_Frontpage = "frontpage";

        public const string Url_JournalList = "journal/list.json";
    }
}
