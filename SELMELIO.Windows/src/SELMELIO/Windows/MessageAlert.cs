using System;
using System.Windows;

namespace SELMELIO.Windows
{
    /// <summary>
    /// Shows a message from any thread: the message box opens on the application's UI thread and
    /// the caller goes on at once; without an application nothing is shown.
    /// </summary>
    public static class MessageAlert
    {
        public static void Show(string message)
        {
            Application.Current?.Dispatcher.BeginInvoke(new Action(() => CustomMessageBox.Info(message)));
        }
    }
}
