using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using SELMELIO.Models;

namespace SELMELIO.Controls.UserControls
{
    /// <summary>
    /// 下拉树: a drop-down that shows a chapter tree (ChaptersModel roots with their SubChaptersList).
    /// Picking a chapter closes the drop-down, shows its name and hands it to TreeItemSelected.
    /// </summary>
    public class ComBoxTree : UserControl
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(ComBoxTree), new PropertyMetadata(null, (d, e) => ((ComBoxTree)d).mTree.ItemsSource = (IEnumerable)e.NewValue));

        private readonly ToggleButton mToggle = new ToggleButton { HorizontalContentAlignment = HorizontalAlignment.Left, Padding = new Thickness(6, 0, 6, 0) };
        private readonly TreeView mTree = new TreeView { MinHeight = 120, MaxHeight = 300 };

        public ComBoxTree()
        {
            var template = new HierarchicalDataTemplate(typeof(ChaptersModel)) { ItemsSource = new Binding("SubChaptersList") };
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            template.VisualTree = text;
            mTree.ItemTemplate = template;
            mTree.SelectedItemChanged += Tree_SelectedItemChanged;

            var popup = new Popup { PlacementTarget = mToggle, Placement = PlacementMode.Bottom, StaysOpen = false, Child = mTree };
            popup.SetBinding(Popup.IsOpenProperty, new Binding("IsChecked") { Source = mToggle, Mode = BindingMode.TwoWay });
            popup.Opened += (s, e) => mTree.MinWidth = ActualWidth;

            var grid = new Grid();
            grid.Children.Add(mToggle);
            grid.Children.Add(popup);
            Content = grid;
        }

        /// <summary>The chapters shown (roots).</summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>Called with the chapter picked.</summary>
        public Action<ChaptersModel> TreeItemSelected { get; set; }

        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var chapter = e.NewValue as ChaptersModel;
            if (chapter == null)
            {
                return;
            }
            mToggle.Content = chapter.Name;
            mToggle.IsChecked = false;
            TreeItemSelected?.Invoke(chapter);
        }
    }
}
