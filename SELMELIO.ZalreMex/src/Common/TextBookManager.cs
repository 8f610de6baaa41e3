namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 教材数据的目录名
    /// </summary>
    public static class TextBookManager
    {
        public const string TEXTBOOK_COMMONSFOLDER = "Common";
        public const string TEXTBOOK_EMBEDDEDRESFOLDER = "BuiltRes";
        public const string TATAGTHUMB_FOLDER = "Thumbnail";
        /// <summary>
        /// Same folder name as FolderConsts.DATA_FOLDER_NAME, so keep both equal.
        /// </summary>
        public const string TEXTBOOK_TEXTBOOKFOLDER = "XAesEnc";
    }
}
