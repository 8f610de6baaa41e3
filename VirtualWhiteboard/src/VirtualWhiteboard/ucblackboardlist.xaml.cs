/*
 * Page-thumbnail strip for the blackboard pages, kept in step with the main window's view model.
 * Every SelectionChanged resets the ListBox to BlackboardSelectedIndex, and page changes go
 * through VirtualWBmainWindow.JumpTo, LeftClick and RightClick. A quick press and release (500 ms
 * or less) on the list opens the page of the selected thumbnail. The delete button picks a
 * neighbouring page before removing its thumbnail. Each ThumbnailModel's Enable and IsSelected
 * flags are rewritten after clicks and deletions, and a lone remaining page is left disabled.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Mime;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using static VirtualWhiteboard.ViewModels.HelperMethod;

namespace VirtualWhiteboard
{
    /// <summary>
    /// ucBlackboardList.xaml 的交互逻辑
    /// </summary>
    public partial class ucBlackboardList : UserControl
    {
       

        public ucBlackboardList()
        {
            InitializeComponent();
            this.Loaded += UcBackgroundList_Loaded;
            this.Unloaded += UcBackgroundList_Unloaded;
            this.IsVisibleChanged += UcBlackboardList_IsVisibleChanged;
            
            
        }

        

        private void UcBlackboardList_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
           
            // Runs on both show and hide, bringing the selected thumbnail into view whenever the
            // strip becomes visible.
            this.list.ScrollIntoView(this.list.SelectedItem);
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

            // Replaces whatever was picked with the view model's index; if that differs, this
            // assignment raises SelectionChanged once more, which then finds the same index and
            // only scrolls.
            this.list.SelectedIndex= VirtualWBmainWindow.viewModel.BlackboardSelectedIndex;
            
            this.list.ScrollIntoView(list.SelectedItem);
           
        }

        public static void ScrollToEnd(ListBox listView)
        {
            // Does nothing on an empty list; otherwise scrolls to the last item.
            if (listView.Items.Count > 0)
            {
               
                listView.ScrollIntoView(listView.Items[listView.Items.Count - 1]);


            }

        }

        public List<string> BackgroundList { get; set; }
       

        #region Event
        
       
        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }
        
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {

            var btn = sender as Button;
            var thumbnailModel = btn.DataContext as ThumbnailModel;
            // Three cases, judged on the list before removal. Deleting the last page of three or
            // more selects the previous page (PageNo 4 of 5 selects 3). With exactly two pages,
            // the other page is chosen. Otherwise page 0 moves to page 1, and a middle page moves
            // to the one before it (PageNo 2 of 5 selects 1).
            if (thumbnailModel.PageNo == this.list.Items.Count - 1&&this.list.Items.Count!=2)
            {
               

                    VirtualWBmainWindow.viewModel.BlackboardSelectedIndex = thumbnailModel.PageNo - 1;
                    VirtualWBmainWindow.JumpTo(thumbnailModel.PageNo - 1);
                    // Clears every thumbnail's flag so that only the previous page is marked
                    // selected.
                    foreach (ThumbnailModel t in VirtualWBmainWindow.viewModel.BlackboardThumbnailList)
                    {
                        t.IsSelected = false;
                    }

                    VirtualWBmainWindow.viewModel.BlackboardThumbnailList[thumbnailModel.PageNo - 1].IsSelected = true;

            }
            else if(this.list.Items.Count==2)
            {
               
                if (thumbnailModel.PageNo == 0)
                {
                    VirtualWBmainWindow.viewModel.BlackboardSelectedIndex = 1;
                    VirtualWBmainWindow.JumpTo(thumbnailModel.PageNo+1);
                }
                else {
                    VirtualWBmainWindow.viewModel.BlackboardSelectedIndex = 0;
                    VirtualWBmainWindow.JumpTo(0);
                }
                // Both thumbnails are disabled here, ahead of the removal that leaves a single
                // page.
                foreach (var item in this.list.Items)
                {
                    (item as ThumbnailModel).Enable = false;
                }
            }
            else
            {
                
                if (thumbnailModel.PageNo == 0)
                {
                    VirtualWBmainWindow.viewModel.BlackboardSelectedIndex = thumbnailModel.PageNo + 1;
                    VirtualWBmainWindow.viewModel.BlackboardThumbnailList[thumbnailModel.PageNo + 1].IsSelected = true;
                    VirtualWBmainWindow.JumpTo(thumbnailModel.PageNo + 1);
                }
                else
                {
                    VirtualWBmainWindow.viewModel.BlackboardSelectedIndex = thumbnailModel.PageNo - 1;
                    VirtualWBmainWindow.viewModel.BlackboardThumbnailList[thumbnailModel.PageNo - 1].IsSelected = true;
                    VirtualWBmainWindow.JumpTo(thumbnailModel.PageNo - 1);
                }
                
            }


            // The jump and selection above run before this removal, so the indices they use refer
            // to the list as it was.
            VirtualWBmainWindow.DeleteBlackboardThumbnail(thumbnailModel);
            VirtualWBmainWindow.viewModel.SetbtPageEnabled();
            // A single remaining page is left disabled and marked selected;
            // list_PreviewMouseLeftButtonUp also keeps a lone page disabled.
            if(this.list.Items.Count==1)
            {
                foreach (var item in this.list.Items)
                {
                    (item as ThumbnailModel).Enable = false;
                    (item as ThumbnailModel).IsSelected = true;
                }
            }
        }

        private void btn_down_Click(object sender, RoutedEventArgs e)
        {

            VirtualWBmainWindow.RightClick();
        }


        private void btn_up_Click(object sender, RoutedEventArgs e)
        {
            VirtualWBmainWindow.LeftClick();
        }



        /// <summary>
        /// Times each left press on the list: started on press-down, then stopped, read and reset
        /// on release.
        /// </summary>
        Stopwatch sw = new Stopwatch();
        bool IsScroll;
        private void list_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {


            sw.Start();
            IsScroll = true;

        }

       

        private void list_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
           

            sw.Stop();
            var time = sw.Elapsed;
            // A press held longer than 500 ms, for example 800 ms, is not treated as a page pick:
            // the timer is reset and nothing else happens.
            if (sw.ElapsedMilliseconds > 500)
            {
                sw.Reset();
                return;
            }
            sw.Reset();

            // On a quick click, any drawing selection is cancelled before the page changes.
            VirtualWBmainWindow.viewModel.Drawer.CancelSelected();
            (sender as ListBox).ScrollIntoView((sender as ListBox).SelectedItem);
            // Every thumbnail is re-enabled and unmarked; then a single page is disabled again,
            // and only the selected thumbnail is marked.
            foreach (var item in this.list.Items)
            {
                (item as ThumbnailModel).Enable = true;
                (item as ThumbnailModel).IsSelected = false;
            }
            if (this.list.Items.Count == 1)
            {
                (this.list.Items[0] as ThumbnailModel).Enable = false;
            }


            var selectedbb = this.list.SelectedItem as ThumbnailModel;
            if (selectedbb != null)
            {
                selectedbb.IsSelected = true;
                // Jumps by the thumbnail's PageNo rather than by its position in the list.
                VirtualWBmainWindow.JumpTo(selectedbb.PageNo);

            }

           
        }
        private void list_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var move = e.LeftButton;
            
        }
        #endregion
    }
}
