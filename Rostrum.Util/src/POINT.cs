using System.Runtime.InteropServices;

namespace Rostrum.Util
{
    /// <summary>
    /// A screen point in pixels, as user32 gives it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;
    }
}
