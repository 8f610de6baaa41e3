using System;
using System.Runtime.InteropServices;

namespace SELMELIO.Player.BindPinvoke
{
    /// <summary>
    /// Synthesised key presses.
    /// </summary>
    public static class KeyboardHandler
    {
        public const int KEYEVENDTF_KEYUP = 0x0002;

        [DllImport("user32.dll")]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, IntPtr dwExtraInfo);
    }
}
