using System.Windows;
using System.Windows.Controls;
using SELMELIO.Utilities;

namespace lantevan.sdk.reader.Lesson.Extensions
{
    /// <summary>Scrolling helpers of list boxes.</summary>
    public static class ListBoxExtensions
    {
        /// <summary>
        /// Scrolls the list box so that the given item stands in the middle of its view (as far
        /// as the list allows); before the list has a scroll viewer it only scrolls the item into view.
        /// </summary>
        public static void OffsetOfCenter(this ListBox listBox, object item)
        {
            if (listBox == null || item == null)
            {
                return;
            }
            var container = listBox.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
            var viewer = VisualHelper.FindFirstVisualChild<ScrollViewer>(listBox, null);
            if (container == null || viewer == null)
            {
                listBox.ScrollIntoView(item);
                return;
            }
            Point pos = container.TransformToAncestor(viewer).Transform(new Point(0, 0));
            if (viewer.ScrollableWidth > 0)
            {
                double offset = viewer.HorizontalOffset + pos.X + container.ActualWidth / 2 - viewer.ViewportWidth / 2;
                viewer.ScrollToHorizontalOffset(System.Math.Max(0, System.Math.Min(offset, viewer.ScrollableWidth)));
            }
            if (viewer.ScrollableHeight > 0)
            {
                double offset = viewer.VerticalOffset + pos.Y + container.ActualHeight / 2 - viewer.ViewportHeight / 2;
                viewer.ScrollToVerticalOffset(System.Math.Max(0, System.Math.Min(offset, viewer.ScrollableHeight)));
            }
        }
    }
}
