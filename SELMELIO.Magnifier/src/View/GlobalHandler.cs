/*
 * Intercepts Windows Forms messages before they are dispatched and turns two mouse messages into
 * events for subscribers. A left-button press raises WhenUserMouseLeftButtonDownHandler. A mouse
 * move raises WhenUserDragedHandler only when its key state is exactly MK_LBUTTON, so moving with
 * the left button plus Ctrl or Shift does not count as a drag. Both events pass a null sender and
 * carry only the primary mouse device and the current tick count, with no position.
 */
using System;
using System.Windows.Input;
using System.Windows;

namespace SELMELIO.Magnifier.SpotLight.View
{
    public class GlobalHandler : System.Windows.Forms.IMessageFilter
    {
        public Vector vector;
        //用户拖动，发送拖动事件
        public EventHandler<MouseEventArgs> WhenUserDragedHandler;
        //用户按下鼠标左键，发送按下事件
        public EventHandler<MouseEventArgs> WhenUserMouseLeftButtonDownHandler;

        #region unmange code
        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        private const int WM_LBUTTONDOWN = 0x201;//十六进制的513
        private const int WM_MOUSEMOVE = 0x200;//十六进制的512
        private const int WM_KEYDOWN = 0x100;//十六进制的256
        private const int WM_TOUCH = 0x0240;//十六进制的576
        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        private const int MK_LBUTTON = 0x0001;//十六进制的1 

        /// <summary>
        /// 消息过滤函数 相当于WndProc
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public bool PreFilterMessage(ref System.Windows.Forms.Message m)
        {
            //鼠标左键按下消息
            if (m.Msg == WM_LBUTTONDOWN)
            {
                // This is the low word of lParam; together with the high word below, the test
                // swallows a press only when both coordinates are 7.
                int y = m.LParam.ToInt32() & 0x0000ffff;
                int x = m.LParam.ToInt32() >> 16;
                if (y == x && x == 7)
                {
                    // Returning true stops the press from being dispatched and also skips the
                    // button-down event.
                    return true;
                }
                //用户当前Button状态改变 发送左键按下事件
                WhenUserMouseLeftButtonDownHandler?.Invoke(
                    null, new MouseEventArgs(Mouse.PrimaryDevice, Environment.TickCount)
                );
            }
            //鼠标移动消息
            if (m.Msg == WM_MOUSEMOVE)
            {
                //MK_LBUTTON 表明鼠标左键处于按下状态
                //m.WParam 按键状态 左键按下1 右键按下2
                //详见https://msdn.microsoft.com/en-us/library/windows/desktop/ms645618(v=vs.85).aspx
                if (m.WParam.ToInt32() == MK_LBUTTON)
                {
                    //用户当前Button状态改变 发送鼠标拖拽事件
                    WhenUserDragedHandler?.Invoke(
                        null, new MouseEventArgs(Mouse.PrimaryDevice, Environment.TickCount));
                }
            }
            // Every other message continues to normal dispatch, including those that raised an
            // event.
            return false;
        }
        #endregion

    }
}
