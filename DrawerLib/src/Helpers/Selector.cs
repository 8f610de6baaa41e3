using DrawerLib.Drawers;

namespace DrawerLib.Helpers
{
    /// <summary>
    /// The shape the user picked: a shape in its container, or a line.
    /// </summary>
    public class Selector
    {
        private XShape selected;

        /// <summary>
        /// True while a shape is being drawn; nothing is picked meanwhile.
        /// </summary>
        public bool IsDrawing { get; set; }

        /// <summary>
        /// The picked shape; null when none is, or when its container was deselected on the board.
        /// </summary>
        public XShape GetSelectedItem()
        {
            if (selected?.OwnedControl != null && !System.Windows.Controls.Primitives.Selector.GetIsSelected(selected.OwnedControl))
                return null;
            return selected;
        }

        internal void Select(XShape shape)
        {
            selected = shape;
        }

        internal void Clear()
        {
            selected = null;
        }
    }
}
