// Stand-in for GongSolutions.Wpf.DragDrop (not served by any registry here): a small working
// replacement. Where a drop would land: the item container under the mouse, whether the mouse is in
// its first quarter (before), last quarter (after) or middle (on it), the index that gives, and the
// group it is in.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GongSolutions.Wpf.DragDrop.Utilities;

namespace GongSolutions.Wpf.DragDrop
{
    public class DropInfo : IDropInfo
    {
        public DropInfo(object sender, DragEventArgs e, IDragInfo dragInfo)
        {
            DragInfo = dragInfo;
            VisualTarget = sender as UIElement;
            DropPosition = e.GetPosition(VisualTarget);
            var format = dragInfo?.DataFormat ?? DragDrop.DataFormat;
            Data = dragInfo != null ? dragInfo.Data : e.Data.GetDataPresent(format.Name) ? e.Data.GetData(format.Name) : e.Data;
            IsSameDragDropContextAsSource = dragInfo != null;

            var itemsControl = sender as ItemsControl;
            if (itemsControl == null)
            {
                return;
            }
            TargetCollection = itemsControl.ItemsSource ?? itemsControl.Items;
            var container = DragDrop.ContainerAt(itemsControl, e.OriginalSource as DependencyObject);
            var groupItem = DragDrop.FindAncestor<GroupItem>((DependencyObject)container ?? e.OriginalSource as DependencyObject);
            TargetGroup = groupItem?.Content as CollectionViewGroup;
            if (container == null)
            {
                IsGroupDrag = groupItem != null;
                InsertIndex = itemsControl.Items.Count;
                UnfilteredInsertIndex = Count(TargetCollection);
                InsertPosition = RelativeInsertPosition.AfterTargetItem;
                return;
            }
            VisualTargetItem = container;
            TargetItem = itemsControl.ItemContainerGenerator.ItemFromContainer(container);
            int index = itemsControl.ItemContainerGenerator.IndexFromContainer(container);
            var pos = e.GetPosition(container);
            double size = container.RenderSize.Height;
            double at = pos.Y;
            if (itemsControl is ListBox lb && lb.ItemsPanel != null && IsHorizontal(container))
            {
                size = container.RenderSize.Width;
                at = pos.X;
            }
            if (at < size / 4)
            {
                InsertPosition = RelativeInsertPosition.BeforeTargetItem;
                InsertIndex = index;
            }
            else if (at > size * 3 / 4)
            {
                InsertPosition = RelativeInsertPosition.AfterTargetItem;
                InsertIndex = index + 1;
            }
            else
            {
                InsertPosition = RelativeInsertPosition.TargetItemCenter | (at < size / 2 ? RelativeInsertPosition.BeforeTargetItem : RelativeInsertPosition.AfterTargetItem);
                InsertIndex = at < size / 2 ? index : index + 1;
            }
            var list = TypeUtilities.TryGetList(TargetCollection);
            int unfiltered = list != null ? list.IndexOf(TargetItem) : -1;
            UnfilteredInsertIndex = unfiltered < 0 ? InsertIndex : unfiltered + (InsertIndex > index ? 1 : 0);
        }

        public object Data { get; }
        public IDragInfo DragInfo { get; }
        public Point DropPosition { get; }
        public Type DropTargetAdorner { get; set; }
        public DragDropEffects Effects { get; set; }
        public int InsertIndex { get; }
        public int UnfilteredInsertIndex { get; }
        public RelativeInsertPosition InsertPosition { get; }
        public IEnumerable TargetCollection { get; }
        public object TargetItem { get; }
        public CollectionViewGroup TargetGroup { get; }
        public UIElement VisualTarget { get; }
        public UIElement VisualTargetItem { get; }
        public bool IsSameDragDropContextAsSource { get; }
        public bool IsGroupDrag { get; }

        private static bool IsHorizontal(UIElement container)
        {
            var panel = System.Windows.Media.VisualTreeHelper.GetParent(container) as StackPanel;
            return panel != null && panel.Orientation == Orientation.Horizontal || System.Windows.Media.VisualTreeHelper.GetParent(container) is WrapPanel;
        }

        private static int Count(IEnumerable items)
        {
            int n = 0;
            if (items != null)
            {
                foreach (var _ in items)
                {
                    n++;
                }
            }
            return n;
        }
    }
}
