using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DigiBook.Entity;
using Util.DB.Entity;

namespace DigiBook.SDK.Context
{
    /// <summary>
    /// The textbook shelf: the user's books or the store's, each with its cover, its download
    /// progress and a button that downloads it or, once downloaded, opens it in the reader.
    /// </summary>
    public partial class DigiBookShelf : UserControl
    {
        public DigiBookShelf()
        {
            InitializeComponent();
        }

        private void DigiBookShelf_Loaded(object sender, RoutedEventArgs e)
        {
            DigiSDKContext.SDKBookListChangedEvent += DigiSDKContext_SDKBookListChangedEvent;
            DigiSDKContext.SDKNotifyEvent += DigiSDKContext_SDKNotifyEvent;
            DigiSDKContext.ShelfSwitched += ShowShelf;
            ShowShelf(DigiSDKContext.CurrentShelf);
            books.ItemsSource = DigiSDKContext.Books;
            DigiSDKContext.RefreshBookList();
        }

        private void DigiBookShelf_Unloaded(object sender, RoutedEventArgs e)
        {
            DigiSDKContext.SDKBookListChangedEvent -= DigiSDKContext_SDKBookListChangedEvent;
            DigiSDKContext.SDKNotifyEvent -= DigiSDKContext_SDKNotifyEvent;
            DigiSDKContext.ShelfSwitched -= ShowShelf;
        }

        private void ShowShelf(BookShelfType type)
        {
            Dispatcher.Invoke(() =>
            {
                bool mine = type == BookShelfType.MyBookShelf || type == BookShelfType.SYSTEM_SELF;
                (mine ? rbMine : rbStore).IsChecked = true;
            });
        }

        private void Shelf_Checked(object sender, RoutedEventArgs e)
        {
            BookShelfType type = sender == rbMine ? BookShelfType.MyBookShelf : BookShelfType.GEPBookShelf;
            if (IsLoaded && type != DigiSDKContext.CurrentShelf)
                DigiSDKContext.SwitchBookShelf(type);
        }

        private void DigiSDKContext_SDKBookListChangedEvent(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => books.ItemsSource = DigiSDKContext.Books));
        }

        private void DigiSDKContext_SDKNotifyEvent(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => txtNotice.Text = sender as string));
        }

        private void Book_Click(object sender, RoutedEventArgs e)
        {
            var book = (sender as FrameworkElement).DataContext as Book;
            if (book.Status == "finished")
            {
                Window reader;
                DigiSDKContext.OpenBook(book.Uuid, null, out reader, OpenWay.Normal);
            }
            else
            {
                Task.Run(() => DigiSDKContext.DownloadBook(book));
            }
        }
    }
}
