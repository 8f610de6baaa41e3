/*
 * Shows a paged list of journals and keeps it in step with messages from the host. On Loaded it
 * registers for SdkMessage and toast events, creates a JournalListViewModel as the DataContext,
 * and reloads all data on a worker task before filling the list on the UI thread. InitTextbookData
 * resets to the first page of all data and rebinds the list. Paging clicks and search repage the
 * view model and copy the page state back to the paging control. Toasts about the current textbook
 * rebuild the list. Selection and download requests go out over the message bus.
 */
using SELMELIO.Controls;
using SELMELIO.Logs;
using SELMELIO.Windows;
using lantevan.sdk.journal.ViewModel;
using lantevan.sdk.reader.View.Controls;
using lantevan.sdk.utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace lantevan.sdk.journal.UserControls
{
    public partial class JournalsListControl : System.Windows.Controls.UserControl
    {
        private JournalListViewModel mTBViewModel;

        /// <summary>
        /// Set on the first SetSelect call, so the initial selection by InitTextbookId is tried
        /// once per instance.
        /// </summary>
        private bool isLoginFirst;

        private string currentTextbookId;

        internal JournalListViewModel TBViewModel { get => mTBViewModel; set => mTBViewModel = value; }

        public JournalsListControl()
        {
            InitializeComponent();

            this.Loaded += BookCenterControl_Loaded;
            this.Unloaded += BookCenterControl_Unloaded;

            // Every unhandled exception on the application dispatcher is routed to
            // Dispatcher_UnhandledException, which logs it and marks it handled.
            UIDispatcher.AppDispatcher.UnhandledException += Dispatcher_UnhandledException;
        }

        private void BookCenterControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Undoes the message bus registration made in BookCenterControl_Loaded, so this
            // control no longer receives SdkMessage.
            SELMELIO.Utilities.MessageBus.Default.Unregister<SdkMessage>(this);
            SELMELIO.Windows.WindowTool.CleanToastEvent();
        }

        private void ReceiveToastInfo(ToastInfo info)
        {
            try
            {
                if (info.Data != null)
                {
                    // The toast kind is matched by comparing Info with the enum description string
                    // of each ToastType.
                    if (info.Info == SELMELIO.LantevanUtility.UtilityHelper.GetEnumDescription(ToastType.PDFRead))
                    {
                        var userInfo = info.Data as UserToastInfo;
                        if (userInfo == null || string.IsNullOrWhiteSpace(userInfo.textbookId))
                            return;

                        // Acts only when the toast's textbook id equals currentTextbookId; toasts
                        // for other textbooks are ignored.
                        if (currentTextbookId == userInfo.textbookId)
                        {
                            if (this.GetSelectItem() != null)
                            {
                                var selectItem = this.GetSelectItem();
                                selectItem.ChapterDescription = string.Empty;
                                // The selected item takes the chapter reported by the toast, then
                                // InitTextbookData rebuilds the list from page 1.
                                selectItem.ChapterName = userInfo.chapterInfo;
                                this.InitTextbookData();
                            }
                        }
                    }
                    else if (info.Info == SELMELIO.LantevanUtility.UtilityHelper.GetEnumDescription(ToastType.DownloadChangeStatus))
                    {
                        var userInfo = info.Data as UserToastInfo;
                        if (userInfo == null || string.IsNullOrWhiteSpace(userInfo.textbookId))
                            return;

                        if (currentTextbookId == userInfo.textbookId)
                        {
                            // Only a successful download clears the description and rebuilds the
                            // list; other statuses are ignored.
                            if (userInfo.status == DownloadStatus.Success)
                            {
                                if (this.GetSelectItem() != null)
                                {
                                    var selectItem = this.GetSelectItem();
                                    selectItem.ChapterDescription = string.Empty;
                                    this.InitTextbookData();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while handling a toast is logged as a warning and swallowed, so the
                // toast source never sees it.
                SELMELIO.Logs.LogHelper.Instance.Warn("error" + ex);
            }
        }

        private void HandleSdkMessage(SdkMessage message)
        {
            switch (message.Command)
            {
                case SdkCommand.TextbookitemSelected:
                    {
                        // The first parameter must be a TextbookInfo; a null or other type skips
                        // the image refresh.
                        var info = message.Parameters[0] as TextbookInfo;
                        if (info == null)
                            break;
                        this.TBViewModel.RefreshImageName(info);
                        break;
                    }
                default:
                    break;
            }
        }

        private void BookCenterControl_Loaded(object sender, RoutedEventArgs e)
        {
            SELMELIO.Utilities.MessageBus.Default.Register<SdkMessage>(this, HandleSdkMessage);
            WindowTool.StartReceiveToastEvent(this.ReceiveToastInfo);

            Init();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            if (this.TBViewModel == null)
                return;

            // Search only acts in layout mode 0, the mode InitTextbookData sets; it reloads data
            // and jumps back to page 1.
            if (this.TBViewModel.LayoutMode == 0)
            {
                this.TBViewModel.LoadData();
                this.TBViewModel.SelectPage = 1;
                this.TBViewModel.Paging();
                SetPagingData();
            }
        }

        private void Init()
        {
            this.TBViewModel = new JournalListViewModel();
            this.DataContext = this.TBViewModel;
            // Paging control clicks arrive in ChangePage with the chosen page number.
            ucPagingControl.ucClick += ChangePage;

            waitingControl.Visibility = System.Windows.Visibility.Visible;
            waitingControl.StartWaiting();
            txt_info.Visibility = System.Windows.Visibility.Collapsed;

            // ReloadAllData runs off the UI thread; every control update after it goes through
            // Dispatcher.Invoke, because WPF controls may only be touched on their own thread.
            Task.Factory.StartNew(() =>
            {
                TBViewModel.ReloadAllData();
                this.Dispatcher.Invoke(new UIDispatcherHandler(() =>
                {
                    InitTextbookData();
                    waitingControl.StopWaiting();
                    waitingControl.Visibility = System.Windows.Visibility.Hidden;
                    // An empty result after loading shows txt_info instead of an empty list.
                    if (this.TBViewModel.CurrentTypeData.Count <= 0)
                    {
                        txt_info.Visibility = System.Windows.Visibility.Visible;
                    }
                }));
            });
        }

        private void ChangePage(int nPagNum)
        {
            this.TBViewModel.SelectPage = nPagNum;
            this.TBViewModel.Paging();
            SetPagingData();

            // After repaging, alarm info is refreshed for the new page, then SetSelect runs; after
            // its first call SetSelect does nothing.
            this.TBViewModel.RefreshAlarmInfo();

            this.SetSelect();
        }

        public void InitTextbookData(bool fromOut = true)
        {
            // ItemsSource is cleared first, so rebinding takes effect even when CurrentPageData is
            // the same collection object as before.
            lstbMyTextBooks.ItemsSource = null;
            this.TBViewModel.LayoutMode = 0;
            // Resets the view to all data, page 1 and a fixed label before paging.
            this.TBViewModel.CurrentTypeData = this.TBViewModel.AllTypeData;
            this.TBViewModel.SelectPage = 1;
            this.TBViewModel.bookName = "参考杂志";
            this.TBViewModel.Paging();
            lstbMyTextBooks.ItemsSource = this.TBViewModel.CurrentPageData;
            SetPagingData();

            this.TBViewModel.RefreshAlarmInfo();

            this.SetSelect();
        }

        private void SetSelect()
        {
            if (!isLoginFirst)
            {
                isLoginFirst = true;
                if (string.IsNullOrWhiteSpace(TBViewModel.InitTextbookId))
                    return;

                // Only the current page is searched, so an InitTextbookId not on that page selects
                // nothing and is not tried again.
                var firstData = TBViewModel.CurrentPageData.FirstOrDefault(x => x.Uid == TBViewModel.InitTextbookId);
                if (firstData != null)
                {
                    this.SetSelectItem(firstData);
                    // Announces the selection to the host with the item and false as parameters.
                    SELMELIO.Utilities.MessageBus.Default.Send(new SdkMessage()
                    {
                        Command = SdkCommand.BookSelected,
                        Parameters = new List<dynamic>() { firstData, false }
                    });
                }
            }
        }

        private void SetPagingData()
        {
            // Copies page number and page count from the view model into the paging control and
            // re-enables its clicks.
            ucPagingControl.SelectPage = TBViewModel.SelectPage;
            ucPagingControl.PageCount = TBViewModel.PageCount;
            ucPagingControl.ucClickEnable = true;
        }

        private void TBImage_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            var image = sender as System.Windows.Controls.Image;
            if (image != null)
            {
                // A cover image that fails to load is replaced by the journal.png resource packed
                // in this assembly.
                image.Source = new BitmapImage(new Uri("pack://application:,,,/lantevan.sdk.journal;component/Resources/journal.png"));
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        private void Dispatcher_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            SELMELIO.Logs.LogHelper.Instance.Error(e.Exception);
            // Marking the exception handled stops WPF from rethrowing it, so the application keeps
            // running after it is logged.
            e.Handled = true;
        }

        private void Refresh()
        {
            // Loads and reloads all data, returns to page 1 and syncs the paging control, all
            // inside one worker task.
            Task.Factory.StartNew(() =>
            {
                var list = this.TBViewModel.LoadData();

                this.TBViewModel.ReloadAllData();

                this.TBViewModel.SelectPage = 1;
                this.TBViewModel.Paging();
                SetPagingData();
            });
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Acts only when the sender is a Grid; it is passed to SetSelectGridItem with true.
            var grid = sender as Grid;
            if (grid != null)
            {
                this.SetSelectGridItem(grid, true);
            }
        }

        private void TextBlock_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            // Same as TextBlock_MouseLeftButtonDown: a Grid sender is selected and other senders
            // are ignored.
            var grid = sender as Grid;
            if (grid != null)
            {
                this.SetSelectGridItem(grid, true);
            }
        }

        private void comBoxXD_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void download_Jc_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void download_jczy_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Asks the host to download the selected journal (SdkCommand.DownLoadJournal), when
        /// downloads are allowed.
        /// </summary>
        private void BtnDownload_Click(object sender, RoutedEventArgs e)
        {
            var journal = this.GetSelectItem();
            // The download is requested only when an item is selected and both the view model and
            // that item grant download access.
            if (journal == null || !this.TBViewModel.IsHasDownloadAccess || !journal.IsHasDownloadAccess)
                return;
            SELMELIO.Utilities.MessageBus.Default.Send(new SdkMessage()
            {
                Command = SdkCommand.DownLoadJournal,
                Parameters = new List<dynamic>() { journal }
            });
        }

    }
}
