namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 阅读工具的事件ID
    /// </summary>
    public static class EnumActionIdType
    {
        /// <summary>
        /// These are string constants, not enum members, so use them in string comparisons and
        /// string switches.
        /// </summary>
        public const string NotesClicked = "NotesClicked";
        public const string NotesWriteClicked = "NotesWriteClicked";
        public const string CaptureClicked = "CaptureClicked";
        public const string CaptureSaved = "CaptureSaved";
        public const string BookMarksClicked = "BookMarksClicked";
        public const string TeacherLogoClicked = "TeacherLogoClicked";
    }
}
