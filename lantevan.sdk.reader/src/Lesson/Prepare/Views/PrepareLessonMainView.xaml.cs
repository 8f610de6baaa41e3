/*
 * Code-behind for the lesson-preparation view, bound to the shared PrepareLessonMainViewModel
 * instance except in the designer. It applies group renames made in an EditableTextBlock to the
 * group and its pages. It forwards tree-item mouse presses and releases to prepareLb's preview
 * handlers, and it undoes the expand or collapse that a double-click causes on a non-page item.
 */
using GongSolutions.Wpf.DragDrop.Utilities;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SELMELIO.Utilities;
using lantevan.sdk.reader.Lesson.Prepare.ViewModels;
using lantevan.sdk.reader.Lesson.UserControls;
using lantevan.sdk.models.LessonData;

namespace lantevan.sdk.reader.Lesson.Prepare.Views
{
    /// <summary>
    ///     PrepareLessonMainView.xaml 的交互逻辑
    /// </summary>
    public partial class PrepareLessonMainView : UserControl
    {
        public PrepareLessonMainView()
        {
            InitializeComponent();

            // Returning in design mode keeps the designer from creating the shared view model
            // instance.
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            DataContext = PrepareLessonMainViewModel.Instance;
        }

        /// <summary>
        /// A rename copies the new name into each page's ResGroupType and stamps each page with the
        /// group's Id. Tags that are not a group are ignored.
        /// </summary>
        private void EditableTextBlock_OnReInputCompleted(object sender, string oldText, string newText)
        {
            var txtblock = sender as EditableTextBlock;
            var group = txtblock.Tag as CoursewarePageGroup;
            if (group == null) return;

            group.GroupName = newText;
            group.Pages.ToList().ForEach(p => p.ResGroupType = newText);
            group.Pages.ToList().ForEach(p => p.GroupId = group.Id);
        }

        /// <summary>
        /// The item is focused before the press is forwarded, so focus follows the clicked item.
        /// </summary>
        private void ItemLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var item = VisualHelper.VisualUpwardSearch<TreeViewItem>(sender as DependencyObject) as TreeViewItem;
            item.Focus();
            prepareLb.OnTreeViewItemPreviewMouseDown(item, prepareLb);
        }

        private void ItemLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var item = VisualHelper.VisualUpwardSearch<TreeViewItem>(sender as DependencyObject) as TreeViewItem;
            prepareLb.OnTreeViewItemPreviewMouseUp(item, prepareLb);
        }

        /// <summary>
        /// A right press on a page that is already selected is not forwarded, which leaves the
        /// current selection as it is; on other items it acts like a left press.
        /// </summary>
        private void ItemRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var item = VisualHelper.VisualUpwardSearch<TreeViewItem>(sender as DependencyObject) as TreeViewItem;
            var model = item.DataContext as CoursewarePageData;
            if (model != null && model.IsSelected) return;
            item.Focus();
            prepareLb.OnTreeViewItemPreviewMouseDown(item, prepareLb);
        }

        private void ItemRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var item = VisualHelper.VisualUpwardSearch<TreeViewItem>(sender as DependencyObject) as TreeViewItem;
            var model = item.DataContext as CoursewarePageData;
            if (model != null && model.IsSelected) return;
            prepareLb.OnTreeViewItemPreviewMouseUp(item, prepareLb);
        }

        /// <summary>
        /// Page items are skipped. On any other item, one-shot handlers are attached to catch the
        /// expand or collapse that the double-click triggers.
        /// </summary>
        private void PrepareLb_OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = (e.OriginalSource as DependencyObject).GetVisualAncestor<TreeViewItem>();
            if (item == null) return;
            if (item.DataContext is CoursewarePageData) return;
            item.Expanded += PrepareLb_OnExpanded;
            item.Collapsed += PrepareLb_OnExpanded;
        }

        /// <summary>
        /// The handlers are removed before IsExpanded is flipped back, so the event that the flip
        /// raises is not caught again. For example, a collapsed group that a double-click expands
        /// ends up collapsed again.
        /// </summary>
        private void PrepareLb_OnExpanded(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as TreeViewItem;
            item.Expanded -= PrepareLb_OnExpanded;
            item.Collapsed -= PrepareLb_OnExpanded;
            item.IsExpanded = !item.IsExpanded;
            e.Handled = true;
        }
    }
}
