using System.Linq;
using System.Windows;
using SELMELIO.Windows;

namespace lantevan.Brivenex.Windows
{
    /// <summary>
    /// 课件编辑窗口: how many coursewares may be edited at once.
    /// </summary>
    public static class EditeCoursewareShowInfo
    {
        /// <summary>
        /// 同时打开的编辑窗口数
        /// </summary>
        public const int MAX_EDITE_WINDOWS = 3;

        /// <summary>
        /// Another editor window may open; otherwise the user is told to close one first.
        /// </summary>
        public static bool GetEditeCefWin()
        {
            if (Application.Current.Windows.OfType<CefEditeWindow>().Count() < MAX_EDITE_WINDOWS)
            {
                return true;
            }
            CustomMessageBox.Info($"最多同时编辑{MAX_EDITE_WINDOWS}个课件，请先关闭已打开的课件编辑窗口。");
            return false;
        }
    }
}
