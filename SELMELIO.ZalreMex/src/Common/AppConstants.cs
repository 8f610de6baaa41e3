using System.Collections.Generic;

namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 事件来源位置
    /// </summary>
    public static class AppConstants
    {
        public const string SourcePosMainWindow = "SourcePosMainWindow";
        public const string MainWindow = "MainWindow";

        /// <summary>
        /// Maps position keys to display labels. Looking up a key that is not listed throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<string, string> SourcePosMap = new Dictionary<string, string>
        {
            { SourcePosMainWindow, "主窗口" },
            { MainWindow, "主窗口标题栏" }
        };
    }
}
