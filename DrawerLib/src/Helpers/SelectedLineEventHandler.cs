using System.Windows.Shapes;

namespace DrawerLib.Helpers
{
    /// <summary>
    /// Raised by the Drawer when a line is picked; the line is the shape's own.
    /// </summary>
    public delegate void SelectedLineEventHandler(Line line);
}
