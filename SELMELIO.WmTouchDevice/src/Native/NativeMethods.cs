using System;
using System.Runtime.InteropServices;

namespace SELMELIO.WmTouchDevice.Native
{
    /// <summary>
    /// The user32 touch functions that register a window for WM_TOUCH and read its TOUCHINPUT records.
    /// </summary>
    static class NativeMethods
    {
        public const int WM_TOUCH = 0x0240;

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool RegisterTouchWindow(IntPtr hWnd, uint ulFlags);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool UnregisterTouchWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetTouchInputInfo(IntPtr hTouchInput, int cInputs, [Out] TOUCHINPUT[] pInputs, int cbSize);

        [DllImport("user32.dll")]
        public static extern void CloseTouchInputHandle(IntPtr lParam);
    }
}
