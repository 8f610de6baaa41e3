using System;
using System.Windows;

namespace DrawerLib.Drawers
{
    /// <summary>
    /// A solid drawn in two stages: the base is dragged, then the height follows the pointer
    /// until the next click.
    /// </summary>
    public interface ICubeShape
    {
        void CreateLine();
        void UpdateLine(Point e);
        void DrawMinor();

        /// <summary>
        /// Finishes the solid and hands the Drawer back to selection.
        /// </summary>
        void timeCycle(object sender, EventArgs e);
    }
}
