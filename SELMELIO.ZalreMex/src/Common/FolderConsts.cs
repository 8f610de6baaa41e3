namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 教材数据目录名
    /// </summary>
    public static class FolderConsts
    {
        /// <summary>
        /// Same folder name as TextBookManager.TEXTBOOK_TEXTBOOKFOLDER and the folder in
        /// UtilityHelper.GetAesEncDir.
        /// </summary>
        public const string DATA_FOLDER_NAME = "XAesEnc";
    }
}
