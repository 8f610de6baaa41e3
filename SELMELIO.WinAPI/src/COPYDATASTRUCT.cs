using System;
using System.Runtime.InteropServices;

namespace SELMELIO.WinAPI
{
    /// <summary>
    /// The data a WM_COPYDATA message carries.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        public IntPtr lpData;
    }
}
