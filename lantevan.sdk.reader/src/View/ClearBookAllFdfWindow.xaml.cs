/*
 * Shows a small draggable window that clears ink for every page of a book in the background and
 * reports progress. The caller passes the page count and type list to the constructor and must set
 * RemoveFdfCallback before the window loads. On Loaded the worker calls it once per page and
 * pushes progress to ProValue on the UI thread. On completion the window closes after an error or
 * cancellation, or otherwise switches to a finished state.
 */
using SELMELIO.Logs;
using SELMELIO.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// ClearBookAllFdfWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ClearBookAllFdfWindow : Window
    {
        public string DelText
        {
            get { return (string)GetValue(DelTextProperty); }
            set { SetValue(DelTextProperty, value); }
        }

        public static readonly DependencyProperty DelTextProperty =
            DependencyProperty.Register("DelText", typeof(string), typeof(ClearBookAllFdfWindow), new PropertyMetadata("删除中"));



        public Double ProValue
        {
            get { return (Double)GetValue(ProValueProperty); }
            set { SetValue(ProValueProperty, value); }
        }

        public static readonly DependencyProperty ProValueProperty =
            DependencyProperty.Register("ProValue", typeof(Double), typeof(ClearBookAllFdfWindow), new PropertyMetadata(0.0));

        public Boolean ShowDeling
        {
            get { return (Boolean)GetValue(ShowDelingProperty); }
            set { SetValue(ShowDelingProperty, value); }
        }
       

        public static readonly DependencyProperty ShowDelingProperty =
            DependencyProperty.Register("ShowDeling", typeof(Boolean), typeof(ClearBookAllFdfWindow), new PropertyMetadata(true));


        private BackgroundWorker mWork;

        private int mPageCount;

        private List<string> mLstType;

        /// <summary>
        /// Called with the zero-based page index, the type list and null for the third argument;
        /// its bool result is ignored.
        /// </summary>
        public Func<int, List<string>, List<int>, bool> RemoveFdfCallback { get; set; }

        public ClearBookAllFdfWindow(int PageCount, List<string> lstType)
        {
            InitializeComponent();

            mPageCount = PageCount;
            mLstType = lstType;
            mWork = new BackgroundWorker();
            mWork.WorkerSupportsCancellation = true;
            mWork.WorkerReportsProgress = true;
            mWork.DoWork += MWork_DoWork;
            mWork.RunWorkerCompleted += MWork_RunWorkerCompleted;
            this.Loaded += ClearBookAllFdfWindow_Loaded;
            this.Closing += ClearBookAllFdfWindow_Closing;
        }

        private void root_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void ClearBookAllFdfWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // A missing callback, no pages or no types leave nothing to do, so the window closes
            // without starting the worker.
            if(RemoveFdfCallback == null ||
                mPageCount <= 0 ||
                mLstType == null ||
                mLstType.Count == 0)
            {
                this.Close();
                return;
            }
            mWork.RunWorkerAsync();
        }

        private void MWork_DoWork(object sender, DoWorkEventArgs e)
        {
            for(int i =0;i<mPageCount;i++)
            {
                if(mWork.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }
                RemoveFdfCallback?.Invoke(i, mLstType,null);
                // Progress is the share of pages done, rounded: with 4 pages, i = 0 gives 25 and i
                // = 3 gives 100, which is held at 99 so that only the completed handler shows 100.
                var pro = Math.Round((i + 1) / (double)mPageCount * 100, 0);
                if (pro >= 99)
                    pro = 99;
                // DoWork runs off the UI thread and dependency properties belong to the window's
                // dispatcher, so the update is marshalled back and the loop waits until it is
                // applied.
                this.Dispatcher.Invoke(() => {
                    this.ProValue = pro;
                });
            }
        }

        private void MWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception thrown by the callback ends DoWork and arrives here as e.Error.
            if(e.Error != null)
            {
                LogHelper.Instance.Error($"清除整本书笔迹失败:{e.Error}");
                CustomMessageBox.Info("清除笔迹失败，请重试。", "确定", "", this);
                this.Close();
                return;
            }
            if(e.Cancelled)
            {
                LogHelper.Instance.Error("用户清除整本书笔迹");
                this.Close();
                return;
            }
            DelText = "清除完成";
            ProValue = 100;
            ShowDeling = false;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // CancelAsync only sets CancellationPending; the page being processed finishes and the
            // loop stops before the next one.
            mWork.CancelAsync();
        }

        private void btnCose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ClearBookAllFdfWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Closing is not cancelled, so the window still closes while the worker is asked
                // to stop at its next page check.
                if (mWork.IsBusy)
                    mWork.CancelAsync();
            }
            catch { }
        }
    }
}
