using System;

namespace lantevan.sdk.utility.Events.Args
{
    /// <summary>
    /// A window's maximise or minimise button was pressed: whether it was maximised.
    /// </summary>
    public class OnMaximizEventArgs : EventArgs
    {
        public OnMaximizEventArgs(bool isMaximized)
        {
            IsMaximized = isMaximized;
        }

        public bool IsMaximized { get; private set; }
    }
}
