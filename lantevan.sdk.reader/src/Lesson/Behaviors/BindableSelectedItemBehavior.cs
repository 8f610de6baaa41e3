/*
 * Exposes a TreeView's selection as a bindable SelectedItem dependency property, because
 * TreeView.SelectedItem is read-only. OnAttached subscribes to the tree's SelectedItemChanged, and
 * each new selection is copied into SelectedItem. In the other direction, a value set from outside
 * only affects the tree when it is a TreeViewItem, which is then marked selected. Any other value
 * is stored without touching the tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace lantevan.sdk.reader.Lesson.Behaviors
{
    /// <summary>
    /// 可绑定选中行为
    /// </summary>
    public class BindableSelectedItemBehavior: Behavior<TreeView>
    {
        /// <summary>
        /// 选中属性
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(BindableSelectedItemBehavior),
                new UIPropertyMetadata(null, OnSelectedItemChanged));

        /// <summary>
        /// 选中属性
        /// </summary>
        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// 选中属性修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnSelectedItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is TreeViewItem item)
            {
                item.SetValue(TreeViewItem.IsSelectedProperty, true);
            }
        }

        /// <summary>
        /// 依附于属性
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            // OnDetaching removes this subscription again, so a detached behavior keeps no handler
            // on the tree.
            AssociatedObject.SelectedItemChanged += OnTreeViewSelectedItemChanged;
        }

        /// <summary>
        /// 离开依附于属性
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (AssociatedObject != null)
            {
                AssociatedObject.SelectedItemChanged -= OnTreeViewSelectedItemChanged;
            }
        }

        /// <summary>
        /// TreeView选中行为
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Writing the property pushes the value out through any binding and also runs
            // OnSelectedItemChanged.
            SelectedItem = e.NewValue;
        }

    }
}
