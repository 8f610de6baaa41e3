/*
 * Runs one course export in a dialog. Init must be called before the window loads, because Loaded
 * starts ExportContext.ExportAsync with the stored book, chapters and zip path and the token of a
 * fresh CancellationTokenSource. Progress and state callbacks come in on the export thread and are
 * re-dispatched to the UI thread. A close request only becomes a cancel question. The window
 * closes itself when the export reports Completed, Failure or Cancel, after detaching its closing
 * handler and releasing the context and token source.
 */
using lantevan.sdk.utility.Package;
using SELMELIO.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace lantevan.sdk.reader.Common.Package
{
    /// <summary>
    /// ExportWin.xaml 的交互逻辑
    /// </summary>
    public partial class ExportWin : Window
    {
        ExportContext mExportContext;
        CancellationTokenSource mCts;

        string mBookId;
        string mZipPath;
        /// <summary>
        /// A null list makes the export take every chapter of the book; an empty list ends it with
        /// a Failure state.
        /// </summary>
        List<string> mChapters;

        public ExportWin()
        {
            InitializeComponent();

            this.Loaded += ExportWin_Loaded;
            this.Closing += ExportWin_Closing;
        }

        public void Init(string bookId, List<string> chapters, string zipPath)
        {
            this.mBookId = bookId;
            this.mChapters = chapters;
            this.mZipPath = zipPath;
            this.mCts = new CancellationTokenSource();

            // Clean later unsubscribes both handlers and clears this reference, so it must not run
            // before the export has reported a final state.
            mExportContext = new ExportContext();
            mExportContext.OnProgressChange += MExportContext_OnProgressChange;
            mExportContext.OnStateChange += MExportContext_OnStateChange;
        }

        /// <summary>
        /// Invoke is synchronous, so the export thread waits here until any message box is
        /// dismissed.
        /// </summary>
        private void MExportContext_OnStateChange(ActionStatus status)
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(() => MExportContext_OnStateChange(status)));
                return;
            }

            // Completed, Failure and Cancel end the dialog; every other state only updates the
            // text.
            bool isClose = true;
            // The text is set before the state is checked, so the final message stays visible
            // while the result box is open.
            this.txtDetail.Text = status.Info;
            switch (status.State)
            {
                case ActionState.Completed:
                    CustomMessageBox.Info("导出成功!", "确定", "", this);
                    break;
                case ActionState.Failure:
                    CustomMessageBox.Info("导出课程失败!", "确定", "", this);
                    break;
                case ActionState.Cancel:
                    break;
                default:
                    isClose = false;
                    break;
            }
            if (isClose)
            {
                //将closing中的Cancel事件解除
                this.Closing -= ExportWin_Closing;
                Clean();
                this.Close();
            }
        }


        private void MExportContext_OnProgressChange(int percent)
        {
            if (this.CheckAccess())
            {
                this.progressbar.Value = percent;
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() => MExportContext_OnProgressChange(percent)));
            }
        }

        private void ExportWin_Loaded(object sender, RoutedEventArgs e)
        {
            // Default ExportContextParas are passed, so the sync and user-data checks use whatever
            // defaults that type gives.
            this.mExportContext.ExportAsync(this.mBookId, this.mChapters, this.mZipPath, new ExportContextParas(), this.mCts.Token);
        }

        /// <summary>
        /// Closing only asks to cancel; the window closes once the export reports Cancel.
        /// </summary>
        private void ExportWin_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            this.btnCancel_Click(sender, null);
        }
        private void TitleBor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (!CustomMessageBox.Question("正在导出教学课程数据，是否取消导出？", "确定", "取消", this))
            {
                return;
            }

            // The button is swapped for the waiting control while the export stops at its next
            // cancellation check.
            this.btnCancel.Visibility = System.Windows.Visibility.Collapsed;
            this.imgCancel.Visibility = System.Windows.Visibility.Visible;
            this.mCts?.Cancel();

        }

        private void Clean()
        {
            // This runs on the UI thread inside the final state callback, so later callbacks from
            // the context no longer reach this window.
            mExportContext.OnProgressChange -= MExportContext_OnProgressChange;
            mExportContext.OnStateChange -= MExportContext_OnStateChange;
            mExportContext = null;
            this.mCts?.Dispose();
            this.mCts = null;
        }
    }
}
