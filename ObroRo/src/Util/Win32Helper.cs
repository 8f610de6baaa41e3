using System;
using System.Runtime.InteropServices;

namespace ObroRo.Util
{
    public class Win32Helper
    {
        [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
        private static extern bool NativeSetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        /// <summary>
        /// Places a window in the Z order; hWndInsertAfter -1 is HWND_TOPMOST. It is widened to a
        /// pointer so that -1 stays -1 in a 64-bit process.
        /// </summary>
        public static bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags)
        {
            return NativeSetWindowPos(hWnd, (IntPtr)hWndInsertAfter, X, Y, cx, cy, (uint)uFlags);
        }
    }
}
