namespace MyMessageHub
{
    /// <summary>
    /// The window messages the hub's callers compare against in their window procedures.
    /// </summary>
    public class Constant
    {
        /// <summary>
        /// 0x4A is WM_COPYDATA: the message data is a structure the system copies between processes.
        /// </summary>
        public static readonly int WM_JSTOCSHARP = 0x0004A;
        public static readonly int WM_SETFOCUS = 0x0007;
        public static readonly int WM_CLOSE = 0x0010;
        public static readonly int WM_ACTIVATEAPP = 0x001C;
        public static readonly int WM_MOUSEMOVE = 0x200;
        public static readonly int WM_LBUTTONDOWN = 0x201;
        public static readonly int WM_RBUTTONDOWN = 0x204;
        public static readonly int WM_MBUTTONDOWN = 0x207;
        public static readonly int WM_MOUSEWHEEL = 0x020A;
        public static readonly int WM_KEYDOWN = 0x100;
        public static readonly int WM_DRAWCLIPBOARD = 0x0308;
    }
}
