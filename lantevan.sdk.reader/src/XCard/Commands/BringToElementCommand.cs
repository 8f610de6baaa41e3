using System.Collections.Generic;
using System.Linq;
using lantevan.sdk.reader.XCard.Items;

namespace lantevan.sdk.reader.XCard.Commands
{
    /// <summary>
    /// Brings a card element to the front or sends it to the back.
    /// </summary>
    public static class BringToElementCommand
    {
        /// <summary>
        /// Numbers the elements' stacking (Z) from 0 in their present order, with the element
        /// last (front) or first (back).
        /// </summary>
        public static void UpdateZOrder(CanvasDragItem item, bool toFront, List<CanvasDragItem> items)
        {
            if (item == null) return;
            var order = items.Where(p => p != item).OrderBy(p => p.Z).ToList();
            if (toFront) order.Add(item);
            else order.Insert(0, item);
            for (int i = 0; i < order.Count; i++)
            {
                order[i].Z = i;
            }
        }
    }
}
