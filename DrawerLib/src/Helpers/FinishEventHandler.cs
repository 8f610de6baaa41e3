namespace DrawerLib.Helpers
{
    /// <summary>
    /// Raised by the Drawer when a shape is finished.
    /// </summary>
    public delegate void FinishEventHandler();
}
