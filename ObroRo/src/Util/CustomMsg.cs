using System;
using System.Runtime.InteropServices;

namespace ObroRo.Util
{
    /// <summary>
    /// The COPYDATASTRUCT that WM_COPYDATA (Constant.WM_JSTOCSHARP) carries between this window and
    /// the toolbar; lpData is the command text in the system ANSI code page.
    /// </summary>
    public struct CustomMsg
    {
        public IntPtr dwData;
        public int cbData;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpData;
    }
}
