using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using SELMELIO.Logs;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// 屏幕截屏工具类，用户可能裁剪的屏幕图像大小。
    /// </summary>
    public class ScreenCaptureHelper
    {
        // struct for getting info about cursor
        struct CURSORINFO
        {
            /// <summary>
            /// Field order and types mirror the native CURSORINFO layout. Reordering them breaks
            /// marshalling.
            /// </summary>
            public Int32 cbSize;
            public Int32 flags;
            public IntPtr hCursor;
            public POINTAPI ptScreenPos;
        }

        // struct for cursor position
        struct POINTAPI
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// gets the cursor info
        /// </summary>
        /// <param name="pci"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        static extern bool GetCursorInfo(out CURSORINFO pci);

        /// <summary>
        /// draws the cursor
        /// </summary>
        /// <param name="hdc"></param>
        /// <param name="xLeft"></param>
        /// <param name="yTop"></param>
        /// <param name="hIcon"></param>
        /// <param name="cxWidth"></param>
        /// <param name="cyHeight"></param>
        /// <param name="istepIfAniCur"></param>
        /// <param name="hbrFlickerFreeDraw"></param>
        /// <param name="diFlags"></param>
        /// <returns></returns>
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool DrawIconEx(IntPtr hdc, int xLeft, int yTop, IntPtr hIcon,
                                      int cxWidth, int cyHeight, int istepIfAniCur,
                                      IntPtr hbrFlickerFreeDraw, int diFlags);
        /// <summary>define the client window rect</summary>
        struct Rect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// gets the window rect
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        static extern IntPtr GetWindowRect(IntPtr hWnd, ref Rect rect);

        /// <summary>
        /// BitBlt
        /// </summary>
        /// <param name="hDC"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="nWidth"></param>
        /// <param name="nHeight"></param>
        /// <param name="hSrcDC"></param>
        /// <param name="xSrc"></param>
        /// <param name="ySrc"></param>
        /// <param name="dwRop"></param>
        /// <returns></returns>
        [DllImport("gdi32.dll", EntryPoint = "BitBlt", CharSet = CharSet.Auto)]
        private static extern int BitBlt(IntPtr hDC, int x, int y, int nWidth, int nHeight, IntPtr hSrcDC, int xSrc, int ySrc, int dwRop);

        /// <summary>
        /// 获取窗口DC
        /// </summary>
        /// <param name="hwnd"></param>
        /// <returns></returns>
        [DllImport("user32.dll", EntryPoint = "GetWindowDC", CharSet = CharSet.Auto)]
        private static extern IntPtr GetWindowDC(IntPtr hwnd);

        /// <summary>
        /// 释放DC
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="hDC"></param>
        /// <returns></returns>
        [DllImport("user32.dll", EntryPoint = "ReleaseDC", CharSet = CharSet.Auto)]
        private static extern int ReleaseDC(IntPtr hwnd, IntPtr hDC);

        /// <summary>
        /// 获取桌面窗口句柄
        /// </summary>
        /// <returns></returns>
        [DllImport("user32.dll", EntryPoint = "GetDesktopWindow", CharSet = CharSet.Auto)]
        private static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// captures specified window
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="captureMouse"></param>
        /// <returns></returns>
        public static Bitmap CaptureWindow(IntPtr handle, bool captureMouse = false)
        {
            IntPtr hdcSrc = GetWindowDC(handle);
            Rect windowRect = new Rect();
            // The rect is in screen coordinates and includes the frame and title bar, matching the
            // DC from GetWindowDC. If the call fails, the rect stays zeroed.
            GetWindowRect(handle, ref windowRect);

            // Example: Left 100 and Right 900 give a width of 800. A zero width or height makes
            // new Bitmap throw ArgumentException.
            int width = windowRect.Right - windowRect.Left;
            int height = windowRect.Bottom - windowRect.Top;
            var bmp = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(bmp))
            {
                // The Graphics cannot be used while its HDC is held. The HDC must be released
                // before the using block disposes the Graphics.
                IntPtr hdcDest = graphics.GetHdc();

                // CaptureBlt also copies layered windows drawn over the area.
                BitBlt(hdcDest, 0, 0, width, height, hdcSrc, 0, 0, (int)(CopyPixelOperation.SourceCopy | CopyPixelOperation.CaptureBlt));

                //capture mouse cursor only if specified
                if (captureMouse)
                {
                    CURSORINFO pci;
                    //for preventing error
                    pci.cbSize = Marshal.SizeOf(typeof(CURSORINFO));

                    // GetCursorInfo needs cbSize set before the call. Its return value is ignored
                    // here.
                    GetCursorInfo(out pci);

                    //refine location
                    Point relPos = new Point(pci.ptScreenPos.x - windowRect.Left, pci.ptScreenPos.y - windowRect.Top);
                    // 0x0002 | 0x0001 combines image and mask for a normal draw. A width and
                    // height of zero draw the cursor at its own size.
                    DrawIconEx(hdcDest, relPos.X, relPos.Y, pci.hCursor, 0, 0, 0, IntPtr.Zero, 0x0002 | 0x0001);
                }

                graphics.ReleaseHdc(hdcDest);
            }
            // The source DC must be released to the same window handle it was obtained from.
            ReleaseDC(handle, hdcSrc);
            return bmp;
        }

        /// <summary>
        /// 获取全屏截屏图像，可能会丢失准确性，因为根据DPI大小，获取到的并不一定是1:1比例的屏幕图像
        /// </summary>
        /// <returns></returns>
        public static Bitmap CaptureFullScreen(bool captureMouse = false)
        {
            // This is the union of all monitor bounds in virtual-screen coordinates. Example: a
            // 1920x1080 primary at (0,0) and a 1280x1024 monitor to its left at (-1280,0) give
            // (-1280,0)-(1920,1080), a 3200x1080 bitmap. Areas that no monitor covers are
            // included.
            var screenBounds = Screen.AllScreens.Select(s => s.Bounds).ToArray();
            Rectangle rc = Rectangle.FromLTRB(
                screenBounds.Min(r => r.Left),
                screenBounds.Min(r => r.Top),
                screenBounds.Max(r => r.Right),
                screenBounds.Max(r => r.Bottom));

            return CaptureScreen(rc, captureMouse);
        }

        /// <summary>
        /// 获取主屏幕截屏图像，可能会丢失准确性，因为根据DPI大小，获取到的并不一定是1:1比例的屏幕图像
        /// </summary>
        /// <returns></returns>
        public static Bitmap CapturePrimaryScreen(bool captureMouse = false)
        {
            return CaptureScreen(Screen.PrimaryScreen.Bounds, captureMouse);
        }


        /// <summary>
        /// captures specified rectangle from the screen
        /// </summary>
        /// <param name="bounds"></param>
        /// <returns></returns>
        public static Bitmap CaptureScreen(Rectangle bounds, bool captureMouse = false)
        {
            var desktop = GetDesktopWindow();
            var hdcSrc = GetWindowDC(desktop);
            var bmp = new Bitmap(bounds.Width, bounds.Height);
            using (Graphics graphics = Graphics.FromImage(bmp))
            {
                IntPtr hdcDest = graphics.GetHdc();
                // The source offset is bounds.Left and bounds.Top in the desktop DC, so screen
                // coordinates map directly. This includes negative ones from monitors left of or
                // above the primary.
                BitBlt(hdcDest, 0, 0, bounds.Width, bounds.Height, hdcSrc, bounds.Left, bounds.Top, (int)(CopyPixelOperation.SourceCopy | CopyPixelOperation.CaptureBlt));

                //capture mouse cursor only if specified
                if (captureMouse)
                {
                    CURSORINFO pci;
                    //for preventing error
                    pci.cbSize = Marshal.SizeOf(typeof(CURSORINFO));

                    GetCursorInfo(out pci);

                    //refine location
                    Point relPos = new Point(pci.ptScreenPos.x - bounds.Left, pci.ptScreenPos.y - bounds.Top);

                    // The cursor position is shifted into bitmap coordinates. For example, a
                    // cursor at (500,300) with bounds at (-1280,0) is drawn at (1780,300).
                    DrawIconEx(hdcDest, relPos.X, relPos.Y, pci.hCursor, 0, 0, 0, IntPtr.Zero, 0x0002 | 0x0001);
                }

                graphics.ReleaseHdc(hdcDest);
            }
            // The DC is released only after the Graphics is disposed, pairing with GetWindowDC on
            // the same desktop handle.
            ReleaseDC(desktop, hdcSrc);

            return bmp;
        }
    }
}
