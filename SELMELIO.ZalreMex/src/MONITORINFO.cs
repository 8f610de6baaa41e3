using System.Runtime.InteropServices;

namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// Win32 MONITORINFO; a class, so GetMonitorInfo fills it in place.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class MONITORINFO
    {
        public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
        public RECT rcMonitor = new RECT();
        public RECT rcWork = new RECT();
        public int dwFlags = 0;
    }
}
