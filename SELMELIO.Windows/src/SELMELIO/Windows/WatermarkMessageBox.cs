using System.Windows;

namespace SELMELIO.Windows
{
    /// <summary>
    /// A message box with a title line above the message: Info and Question answer true for OK,
    /// false for cancel or close.
    /// </summary>
    public static class WatermarkMessageBox
    {
        public static bool Info(string title, string message, string okText = "确定", string cancelText = "", Window owner = null)
        {
            return CustomMessageBox.Info(Join(title, message), okText, cancelText, owner);
        }

        public static bool Question(string title, string message, string okText = "确定", string cancelText = "取消", Window owner = null)
        {
            return CustomMessageBox.Question(Join(title, message), okText, cancelText, owner);
        }

        private static string Join(string title, string message)
        {
            return string.IsNullOrEmpty(title) ? message : title + "\n" + message;
        }
    }
}
