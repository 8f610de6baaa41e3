using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using lantevan.sdk.books.Common;
using lantevan.sdk.books.View.Models.EventHander;
using lantevan.sdk.transfer;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;

namespace lantevan.sdk.books.View.UserControls
{
    /// <summary>
    /// 教材中心: the books the SDK holds for the user. Getting one asks a signed-out user to sign
    /// in, a book not yet activated to be activated (with a code, by the host), and downloads an
    /// activated one into my textbooks.
    /// </summary>
    public partial class BookCenterControl : UserControl
    {
        public BookCenterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A book the user asks to activate.
        /// </summary>
        public event System.EventHandler<ActiveHandlerEventArgs> UserActiveHandler;

        /// <summary>
        /// The user must sign in first.
        /// </summary>
        public event EventHandler UserToLoginHandler;

        private void BookCenterControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitTextbookData(false);
        }

        /// <summary>
        /// Reads the books again (fromOut: asked by the host, not on loading).
        /// </summary>
        public void InitTextbookData(bool fromOut = true)
        {
            if (CommonParamter.Instance.IsLogin)
                BookCenterHelper.LoadServerBooks();
            var books = TransferHelper.Instance.GetLocalMyTextbookList();
            lstbBooks.ItemsSource = books;
            txtNoData.Visibility = books.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void btnGetBook_Click(object sender, RoutedEventArgs e)
        {
            string bookId = (sender as Button)?.Tag?.ToString();
            if (!CommonParamter.Instance.IsLogin)
            {
                UserToLoginHandler?.Invoke(this, EventArgs.Empty);
            }
            else if (!TransferHelper.Instance.CheckBookIsActived(bookId))
            {
                UserActiveHandler?.Invoke(this, new ActiveHandlerEventArgs { BookId = bookId });
            }
            else
            {
                TransferTextbookModel book = (lstbBooks.ItemsSource as System.Collections.Generic.List<TransferTextbookModel>)?.FirstOrDefault(t => t.TextBookId == bookId);
                TransferHelper.Instance.AddNewDownloadTB(bookId, book == null ? 0 : book.DownloadType);
            }
        }
    }
}
