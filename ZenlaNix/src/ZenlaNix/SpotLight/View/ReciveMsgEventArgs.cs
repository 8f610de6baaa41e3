using System;
using System.Collections.Generic;

namespace ZenlaNix.SpotLight.View
{
    /// <summary>
    /// Messages a window sends to its host.
    /// </summary>
    public class ReciveMsgEventArgs : EventArgs
    {
        public List<string> RcvedMsg { get; } = new List<string>();
    }
}
