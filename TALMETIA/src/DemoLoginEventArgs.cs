using System;

namespace TALMETIA
{
    /// <summary>
    /// The login panel's sign-in or sign-out; the portal session it leaves is in LANTEVAN.
    /// </summary>
    public class DemoLoginEventArgs : EventArgs
    {
    }
}
