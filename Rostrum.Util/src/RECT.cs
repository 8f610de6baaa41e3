using System.Runtime.InteropServices;

namespace Rostrum.Util
{
    /// <summary>
    /// A screen rectangle in pixels, as user32 gives it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
