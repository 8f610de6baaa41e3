using System;
using System.Runtime.InteropServices;

namespace MyMessageHub
{
    /// <summary>
    /// The COPYDATASTRUCT that WM_COPYDATA (Constant.WM_JSTOCSHARP) carries between windows and
    /// from the web pages; lpData is the text (a command, or a TagContent's JSON) in the system
    /// ANSI code page.
    /// </summary>
    public struct CustomMsg
    {
        public IntPtr dwData;
        public int cbData;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpData;
    }
}
