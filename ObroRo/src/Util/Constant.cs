/*
 * Win32 message identifiers used by the windows, plus a rectangle type with an inclusive hit test.
 */
namespace ObroRo.Util
{
    public class Constant
    {
        /// <summary>
        /// Shares the value 0x4A with Win32 WM_COPYDATA. WinStopWatch reads lParam of this message
        /// as a CustomMsg with dwData, cbData and lpData.
        /// </summary>
        public static readonly int WM_JSTOCSHARP = 0x0004A;   //74
        public static readonly int WM_SETFOCUS = 0x0007;
        public static readonly int WM_SYSCOMMAND = 0x112;
        public static readonly int WM_ACTIVATEAPP = 0x001C;  //28
        /// <summary>
        /// 光标从一个客户区移到另一个客户区
        /// </summary>
        public static readonly int WM_MOUSEMOVE = 0x200;
        /// <summary>
        /// These are static readonly rather than const, so they can be compared with == but cannot
        /// be used as switch case labels.
        /// </summary>
        public static readonly int WM_LBUTTONDOWN = 0x201;  //鼠标左键按下
        public static readonly int WM_RBUTTONDOWN = 0x204;  //鼠标右键按下
        public static readonly int WM_MBUTTONDOWN = 0x207;  //鼠标中键按下
        public static readonly int WM_MOUSEWHEEL = 0x020A;  //鼠标滚轮
        public static readonly int WM_KEYDOWN = 0x100;  //键盘按下
        public static readonly int WM_DRAWCLIPBOARD = 0x0308;  //复制
    }

    /// <summary>
    /// 坐标 使用环绕的坐标获取位置
    /// </summary>
    public struct RECT
    {
        public int Left;                             //最左坐标
        public int Top;                             //最上坐标
        public int Right;                             //最右坐标
        public int Bottom;                             //最下坐标
        /// <summary>
        /// Every edge is inclusive: with Left 0 and Right 10, x = 10 is inside. Fields are in Win32
        /// RECT order.
        /// </summary>
        public bool contain(int x, int y)
        {
            return x >= Left && x <= Right && y >= Top && y <= Bottom;
        }
    }
}
