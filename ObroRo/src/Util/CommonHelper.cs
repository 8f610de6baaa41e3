/*
 * Static helpers used by the windows. They wrap user32 and kernel32 calls for window handles and
 * window styles, make Unix-epoch timestamps, parse colour strings, build frozen WPF BitmapImage
 * objects from a GDI+ Bitmap or raw bytes, and run an action after a delay on a new thread.
 * HideAltTab reads the extended style with GetWindowLong and writes it back through the
 * SetWindowLong wrapper. That wrapper picks the 32-bit or pointer-sized Win32 entry point by
 * process bitness and turns a zero result with a nonzero last error into an exception.
 */
using System;
using System.ComponentModel;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using Microsoft.Win32;
using static ObroRo.Util.Constant;
using System.Windows.Media.Imaging;
using System.Drawing;

namespace ObroRo.Util
{
    /// <summary>
    /// Every member is static, so callers use CommonHelper without creating an instance.
    /// </summary>
    public class CommonHelper
    {
        #region 系统宏定义
        ////获取窗口句柄(窗口标题可能重复)
        ////FindWindow(null, "窗口标题")返回值是整数，就是找到的窗口句柄
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(int hWnd, int Msg, int wParam, ref CustomMsg lParam);
        /// <summary>
        /// FindWindow returns 0 when no top-level window has the given class or title, and only the
        /// first match when several windows share a title.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);
        /// <summary>
        /// 获取当前最上层的窗口
        /// </summary>
        /// <returns></returns>
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        private static extern int GetForegroundWindow();


        /// <summary>
        /// Bound to the 32-bit GetWindowLong export. HideAltTab only reads the extended style
        /// through it, and that style fits in 32 bits.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        public static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);
        /// <summary>
        /// 为一个窗体或控件设置信息
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
        static extern IntPtr IntSetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        /// <summary>
        /// The two imports below are chosen by IntPtr.Size in SetWindowLong, because 32-bit user32
        /// exports only SetWindowLong and not SetWindowLongPtr.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
        static extern int IntSetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Lets SetWindowLong reset the thread's last error, so a leftover code is not read as a
        /// failure.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern void SetLastError(int dwErrorCode);

        /// <summary>
        /// 获取当前最上层窗口的句柄
        /// </summary>
        /// <returns></returns>
        public static int GetCurrenthWnd()
        {
            return GetForegroundWindow();
        }
        /// <summary>
        /// 获取当前WPF窗口的句柄
        /// </summary>
        /// <param name="win"></param>
        /// <returns></returns>
        public static int GetCurrenthWnd(Window win)
        {
            // WindowInteropHelper.Handle is IntPtr.Zero until the window's HWND exists, so this
            // returns 0 if called before the window is shown or sourced.
            WindowInteropHelper helper = new WindowInteropHelper(win);
            return (int)helper.Handle;
        }



        /// <summary>
        /// 获取当前时间戳，默认毫秒级
        /// </summary>
        /// <returns></returns>
        public static T GetTimeStamp<T>(double offset = 0)
        {
            // Milliseconds since 1970-01-01 UTC, shifted by offset milliseconds. For example,
            // offset 1000 gives the timestamp one second from now.
            TimeSpan ts = DateTime.UtcNow.AddMilliseconds(offset) - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // Convert.ToInt64 rounds TotalMilliseconds to the nearest whole number. Only string
            // and long are accepted as T, and any other type throws.
            if (typeof(T) == typeof(string)) return (T)(object)Convert.ToInt64(ts.TotalMilliseconds).ToString();
            else if (typeof(T) == typeof(long)) return (T)(object)Convert.ToInt64(ts.TotalMilliseconds);
            else throw new Exception("wrong type to gettimestamp");
        }
        /// <summary>
        /// 颜色字符串转颜色（OCT/RGB格式）
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static System.Drawing.Color ToColor(string color)
        {
            // Strips '#', lowercases, and drops letters g to z, so only hex digits and any other
            // symbols remain. Spaces or punctuation that survive make Convert.ToInt32 throw
            // FormatException.
            int R, G, B, A = 0;
            color = color.TrimStart(new char[] { '#' });
            color = Regex.Replace(color.ToLower(), "[g-zG-Z]", ""); //字母数字混写
            switch (color.Length)
            {
                // Short form doubles each digit: "f0a" gives ff, 00, aa, so R=255, G=0 and blue
                // 170. The third value is held in A but passed as blue. Alpha comes out as 255.
                case 3: {
                        var s = color.ToCharArray();
                        R = Convert.ToInt32(s[0].ToString() + s[0].ToString(), 16);
                        G = Convert.ToInt32(s[1].ToString() + s[1].ToString(), 16);
                        A = Convert.ToInt32(s[2].ToString() + s[2].ToString(), 16);
                        return System.Drawing.Color.FromArgb(R, G, A);
                    }
                // Long form reads pairs: "#1A2B3C" becomes "1a2b3c", giving R=26, G=43, B=60, with
                // alpha 255.
                case 6:
                    {
                        var s = color.ToCharArray();
                        R = Convert.ToInt32(s[0].ToString() + s[1].ToString(), 16);
                        G = Convert.ToInt32(s[2].ToString() + s[3].ToString(), 16);
                        B = Convert.ToInt32(s[4].ToString() + s[5].ToString(), 16);
                        return System.Drawing.Color.FromArgb(R, G, B);
                    }
                // Any other length, including empty, goes to Color.FromName with the already
                // filtered text.
                default:
                    return System.Drawing.Color.FromName(color);
            }
        }


