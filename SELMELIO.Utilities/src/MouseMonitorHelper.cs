using System.Runtime.InteropServices;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// 鼠标监视: the pointer's screen position and whether it moved since the last look.
    /// </summary>
    public static class MouseMonitorHelper
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out POINT point);

        private static System.Drawing.Point? mLastPoint;

        /// <summary>
        /// Idle checks counted by the caller.
        /// </summary>
        public static int CheckCount { get; set; }

        /// <summary>
        /// The pointer's position in screen pixels.
        /// </summary>
        public static System.Drawing.Point GetMousePoint()
        {
            POINT point;
            return GetCursorPos(out point) ? new System.Drawing.Point(point.X, point.Y) : System.Drawing.Point.Empty;
        }

        /// <summary>
        /// Whether the pointer moved since the previous call (true on the first call).
        /// </summary>
        public static bool HaveUsedTo()
        {
            var point = GetMousePoint();
            bool moved = mLastPoint != point;
            mLastPoint = point;
            return moved;
        }
    }
}
