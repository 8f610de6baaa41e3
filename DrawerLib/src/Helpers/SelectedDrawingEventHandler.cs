using DrawerLib.Drawers;

namespace DrawerLib.Helpers
{
    /// <summary>
    /// Raised by the Drawer when a shape in its container is picked.
    /// </summary>
    public delegate void SelectedDrawingEventHandler(XShape xShape);
}
