/*
 * Popup that lets the user pick one chapter in a tree and writes the choice back to Info. On load
 * it builds a chapter-selection view model from Info's book and chapter. Selection changes in the
 * tree go into that view model. OK replaces Info with a new clone holding the chosen chapter id,
 * and Cancel only closes the popup.
 */
using SELMELIO.Models;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using lantevan.sdk.reader.ViewModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace lantevan.sdk.reader.Lesson.Prepare.Dialogs
{
    /// <summary>
    /// ChapterInfoPopup.xaml 的交互逻辑
    /// </summary>
    public partial class ChapterInfoPopup:Popup
    {
        public static readonly DependencyProperty InfoProperty =        DependencyProperty.Register("Info", typeof(ChaptersInfo), typeof(ChapterInfoPopup),            new PropertyMetadata(new ChaptersInfo(),SetBack));
        public ChaptersInfo Info
        {
            get { return (ChaptersInfo)GetValue(InfoProperty); }
            set { SetValue(InfoProperty, value); }
        }
        private static void SetBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }
        public ChapterInfoPopup()
        {
            InitializeComponent();
            Loaded += ChapterInfoPopup_Loaded;
        }

        private void ChapterInfoPopup_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model opens at the book and the first chapter id, or null when the list is
            // empty.
            var info = Info.DeepClone();
            var view = new TextbookSelectChapterViewModel();
            
            view.InitData(info.BookId, info.ChaptersId.FirstOrDefault(), false, null);
            TreeView.DataContext = view;
        }

        private void CancelButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            IsOpen = false;
        }

        private void OkButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // A fresh object is assigned instead of editing Info in place, so the dependency
            // property receives a new value. Its book fields are kept, and its chapter list
            // becomes just the selected id.
            var info = Info.DeepClone();
            var data = TreeView.DataContext as TextbookSelectChapterViewModel;
            info.ChaptersId = new List<string> {data.SelectChapterInfo.ID };
            Info = info;
            IsOpen = false;
        }

        private void treeSelectChapter_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var dataContext = TreeView.DataContext as TextbookSelectChapterViewModel;

            // A selected node that is not a ChaptersModel sets the selection to null.
            dataContext.SelectChapterInfo = e.NewValue as ChaptersModel;
        }

        private void TreeViewSelectedItemChanged(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = sender as TreeViewItem;
            if (item != null)
            {
                item.BringIntoView();
                // Marking the event handled stops it bubbling up, so parent items do not scroll
                // into view as well.
                e.Handled = true;
            }
        }
    }
}
