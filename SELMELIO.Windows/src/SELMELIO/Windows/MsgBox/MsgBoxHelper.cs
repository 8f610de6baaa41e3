using System;
using System.Windows;

namespace SELMELIO.Windows.MsgBox
{
    public static class MsgBoxHelper
    {
        /// <summary>
        /// Shows the client's message box (CustomMessageBox) on the UI thread, from any thread:
        /// true for OK. The check box's text follows the message; the box has no title and
        /// answers only OK or cancel, so title and the two results are not shown.
        /// </summary>
        public static bool MessageBox(string message, MsgBoxContentType contentType, string title = "", string okText = "确定", string cancelText = "",
            MessageBoxResult okResult = MessageBoxResult.None, MessageBoxResult cancelResult = MessageBoxResult.None,
            WindowStartupLocation location = WindowStartupLocation.CenterScreen, string checkBoxContent = null)
        {
            string text = string.IsNullOrEmpty(checkBoxContent) ? message : message + Environment.NewLine + checkBoxContent.TrimStart('&');
            Func<bool> show = () => contentType == MsgBoxContentType.Question
                ? CustomMessageBox.Question(text, okText, cancelText, null, location)
                : CustomMessageBox.Info(text, okText, cancelText, null, location);
            var dispatcher = Application.Current?.Dispatcher;
            return dispatcher == null || dispatcher.CheckAccess() ? show() : dispatcher.Invoke(show);
        }
    }
}
