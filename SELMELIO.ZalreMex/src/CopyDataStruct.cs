/*
 * Struct holding a pointer-sized tag, an int count, and a string marshalled as an ANSI
 * null-terminated pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace SELMELIO.ZalreMex
{
    public struct CopyDataStruct
    {
        public IntPtr dwData;
        public int cbData;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpData;
    }
}
