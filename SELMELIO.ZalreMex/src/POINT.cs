using System.Runtime.InteropServices;

namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// Win32 POINT
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        /// <summary>
        /// Field order x then y must stay, to match the Win32 POINT layout.
        /// </summary>
        public int x;
        public int y;
    }
}
