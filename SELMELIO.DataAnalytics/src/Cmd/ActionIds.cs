namespace SELMELIO.DataAnalytics.Cmd
{
    /// <summary>
    /// 埋点事件ID: reading tools, resources and downloads.
    /// </summary>
    public static class ActionIds
    {
        /// <summary>
        /// Has no group prefix, unlike the ids in the nested classes.
        /// </summary>
        public const string DownloadTextBookFinish = "DownloadTextBookFinish";

        public static class Book
        {
            /// <summary>
            /// Each value is the class name, a dot and the member name; the string is the id, so
            /// renaming a member alone leaves its value unchanged.
            /// </summary>
            public const string 翻前一页 = "Book.翻前一页";
            public const string 翻后一页 = "Book.翻后一页";
            public const string 清除批注 = "Book.清除批注";
            public const string 亮笔工具 = "Book.亮笔工具";
            public const string 橡皮工具 = "Book.橡皮工具";
            public const string 画笔曲线 = "Book.画笔曲线";
            public const string 画笔直线 = "Book.画笔直线";
        }

        public static class Resource
        {
            public const string 引用内容 = "Resource.引用内容";
            public const string 播放资源 = "Resource.播放资源";
        }
    }
}
