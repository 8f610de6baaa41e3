/*
 * Adjusts the MINMAXINFO data that Windows passes for a window. It fixes the window's minimum
 * tracking size. When an auto-hide taskbar sits on the window's own monitor, it also shrinks the
 * maximized area by a 2-pixel strip on the taskbar's edge. Adjust copies the structure out of the
 * pointer, finds the window's monitor and hands both to AdjustWorkingAreaForAutoHide, which uses
 * GetEdge to pick the edge. The changed copy is then written back to the same pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SELMELIO.WinAPI;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// 这个类允许WPF程序占用taskbar区域
    /// 替换默认的WM_WWINDOWPOSCHANGING，从而避免windows自动调整窗口大小。
    /// 这个类不应该继承。它是一个应用程序窗口特定的指示器。
    /// </summary>
    public abstract class AdjustWorkingArea
    {
        /// <summary>
        /// 边缘标记
        /// </summary>
        private enum ABEdge : int
        {
            ABE_LEFT = 0,
            ABE_TOP = 1,
            ABE_RIGHT = 2,
            ABE_BOTTOM = 3
        }

        /// <summary>
        /// 调整辅助屏幕不被占用
        /// </summary>
        /// <param name="hwnd">窗口对于的句柄</param>
        /// <param name="lParam">指向MINMAXINFO结构的指针</param>
        /// <param name="minWidth">小窗口最小宽度</param>
        /// <param name="minHeight">小窗口最小高度</param>
        public static void Adjust(IntPtr hwnd, IntPtr lParam, int minWidth, int minHeight)
        {
            // Edits made here go to a managed copy and only take effect once the copy is written
            // back at the end.
            WinApi.MINMAXINFO mmi = (WinApi.MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(WinApi.MINMAXINFO));
            mmi.ptMinTrackSize.X = minWidth;
            mmi.ptMinTrackSize.Y = minHeight;

            //获取屏幕以及屏幕的任务栏位置
            IntPtr monitor = WinApi.MonitorFromWindow(hwnd, WinApi.MonitorOptions.MONITOR_DEFAULTTONEAREST);
            WinApi.MONITORINFO monitorInfo = new WinApi.MONITORINFO();
            // GetMonitorInfo needs cbSize set to the structure's size before the call.
            monitorInfo.cbSize = Marshal.SizeOf(monitorInfo);
            WinApi.GetMonitorInfo(monitor, monitorInfo);

            mmi = AdjustWorkingAreaForAutoHide(monitorInfo.hMonitor, mmi);

            Marshal.StructureToPtr(mmi, lParam, true);
        }


        /// <summary>
        /// 调整被自动隐藏任务栏占用的区域
        /// </summary>
        /// <param name="monitorContainingApplication">由MonitorFromWindow返回监视器句柄（HMONITOR）</param>
        /// <param name="mmi">MINMAXINFO结构体</param>
        /// <returns>调整后的windows位置信息</returns>
        private static WinApi.MINMAXINFO AdjustWorkingAreaForAutoHide(
            IntPtr monitorContainingApplication, WinApi.MINMAXINFO mmi)
        {
            //由所给监视器的标识符获取任务栏的状态AppBarData结构
            IntPtr hwnd = WinApi.FindWindow("Shell_TrayWnd", null);
            // If the taskbar window is not found, the monitor check is skipped and the shell query
            // below runs with a zero window handle.
            if (hwnd != IntPtr.Zero)
            {
                IntPtr monitorWithTaskbarOnIt = WinApi.MonitorFromWindow(hwnd, WinApi.MonitorOptions.MONITOR_DEFAULTTONEAREST);

                // A taskbar on another monitor cannot cover this window, so the structure is
                // returned unchanged.
                if (!monitorContainingApplication.Equals(monitorWithTaskbarOnIt))
                {
                    return mmi;
                }
            }

            WinApi.APPBARDATA abd = new WinApi.APPBARDATA();
            abd.cbSize = Marshal.SizeOf(abd);
            abd.hWnd = hwnd;
            // GetTaskbarPos fills abd.rc with the taskbar rectangle that GetEdge classifies, and
            // GetState returns the state flags tested for the auto-hide bit.
            WinApi.SHAppBarMessage(WinApi.AppBarMessages.GetTaskbarPos, ref abd);
            uint uState = (uint)WinApi.SHAppBarMessage(WinApi.AppBarMessages.GetState, ref abd);

            if ((uState & (uint)WinApi.AppBarStates.AutoHide) != 0)
            {
                //是否在屏幕的底部/顶部/左侧/右侧
                switch (GetEdge(abd.rc))
                {
                    // On the left and top edges the maximized position also moves in by 2. For
                    // example, a 1920-wide maximize at X 0 becomes 1918 wide at X 2. On the right
                    // and bottom edges only the sizes shrink, so the strip is left at the far
                    // side.
                    case (int)ABEdge.ABE_LEFT:
                        mmi.ptMaxPosition.X += 2;
                        mmi.ptMaxTrackSize.X -= 2;
                        mmi.ptMaxSize.X -= 2;
                        break;
                    case (int)ABEdge.ABE_RIGHT:
                        mmi.ptMaxSize.X -= 2;
                        mmi.ptMaxTrackSize.X -= 2;
                        break;
                    case (int)ABEdge.ABE_TOP:
                        mmi.ptMaxPosition.Y += 2;
                        mmi.ptMaxTrackSize.Y -= 2;
                        mmi.ptMaxSize.Y -= 2;
                        break;
                    case (int)ABEdge.ABE_BOTTOM:
                        mmi.ptMaxSize.Y -= 2;
                        mmi.ptMaxTrackSize.Y -= 2;
                        break;
                    default:
                        return mmi;
                }
            }

            return mmi;
        }
        /// <summary>
        /// 获取边缘（左/上/右/下）
        /// </summary>
        /// <param name="rc">边缘值</param>
        /// <returns>边缘值所对应的枚举类型整数值</returns>
        private static int GetEdge(WinApi.RECT rc)
        {
            // For a tall rectangle with Top equal to Left, such as Right 40 and Bottom 1080, the
            // edge is left. For a wide one, such as Right 1920 and Bottom 40, it is top. Top
            // greater than Left, e.g. Top 1040, means bottom, and anything else falls through to
            // right.
            if (rc.Top == rc.Left && rc.Bottom > rc.Right)
            {
                return (int)ABEdge.ABE_LEFT;
            }

            if (rc.Top == rc.Left && rc.Bottom < rc.Right)
            {
                return (int)ABEdge.ABE_TOP;
            }

            if (rc.Top > rc.Left)
            {
                return (int)ABEdge.ABE_BOTTOM;
            }

            return (int)ABEdge.ABE_RIGHT;
        }
    }
}
