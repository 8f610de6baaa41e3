using System;
using System.Windows.Forms;

namespace SELMELIO.Utilities
{
    /// <summary>A window message received by a message window (e.g. WM_COPYDATA from a web page).</summary>
    public class WinMessageArgs : EventArgs
    {
        public WinMessageArgs(Message message)
        {
            Message = message;
        }

        public Message Message { get; }
    }
}
