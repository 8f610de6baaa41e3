using System;

namespace miviTo
{
    /// <summary>
    /// A WinForms message filter that tells WhenUserActivedHandler of every key press, mouse move,
    /// click and touch of the application; the messages go on as usual.
    /// </summary>
    public class GlobalHandler : System.Windows.Forms.IMessageFilter
    {
        private const int WM_KEYDOWN = 0x100;
        private const int WM_MOUSEMOVE = 0x200;
        private const int WM_LBUTTONDOWN = 0x201;
        private const int WM_RBUTTONDOWN = 0x204;
        private const int WM_MOUSEWHEEL = 0x20A;
        private const int WM_TOUCH = 0x240;

        public EventHandler WhenUserActivedHandler;

        public bool PreFilterMessage(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case WM_KEYDOWN:
                case WM_MOUSEMOVE:
                case WM_LBUTTONDOWN:
                case WM_RBUTTONDOWN:
                case WM_MOUSEWHEEL:
                case WM_TOUCH:
                    WhenUserActivedHandler?.Invoke(this, EventArgs.Empty);
                    break;
            }
            return false;
        }
    }
}
