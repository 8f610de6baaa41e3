using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroRo
{
    /// <summary>
    /// Global low-level keyboard hook (WH_KEYBOARD_LL): raises KeyDownEvent for each key pressed in
    /// any application, on the thread that called Start, which must run a message loop.
    /// </summary>
    public class KeyboardHook
    {
        public event KeyEventHandler KeyDownEvent;

        private delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// Held in a field so that the garbage collector does not free the delegate Windows calls.
        /// </summary>
        private HookProc keyboardHookProc;
        private IntPtr hKeyboardHook = IntPtr.Zero;

        private const int WH_KEYBOARD_LL = 13;
        private const int WM_KEYDOWN = 0x100;
        private const int WM_SYSKEYDOWN = 0x104;

        [StructLayout(LayoutKind.Sequential)]
        private struct KeyboardHookStruct
        {
            public int vkCode;
            public int scanCode;
            public int flags;
            public int time;
            public IntPtr dwExtraInfo;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll")]
        private static extern int CallNextHookEx(IntPtr idHook, int nCode, IntPtr wParam, IntPtr lParam);

        public void Start()
        {
            keyboardHookProc = KeyboardHookProc;
            hKeyboardHook = SetWindowsHookEx(WH_KEYBOARD_LL, keyboardHookProc, Marshal.GetHINSTANCE(typeof(KeyboardHook).Module), 0);
        }

        private int KeyboardHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0 && ((int)wParam == WM_KEYDOWN || (int)wParam == WM_SYSKEYDOWN))
            {
                KeyboardHookStruct key = (KeyboardHookStruct)Marshal.PtrToStructure(lParam, typeof(KeyboardHookStruct));
                KeyDownEvent?.Invoke(this, new KeyEventArgs((Keys)key.vkCode));
            }
            // The key always goes on to the other hooks and to the focused application.
            return CallNextHookEx(hKeyboardHook, nCode, wParam, lParam);
        }
    }
}
