using SELMELIO.Windows;

namespace lantevan.sdk.reader
{
    /// <summary>
    /// Confirmations the reader's windows ask for.
    /// </summary>
    public static class WindowHelper
    {
        /// <summary>
        /// Asks whether to close the video player; true to close.
        /// </summary>
        public static bool confirmVideoClose()
        {
            return CustomMessageBox.Question("确定要关闭视频吗？");
        }
    }
}
