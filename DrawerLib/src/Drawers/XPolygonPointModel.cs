/*
 * Plain mutable holder that pairs a WPF point and an integer with a TextBlock and a Path element.
 */
using System.Windows.Controls;
using System.Windows.Shapes;

namespace DrawerLib.Drawers
{
    public class XPolygonPointModel
    {
        public TextBlock AngleTxt { get; set; }
        /// <summary>
        /// The full name names the WPF double-precision Point from System.Windows.
        /// </summary>
        public System.Windows.Point Location { get; set; }
        public int Direction { get; set; }
        public Path path { get; set; }
    }
}
