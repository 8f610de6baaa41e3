// Stand-in for GongSolutions.Wpf.DragDrop (not served by any registry here): a small working
// replacement. What a drag started on: the control, the item container under the mouse, the items
// (the selected ones when the pressed item is selected) and their group.
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    public class DragInfo : IDragInfo
    {
        /// <summary>A drag from a plain element, with no items (the caller sets Data).</summary>
        public DragInfo(UIElement visualSource)
        {
            VisualSource = visualSource;
            DataFormat = DragDrop.DataFormat;
            SourceItems = Enumerable.Empty<object>();
        }

        /// <summary>A drag from an items control, at the pressed point.</summary>
        public DragInfo(object sender, MouseButtonEventArgs e)
            : this(sender as UIElement)
        {
            DragStartPosition = e.GetPosition(VisualSource);
            var itemsControl = sender as ItemsControl;
            if (itemsControl == null)
            {
                return;
            }
            SourceCollection = itemsControl.ItemsSource ?? itemsControl.Items;
            var container = DragDrop.ContainerAt(itemsControl, e.OriginalSource as DependencyObject);
            if (container == null)
            {
                IsGroupDrag = DragDrop.FindAncestor<GroupItem>(e.OriginalSource as DependencyObject) != null;
                SourceGroup = DragDrop.FindAncestor<GroupItem>(e.OriginalSource as DependencyObject)?.Content as CollectionViewGroup;
                if (SourceGroup != null)
                {
                    SourceItem = SourceGroup;
                    SourceItems = new[] { SourceGroup };
                }
                return;
            }
            VisualSourceItem = container;
            SourceItem = itemsControl.ItemContainerGenerator.ItemFromContainer(container);
            SourceGroup = DragDrop.FindAncestor<GroupItem>(container)?.Content as CollectionViewGroup;
            IList selected = (itemsControl as ListBox)?.SelectedItems ?? (itemsControl as MultiSelector)?.SelectedItems;
            if (selected != null && selected.Count > 1 && selected.Contains(SourceItem))
            {
                SourceItems = selected.Cast<object>().ToList();
            }
            else
            {
                SourceItems = new[] { SourceItem };
            }
        }

        public object Data { get; set; }
        public DragDropEffects Effects { get; set; }
        public DataFormat DataFormat { get; set; }
        public Point DragStartPosition { get; }
        public UIElement VisualSource { get; }
        public UIElement VisualSourceItem { get; }
        public IEnumerable SourceCollection { get; }
        public object SourceItem { get; }
        public IEnumerable SourceItems { get; }
        public CollectionViewGroup SourceGroup { get; }
        public bool IsGroupDrag { get; }
    }
}