        public static BitmapImage BitmapToBitmapImage(Bitmap bitmap)
        {
            // The pixel-by-pixel copy uses FromArgb with three components, so every pixel becomes
            // fully opaque and the source alpha is dropped.
            Bitmap tmp = new Bitmap(bitmap.Width, bitmap.Height);//新建一个bmp图片
            BitmapImage bitmapImage = new BitmapImage();
            for (int i = 0; i < bitmap.Width; i++)//逐行扫描 
            {
                for (int j = 0; j < bitmap.Height; j++)
                {
                    System.Drawing.Color color = bitmap.GetPixel(i, j);//获取该点像素的RGB的颜色
                    System.Drawing.Color newColor = System.Drawing.Color.FromArgb(color.R, color.G, color.B);
                    tmp.SetPixel(i, j, newColor);
                }
            }
            using (MemoryStream ms = new MemoryStream())
            {
                tmp.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                bitmapImage.BeginInit();
                // StreamSource gets a fresh stream built from the saved bytes, so it does not
                // depend on ms, which is disposed at the end of the using block.
                bitmapImage.StreamSource = new System.IO.MemoryStream(ms.ToArray());
                bitmapImage.EndInit();
                // Freezing makes the image read-only and usable from threads other than the one
                // that created it.
                bitmapImage.Freeze();
            }
            return bitmapImage;
        }

        /// <summary>
        /// 字节数组生成BitmapImage
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static BitmapImage BytesToBitmapImage(byte[] bytes)
        {
            var image = new BitmapImage();
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                image.BeginInit();
                image.StreamSource = ms;
                // OnLoad decodes the whole stream during EndInit, which is what allows the using
                // block to dispose ms right after.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
                image.Freeze();
            }

            return image;
        }

        /// <summary>
        /// 延时执行动作
        /// </summary>
        /// <param name="timeToDelay">延迟时间(毫秒)</param>
        /// <param name="action">需要延迟执行的事情</param>
        public static void DelayAcion(int timeToDelay, System.Action action)
        {
            // A new foreground thread per call, so a pending action keeps the process alive until
            // it has run.
            Thread task = new Thread(new ThreadStart(() =>
            {
                Thread.Sleep(timeToDelay);
                // The action runs on this worker thread, not the UI thread, so code that touches
                // WPF objects must go through a Dispatcher. An exception thrown here is unhandled
                // on that thread.
                action.Invoke();
            }));
            task.Start();
        }
        #endregion





        #region 窗体操作
        /// <summary>
        /// 设置窗口在Alt + Tab菜单可见性
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="nIndex"></param>
        /// <param name="dwNewLong"></param>
        /// <returns></returns>
        public static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            int error = 0;
            IntPtr result = IntPtr.Zero;

            // Win32 SetWindowLong doesn't clear error on success  
            SetLastError(0);
            // A 4-byte IntPtr means a 32-bit process. The new value is truncated to 32 bits for
            // the plain SetWindowLong call.
            if (System.IntPtr.Size == 4)
            {
                int tempResult = IntSetWindowLong(hWnd, nIndex, IntPtrToInt32(dwNewLong));
                error = Marshal.GetLastWin32Error();
                result = new IntPtr(tempResult);
            }
            else
            {
                result = IntSetWindowLongPtr(hWnd, nIndex, dwNewLong);
                error = Marshal.GetLastWin32Error();
            }

            // The result is the previous value, and that may legitimately be zero, so only zero
            // together with a nonzero last error counts as failure and becomes a Win32Exception.
            if ((result == IntPtr.Zero) && (error != 0))
            {
                throw new System.ComponentModel.Win32Exception(error);
            }

            return result;
        }

        /// <summary>
        /// 设置窗口在Alt + Tab菜单中不可见
        /// </summary>
        /// <param name="window"></param>
        public static void HideAltTab(Window window)
        {
            // The handle is IntPtr.Zero before the window has an HWND, so this must be called
            // after the window is shown or its source is created.
            var wndHelper = new WindowInteropHelper(window);
            //获取当前窗口的扩展样式
            var exStyle = GetWindowLong(wndHelper.Handle, (-20));
            //通过设置SetWindowLong把窗口设为工具窗口(WS_EX_TOOLWINDOW)
            SetWindowLong(wndHelper.Handle, (-20), new IntPtr(exStyle.ToInt64() | 0x80));
        }

        private static int IntPtrToInt32(IntPtr intPtr)
        {
            // unchecked keeps only the low 32 bits instead of throwing OverflowException for
            // values outside the int range.
            return unchecked((int)intPtr.ToInt64());
        }


        #endregion

    }

    /// <summary>
    /// 文字内容
    /// </summary>
    public class TagContent
    {
        /// <summary>
        /// Both fields are public and start as null until assigned.
        /// </summary>
        public string tag;
        public string content;
    }
}
