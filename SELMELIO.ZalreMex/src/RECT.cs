using System.Runtime.InteropServices;

namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// Win32 RECT
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        /// <summary>
        /// Field order left, top, right, bottom must stay, to match the Win32 RECT layout.
        /// </summary>
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
