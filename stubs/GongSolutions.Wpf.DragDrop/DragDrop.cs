// Stand-in for GongSolutions.Wpf.DragDrop (not served by any registry here): a small working
// replacement. The data format of a drag's data, and the drag under way, which the code sets
// before it starts the system drag.
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DragDrop
    {
        public static readonly DataFormat DataFormat = DataFormats.GetDataFormat("GongSolutions.Wpf.DragDrop");

        /// <summary>The drag under way (set by the source before the system drag starts).</summary>
        public static IDragInfo m_DragInfo;
    }
}
