using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using SELMELIO.Logs;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// The Windows on-screen keyboard, typing into the client's main window.
    /// </summary>
    public class ScreenKeyboardHelper
    {
        /// <summary>
        /// The window the keyboard types into; the window a page was last opened in.
        /// </summary>
        public static IntPtr MainWindowHandler { get; set; }

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Brings MainWindowHandler to the front and starts the on-screen keyboard (osk.exe).
        /// </summary>
        public static void StartVirtualKeyborad()
        {
            if (MainWindowHandler != IntPtr.Zero)
                SetForegroundWindow(MainWindowHandler);
            try
            {
                Process.Start(new ProcessStartInfo("osk.exe") { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }
    }
}
