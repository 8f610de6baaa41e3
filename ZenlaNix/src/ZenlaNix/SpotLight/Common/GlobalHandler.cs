/*
 * Watches raw window messages before dispatch and reports left-button presses, and mouse moves
 * made while that button is held, to the two handler fields, so a subscriber can tell a press from
 * a drag.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace ZenlaNix.SpotLight.Common
{
	public class GlobalHandler : System.Windows.Forms.IMessageFilter
    {
        #region UserDragSearchWindow-判断用户是否是在鼠标按下移动

        public Vector vector;
        public EventHandler<MouseEventArgs> WhenUserDragedHandler;
        public EventHandler<MouseEventArgs> WhenUserMouseLeftButtonDownHandler;

        //用户左键按下
        private const int WM_LBUTTONDOWN = 0x201;
        //鼠标移动的消息
        private const int WM_MOUSEMOVE = 0x200;
        //按键
        private const int WM_KEYDOWN = 0x100;
        private const int WM_TOUCH = 0x0240;

        //当：wParam参数为MK_LBUTTON左键按下，执行鼠标移到动事件
        private const int MK_LBUTTON = 0x0001;
        public bool PreFilterMessage(ref System.Windows.Forms.Message m)

        {
            if (m.Msg == WM_LBUTTONDOWN)
            {
                // The low 16 bits of LParam hold the x coordinate and the high bits hold y.
                var left = m.LParam.ToInt32() & 0xFFFF;
                var top = m.LParam.ToInt32() >> 16;

                // A press at exactly (7,7) is swallowed: returning true stops dispatch and skips
                // the handler.
                if (left == top && top == 7)
                {
                    return true;
                }

                WhenUserMouseLeftButtonDownHandler?.Invoke(null, new MouseEventArgs(Mouse.PrimaryDevice, System.Environment.TickCount));
            }

            if (m.Msg == WM_MOUSEMOVE)
            {
                // WParam must equal MK_LBUTTON exactly, so a move with Shift or another button
                // also held raises nothing.
                if (m.WParam.ToInt32() == 0x0001)
                {
                    WhenUserDragedHandler?.Invoke(null, new MouseEventArgs(Mouse.PrimaryDevice, System.Environment.TickCount));
                }
            }
            // Returning false lets every other message dispatch as usual.
            return false;
        }

        #endregion
    }
}
