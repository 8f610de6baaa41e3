using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace lantevan.sdk.reader.Lesson.UserControls
{
    /// <summary>
    /// 多选树: a tree of lesson pages where Ctrl adds or removes a page and Shift selects the pages
    /// between the last one and this one. The chosen items are kept in SelectedItems (bindable) and
    /// each item's own IsSelected, where it has one, follows.
    /// </summary>
    public class MultiSelectTreeView : TreeView
    {
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.RegisterAttached(
            "SelectedItems", typeof(IList), typeof(MultiSelectTreeView), new PropertyMetadata(null));

        private object mAnchorItem;
        private object mPressedSelectedItem;

        public static IList GetSelectedItems(DependencyObject obj)
        {
            if (obj == null)
            {
                return null;
            }
            var list = (IList)obj.GetValue(SelectedItemsProperty);
            if (list == null)
            {
                // Unbound: the tree keeps its own list.
                list = new ObservableCollection<object>();
                obj.SetValue(SelectedItemsProperty, list);
            }
            return list;
        }

        public static void SetSelectedItems(DependencyObject obj, IList value)
        {
            obj.SetValue(SelectedItemsProperty, value);
        }

        /// <summary>A press on an item: selects it as Ctrl/Shift/plain click says.</summary>
        public void OnTreeViewItemPreviewMouseDown(TreeViewItem item, MultiSelectTreeView tree)
        {
            mPressedSelectedItem = null;
            if (item == null || tree == null)
            {
                return;
            }
            var data = item.DataContext;
            var selected = GetSelectedItems(tree);
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                SetSelected(selected, data, !selected.Contains(data));
                mAnchorItem = data;
            }
            else if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift && mAnchorItem != null)
            {
                SelectRange(tree, item, selected, data);
            }
            else if (selected.Contains(data))
            {
                // The selection may be dragged: a plain press on a chosen item keeps it until the
                // release.
                mPressedSelectedItem = data;
            }
            else
            {
                ClearSelection(selected);
                SetSelected(selected, data, true);
                mAnchorItem = data;
            }
        }

        /// <summary>The release after a plain press on a chosen item leaves only that item chosen.</summary>
        public void OnTreeViewItemPreviewMouseUp(TreeViewItem item, MultiSelectTreeView tree)
        {
            if (item == null || tree == null || mPressedSelectedItem == null || item.DataContext != mPressedSelectedItem)
            {
                mPressedSelectedItem = null;
                return;
            }
            var selected = GetSelectedItems(tree);
            ClearSelection(selected);
            SetSelected(selected, mPressedSelectedItem, true);
            mAnchorItem = mPressedSelectedItem;
            mPressedSelectedItem = null;
        }

        private void SelectRange(MultiSelectTreeView tree, TreeViewItem item, IList selected, object data)
        {
            // The range is taken among the item's siblings (the pages of one group).
            var parent = ItemsControlFromItemContainer(item) ?? tree;
            var siblings = parent.Items.Cast<object>().ToList();
            int from = siblings.IndexOf(mAnchorItem);
            int to = siblings.IndexOf(data);
            if (from < 0 || to < 0)
            {
                ClearSelection(selected);
                SetSelected(selected, data, true);
                mAnchorItem = data;
                return;
            }
            ClearSelection(selected);
            for (int i = System.Math.Min(from, to); i <= System.Math.Max(from, to); i++)
            {
                SetSelected(selected, siblings[i], true);
            }
        }

        private static void ClearSelection(IList selected)
        {
            foreach (var data in selected.Cast<object>().ToList())
            {
                SetSelected(selected, data, false);
            }
        }

        private static void SetSelected(IList selected, object data, bool isSelected)
        {
            if (data == null)
            {
                return;
            }
            if (isSelected && !selected.Contains(data))
            {
                selected.Add(data);
            }
            else if (!isSelected)
            {
                selected.Remove(data);
            }
            var prop = data.GetType().GetProperty("IsSelected");
            if (prop != null && prop.PropertyType == typeof(bool) && prop.CanWrite)
            {
                prop.SetValue(data, isSelected);
            }
        }
    }
}
