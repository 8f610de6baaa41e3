using System;

namespace Rostrum.Util
{
    /// <summary>
    /// A Windows hook procedure (SetWindowsHookEx).
    /// </summary>
    public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);
}
