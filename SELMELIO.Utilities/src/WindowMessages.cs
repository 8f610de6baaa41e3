using System;
using System.Runtime.InteropServices;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// Messages to another window: the text goes as WM_COPYDATA (an ANSI string) to the top-level
    /// window with the given title.
    /// </summary>
    public static class WindowMessages
    {
        private const int WM_COPYDATA = 0x004A;

        [StructLayout(LayoutKind.Sequential)]
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// Sends the text to the window titled windowName; false when there is no such window.
        /// </summary>
        public static bool SendMessage2WinByName(string message, string windowName)
        {
            IntPtr hwnd = FindWindow(null, windowName);
            if (hwnd == IntPtr.Zero)
            {
                return false;
            }
            var data = new COPYDATASTRUCT
            {
                dwData = IntPtr.Zero,
                cbData = System.Text.Encoding.Default.GetByteCount(message) + 1,
                lpData = message
            };
            SendMessage(hwnd, WM_COPYDATA, IntPtr.Zero, ref data);
            return true;
        }
    }
}
