namespace DrawerLib.Helpers
{
    /// <summary>
    /// Raised by the Drawer when the picked line is let go.
    /// </summary>
    public delegate void CancelSelectedLineEventHandler();
}
