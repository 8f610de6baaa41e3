// Stand-in for the MouseKeyHook library (Gma.System.MouseKeyHook), which no package registry serves:
// the events of a global hook that callers subscribe to, released by Dispose.
using System;
using System.Windows.Forms;

namespace Gma.System.MouseKeyHook
{
    public interface IKeyboardMouseEvents : IDisposable
    {
        /// <summary>
        /// A mouse button went down anywhere on the desktop.
        /// </summary>
        event MouseEventHandler MouseDown;
    }
}
