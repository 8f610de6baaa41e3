/*
 * An attached boolean property that, when switched on for a MultiSelectTreeView, scrolls the
 * container of its last selected CoursewarePageData into view. All the work happens in the change
 * callback, so it runs only when the value really changes. Setting true while it is already true
 * does not scroll again.
 */
using lantevan.sdk.models.LessonData;
using lantevan.sdk.reader.Lesson.Extensions;
using lantevan.sdk.reader.Lesson.UserControls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace lantevan.sdk.reader.Lesson.Behaviors
{
    /// <summary>
    /// 自动滚动行为（TreeViewItemContainer）
    /// </summary>
    public class AutoScrollBehavior
    {
        /// <summary>
        /// 自动滚动属性
        /// </summary>
        public static readonly DependencyProperty AutoScrollProperty =
        DependencyProperty.RegisterAttached("AutoScroll",
                                            typeof(bool),
                                            typeof(AutoScrollBehavior),
                                            new FrameworkPropertyMetadata(false, AutoScrollPropertyChanged));

        /// <summary>
        /// 自动滚动属性更改
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        public static void AutoScrollPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            MultiSelectTreeView treeView = obj as MultiSelectTreeView;
            // Only CoursewarePageData entries count, and the last one wins. With none selected,
            // the method returns before looking for a container.
            var data = MultiSelectTreeView.GetSelectedItems(treeView).OfType<CoursewarePageData>().LastOrDefault();
            if (data == null) return;
            TreeViewItem treeViewItem = treeView?.ItemContainerGenerator.ContainerFromItemRecursive(treeView, data);
            // Nothing scrolls when no container is found for the item or when the property was
            // changed to false.
            if (treeViewItem != null && (bool)args.NewValue)
            {
                treeViewItem?.BringIntoView();
            }
        }

        /// <summary>
        /// 获取AutoScrollProperty
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetAutoScroll(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoScrollProperty);
        }

        /// <summary>
        /// 设置AutoScrollProperty
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetAutoScroll(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoScrollProperty, value);
        }
    }
}
