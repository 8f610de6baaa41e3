using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using lantevan.sdk.books.View.DtpWindows;
using lantevan.sdk.reader.View.Textbook;
using lantevan.sdk.transfer;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Windows;

namespace lantevan.sdk.books.View
{
    /// <summary>
    /// 我的教材: the books that joined my textbooks (their download started), downloaded through the
    /// SDK's download queue (TransferHelper), most recently opened first.
    /// </summary>
    public partial class MyTextBooksControl : UserControl
    {
        private readonly ObservableCollection<TransferTextbookModel> mTextbookList = new ObservableCollection<TransferTextbookModel>();

        public MyTextBooksControl()
        {
            InitializeComponent();
            lstbMyTextBooks.ItemsSource = mTextbookList;
        }

        /// <summary>
        /// 添加教材: the host shows where books are added from.
        /// </summary>
        public EventHandler OnAddTextbook { get; set; }

        /// <summary>
        /// A book joined my textbooks.
        /// </summary>
        public event EventHandler PlayAddOneActionHandler;

        private void MyTextBooks_Loaded(object sender, RoutedEventArgs e)
        {
            TransferHelper helper = TransferHelper.Instance;
            helper.AddMyTextBookCallBack = AddMyTextBook;
            helper.RemoveTBFromMyTextBookCallBack = RemoveMyTextBook;
            helper.NotificationDownloadProgressCallBack = ShowDownloadProgress;
            // A finished book is read again (its download ran on another copy of its model).
            helper.NotifyDownloadCountCallBack = () => Dispatcher.BeginInvoke(new Action(RefreshTBList));
            RefreshTBList();
        }

        /// <summary>
        /// 重入课本列表
        /// </summary>
        public void RefreshTBList()
        {
            mTextbookList.Clear();
            foreach (TransferTextbookModel book in TransferHelper.Instance.GetLocalMyTextbookList()
                .Where(t => !string.IsNullOrEmpty(t.LocalPath)).OrderByDescending(t => t.OpenTextBookTime))
            {
                mTextbookList.Add(book);
            }
            ShowNoData();
        }

        /// <summary>
        /// 重排列表: most recently opened first.
        /// </summary>
        public void SortTBList()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var sorted = mTextbookList.OrderByDescending(t => t.OpenTextBookTime).ToList();
                mTextbookList.Clear();
                sorted.ForEach(mTextbookList.Add);
            }));
        }

        /// <summary>
        /// 刷新列表上打开时间
        /// </summary>
        public void UpdateTbListOpentime(string tbId, string strOpentime)
        {
            TransferTextbookModel tbModel = mTextbookList.FirstOrDefault(m => m.TextBookId == tbId);
            if (tbModel != null)
            {
                tbModel.OpenTextBookTime = strOpentime;
            }
        }

        private void AddMyTextBook(TransferTextbookModel book)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // A download that starts again is the book already listed.
                if (mTextbookList.Any(t => t.TextBookId == book.TextBookId))
                    return;
                mTextbookList.Insert(0, book);
                ShowNoData();
                PlayAddOneActionHandler?.Invoke(this, EventArgs.Empty);
            }));
        }

        private void RemoveMyTextBook(TransferTextbookModel book, Action deleteFiles)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                TransferTextbookModel listed = mTextbookList.FirstOrDefault(t => t.TextBookId == book.TextBookId);
                if (listed != null)
                    mTextbookList.Remove(listed);
                ShowNoData();
            }));
            deleteFiles();
        }

        private void ShowDownloadProgress(string tbId, int progress)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                TransferTextbookModel book = mTextbookList.FirstOrDefault(t => t.TextBookId == tbId);
                if (book != null)
                {
                    book.TransProgress = progress;
                    book.OnPropertyChanged(nameof(book.TransProgress));
                }
            }));
        }

        private void ShowNoData()
        {
            PART_NoDataMessage.Visibility = mTextbookList.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void btnNewTextBook_Click(object sender, RoutedEventArgs e)
        {
            OnAddTextbook?.Invoke(this, EventArgs.Empty);
        }

        private void TBImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OpenMyTextBook(mTextbookList.FirstOrDefault(t => t.TextBookId == (sender as FrameworkElement)?.Tag?.ToString()));
        }

        /// <summary>
        /// Opens a downloaded book in the reader once the open-book window has made it ready; a
        /// book still downloading is left to its download buttons.
        /// </summary>
        private void OpenMyTextBook(TransferTextbookModel book)
        {
            if (book == null || !book.IsTextbookFinished())
                return;
            OpenBookLoadingWindow loading = new OpenBookLoadingWindow(book.TextBookId)
            {
                Owner = Window.GetWindow(this),
                // The synced FDF data is already in the user's annotation file, which the reader
                // loads with the book.
                SyncFdfDataCallback = fdf => { }
            };
            loading.ShowDialog();
            if (!loading.IsOpenBookPage)
                return;
            BaseBookReader reader = BaseBookReader.Instance;
            reader.TextbookID = book.TextBookId;
            reader.UserId = CommonParamter.Instance.LoginUserId;
            reader.IsJournal = false;
            reader.SortMyTextBookCallBack = SortTBList;
            reader.UpdateMyTextBookOpenTimeCallBack = UpdateTbListOpentime;
            reader.ShowBookWinLimit(null, false, false);
        }

        private void btnStartPauseDownload_Click(object sender, RoutedEventArgs e)
        {
            TransferHelper.Instance.StartPauseDownloadTB((sender as Button)?.Tag?.ToString());
        }

        private void btnUpdateTextBook_Click(object sender, RoutedEventArgs e)
        {
            TransferHelper.Instance.UpdateTextBook((sender as Button)?.Tag?.ToString());
        }

        private void btnDeleteTextBook_Click(object sender, RoutedEventArgs e)
        {
            if (CustomMessageBox.Question("确定要删除教材？", "确定", "取消"))
            {
                TransferHelper.Instance.DeleteTextBook((sender as Button)?.Tag?.ToString());
            }
        }
    }
}
