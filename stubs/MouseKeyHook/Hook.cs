// Stand-in for the MouseKeyHook library (Gma.System.MouseKeyHook), which no package registry serves:
// a small working global mouse hook over SetWindowsHookEx(WH_MOUSE_LL).
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Gma.System.MouseKeyHook
{
    public static class Hook
    {
        /// <summary>
        /// Hooks the mouse for the whole desktop; call it on a thread with a message loop (the UI thread),
        /// and Dispose the result to unhook.
        /// </summary>
        public static IKeyboardMouseEvents GlobalEvents()
        {
            return new GlobalMouseHook();
        }

        private sealed class GlobalMouseHook : IKeyboardMouseEvents
        {
            private const int WH_MOUSE_LL = 14;
            private const int WM_LBUTTONDOWN = 0x0201;
            private const int WM_RBUTTONDOWN = 0x0204;
            private const int WM_MBUTTONDOWN = 0x0207;
            private const int WM_XBUTTONDOWN = 0x020B;

            // Kept in a field so the collector doesn't free the callback while Windows holds it.
            private readonly HookProc _proc;
            private IntPtr _handle;

            public GlobalMouseHook()
            {
                _proc = OnHook;
                _handle = SetWindowsHookEx(WH_MOUSE_LL, _proc, GetModuleHandle(null), 0);
                if (_handle == IntPtr.Zero)
                    throw new InvalidOperationException("SetWindowsHookEx failed: " + Marshal.GetLastWin32Error());
            }

            public event MouseEventHandler MouseDown;

            public void Dispose()
            {
                if (_handle == IntPtr.Zero) return;
                UnhookWindowsHookEx(_handle);
                _handle = IntPtr.Zero;
            }

            private IntPtr OnHook(int nCode, IntPtr wParam, IntPtr lParam)
            {
                if (nCode >= 0)
                {
                    var button = MouseButtons.None;
                    var data = (MSLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(MSLLHOOKSTRUCT));
                    switch ((int)wParam)
                    {
                        case WM_LBUTTONDOWN: button = MouseButtons.Left; break;
                        case WM_RBUTTONDOWN: button = MouseButtons.Right; break;
                        case WM_MBUTTONDOWN: button = MouseButtons.Middle; break;
                        case WM_XBUTTONDOWN: button = (data.mouseData >> 16) == 1 ? MouseButtons.XButton1 : MouseButtons.XButton2; break;
                    }
                    if (button != MouseButtons.None)
                        MouseDown?.Invoke(this, new MouseEventArgs(button, 1, data.x, data.y, 0));
                }
                return CallNextHookEx(_handle, nCode, wParam, lParam);
            }

            private delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

            [StructLayout(LayoutKind.Sequential)]
            private struct MSLLHOOKSTRUCT
            {
                public int x;
                public int y;
                public uint mouseData;
                public uint flags;
                public uint time;
                public IntPtr dwExtraInfo;
            }

            [DllImport("user32.dll", SetLastError = true)]
            private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);

            [DllImport("user32.dll")]
            private static extern bool UnhookWindowsHookEx(IntPtr hhk);

            [DllImport("user32.dll")]
            private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

            [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
            private static extern IntPtr GetModuleHandle(string lpModuleName);
        }
    }
}
