using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using lantevan.sdk.journal.Model;
using lantevan.sdk.journal.ViewModel;
using lantevan.sdk.utility;
using SELMELIO.SelvaRa.Paramter;

namespace lantevan.sdk.journal.UserControls
{
    /// <summary>
    /// 我的刊物: the signed-in user's journals, read again each time the page shows; a click opens
    /// one as the journal list does (SdkCommand.BookSelected with the journal and true).
    /// </summary>
    public partial class MyJournalsControl : UserControl
    {
        public MyJournalsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 添加刊物: the host shows where journals are added from.
        /// </summary>
        public event EventHandler OnAddTextbook;

        private void MyJournals_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                RefreshJournalList();
            }
        }

        public void RefreshJournalList()
        {
            string userId = CommonParamter.Instance.LoginUserId;
            List<JournalCenterModel> journals = string.IsNullOrEmpty(userId) ? new List<JournalCenterModel>() : JournalHelper.Instance.GetUserJournals(userId);
            lstbMyJournals.ItemsSource = journals;
            btnNoData.Visibility = journals.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void BtnAddJournal_Click(object sender, RoutedEventArgs e)
        {
            OnAddTextbook?.Invoke(this, EventArgs.Empty);
        }

        private void Journal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var journal = (sender as FrameworkElement)?.DataContext as JournalCenterModel;
            if (journal == null)
                return;
            lstbMyJournals.SelectedItem = journal;
            SELMELIO.Utilities.MessageBus.Default.Send(new SdkMessage()
            {
                Command = SdkCommand.BookSelected,
                Parameters = new List<dynamic>() { journal, true }
            });
        }

        private void JournalImage_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            var image = sender as Image;
            if (image != null)
            {
                image.Source = new BitmapImage(new Uri("pack://application:,,,/lantevan.sdk.journal;component/Resources/journal.png"));
            }
        }
    }
}
