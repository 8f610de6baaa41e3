/*
 * Broadcasts window messages to all top-level windows through user32. The static constructor
 * registers a message ID for the "Shutdown me" string, and every process that registers the same
 * string gets the same ID. PostMessage() first invokes the local Esc handler, then broadcasts that
 * ID. PostMessage(uint) broadcasts a message ID the caller supplies. Failures are logged, not
 * rethrown.
 */
using System;
using System.Runtime.InteropServices;
using SELMELIO.Logs;

namespace lantevan.sdk.reader.Common
{
    static class WindowsMessageHelper
    {
        /// <summary>
        /// Invoked with a null sender and null arguments just before the shutdown broadcast.
        /// </summary>
        public static EventHandler UserPressEscToExitHandler = null;   //监听用户按下Esc
        const int HWND_BROADCAST = 0xffff;   //向这个窗口头发送消息
        static string mShutdownMsgStr = "Shutdown me";
        /// <summary>
        /// Zero if RegisterWindowMessage fails, since that is its failure return.
        /// </summary>
        public static uint mShutdownMsg;

        #region 导入其他程序方法
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool PostMessage(int hhwnd, uint msg, IntPtr wparam, IntPtr lparam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SendNotifyMessage(int hWnd, uint Msg, IntPtr wparam, IntPtr lparam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint RegisterWindowMessage(string lpString);

        static WindowsMessageHelper()
        {
            mShutdownMsg = RegisterWindowMessage(mShutdownMsgStr);
        }
        #endregion

        /// <summary>
        /// The local handler runs first so this process reacts before the broadcast. An exception
        /// from the handler skips the broadcast, because both are in the same try.
        /// </summary>
        public static void PostMessage()
        {
            try
            {
                if (UserPressEscToExitHandler != null)
                    UserPressEscToExitHandler(null, null);      //先处理本程序的事件
                PostMessage(HWND_BROADCAST, mShutdownMsg, IntPtr.Zero, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("发送关闭命令失败：" + ex);
            }
        }


        public static void PostMessage(uint msg)
        {
            try
            {
                PostMessage(HWND_BROADCAST, msg, IntPtr.Zero, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("发送命令失败：" + ex);
            }
        }
    }
}
