/*
 * Thumbnail list of twelve whiteboard backgrounds that applies the chosen one to the current page.
 * The constructor fills BackgroundList with .jpg resource paths, binds the control to itself and
 * marks the first entry selected. A click on an entry (Viewbox_MouseLeftButtonUp) or an outside
 * call (ChangeSelection) loads the matching .png as the view model's BackgroundImage and records
 * the .jpg path on the current page's data. Either path does this only while that page's
 * IsBackgroundUnchanged is false. The up and down buttons step the ListBox selection with
 * wrap-around, and each selection change scrolls the new item into view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using static VirtualWhiteboard.ViewModels.HelperMethod;

namespace VirtualWhiteboard
{
    /// <summary>
    /// ucBackgroundList.xaml 的交互逻辑
    /// </summary>
    public partial class ucBackgroundList : UserControl
    {
        public ucBackgroundList()
        {
            InitializeComponent();
            this.BackgroundList = new List<BackgroundListItem>() {
            new BackgroundListItem(){Img= "/VirtualWhiteboard;component/Resources/WBBackground.jpg" },
            new BackgroundListItem(){ Img= "/VirtualWhiteboard;component/Resources/WBBackground1.jpg" },
            new BackgroundListItem(){ Img="/VirtualWhiteboard;component/Resources/WBBackground2.jpg" },
            new BackgroundListItem(){ Img="/VirtualWhiteboard;component/Resources/WBBackground3.jpg" },
            new BackgroundListItem(){ Img="/VirtualWhiteboard;component/Resources/WBBackground4.jpg" },
            new BackgroundListItem(){ Img="/VirtualWhiteboard;component/Resources/WBBackground5.jpg" },
            new BackgroundListItem(){ Img="/VirtualWhiteboard;component/Resources/WBBackground6.jpg" },
            new BackgroundListItem(){ Img="/VirtualWhiteboard;component/Resources/WBBackground7.jpg" },
            new BackgroundListItem(){ Img="/VirtualWhiteboard;component/Resources/WBBackground8.jpg" },
            new BackgroundListItem(){ Img="/VirtualWhiteboard;component/Resources/WBBackground9.jpg" },
            new BackgroundListItem(){ Img="/VirtualWhiteboard;component/Resources/WBBackground10.jpg" },
            new BackgroundListItem(){ Img="/VirtualWhiteboard;component/Resources/WBBackground11.jpg" }};

            // Bindings resolve against this control, and BackgroundList raises no change
            // notification, so the list has to be assigned before this line for the first binding
            // pass to see it.
            this.DataContext = this;
            // SelectionChanged is attached on Loaded and detached on Unloaded, so the scroll
            // handler runs only while the control is in the visual tree.
            this.Loaded += UcBackgroundList_Loaded;
            this.Unloaded += UcBackgroundList_Unloaded;
            this.BackgroundList[0].IsSelected = true;
        }

        private void UcBackgroundList_Unloaded(object sender, RoutedEventArgs e)
        {
            this.list.SelectionChanged -= List_SelectionChanged;

        }

        private void UcBackgroundList_Loaded(object sender, RoutedEventArgs e)
        {
            this.list.SelectionChanged += List_SelectionChanged;


        }
        private void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            this.list.ScrollIntoView(list.SelectedItem);
        }

        public List<BackgroundListItem> BackgroundList { get; set; }
        /// <summary>
        /// 被外部方法调用，改变所选背景
        /// </summary>
        /// <param name="sender"></param>
        public void ChangeSelection(object sender)
        {
            // The page is looked up by BwCurrentPage in VirtualWhiteboardDatas; while its
            // IsBackgroundUnchanged is true, nothing changes.
            if (VirtualWBmainWindow.viewModel.VirtualWhiteboardDatas[VirtualWBmainWindow.viewModel.BwCurrentPage].IsBackgroundUnchanged == false)
            {

                string str = null;
                if (sender is ListBoxItem)
                {
                    str = (sender as ListBoxItem).DataContext.ToString();

                }
                if (sender is string)
                {
                    str = sender as string;
                }
                VirtualWBmainWindow.viewModel.BackgroundImage = new BitmapImage(new Uri("pack://application:,,," + str.Replace(".jpg", ".png"), UriKind.RelativeOrAbsolute));
                // The page keeps the path as given, still ending in .jpg, not the .png URI.
                VirtualWBmainWindow.viewModel.VirtualWhiteboardDatas[VirtualWBmainWindow.viewModel.BwCurrentPage].secletBackground = str.ToString();
            }
        }

        private void btn_up_Click(object sender, RoutedEventArgs e)
        {

            // Wraps around: with twelve entries, index 0 moves to index 11; any other index moves
            // to the previous item.
            if (list.SelectedIndex == 0)
            {
                list.SelectedItem = list.Items[list.Items.Count - 1];
            }
            else
            {
                list.SelectedItem = list.Items[list.SelectedIndex - 1];
            }



        }

        private void btn_down_Click(object sender, RoutedEventArgs e)
        {

            // Wraps around: from the last index, 11 of 12, the selection returns to item 0.
            if (list.SelectedIndex + 1 == list.Items.Count)
            {
                list.SelectedItem = list.Items[0];
            }
            else
            {
                list.SelectedItem = list.Items[list.SelectedIndex + 1];
            }

        }


        private void Viewbox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release that ends a move flagged in ScrollViewerAttachedProperty.IsMove only
            // clears that flag and leaves the background untouched; the next release is handled
            // normally.
            if (ScrollViewerAttachedProperty.IsMove)
            {
                ScrollViewerAttachedProperty.IsMove=false;
                return;
            }
            // All flags are cleared before the IsBackgroundUnchanged check, so when that flag is
            // true every item ends up unselected and the background stays as it was.
            foreach (BackgroundListItem item in this.BackgroundList)
            {
                item.IsSelected = false;
            }
            if (VirtualWBmainWindow.viewModel.VirtualWhiteboardDatas[VirtualWBmainWindow.viewModel.BwCurrentPage].IsBackgroundUnchanged == false)
            {
                BackgroundListItem currItem = null;
                if (sender is Viewbox)
                {
                    // The Viewbox's DataContext is cast to BackgroundListItem, and that item
                    // becomes the only selected one.
                    currItem = (sender as Viewbox).DataContext as BackgroundListItem;
                    currItem.IsSelected = true;
                }
                VirtualWBmainWindow.viewModel.BackgroundImage = new BitmapImage(new Uri("pack://application:,,," + currItem.Img.Replace(".jpg", ".png"), UriKind.RelativeOrAbsolute));
                VirtualWBmainWindow.viewModel.VirtualWhiteboardDatas[VirtualWBmainWindow.viewModel.BwCurrentPage].secletBackground = currItem.Img;
            }
        }
        /// <summary>
        /// 讲选中的所有ITEM设置为不选中
        /// </summary>
        public void SelectFirst()
        {
            foreach (BackgroundListItem item in this.BackgroundList)
            {
                item.IsSelected = false;
            }
            // Then marks the first background again, the same state the constructor sets up.
            this.BackgroundList[0].IsSelected = true;
        }
        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
