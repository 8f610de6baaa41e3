/*
 * Loads the user's textbooks in the background, lets the user tick some of them, and exports the
 * ticked books to a folder picked in a folder dialog. Two BackgroundWorkers do the work. One calls
 * the view model's InitData with UserID when the window opens. The other exports books one at a
 * time while a modal ProgressBox shows the current name and the progress passed to
 * SetPackProgressValue. Cancelling from the progress box or the Cancel button goes through
 * CancelExport, which flags both the worker and the DoWorkEventArgs stored on the view model.
 * After an export ends, the progress box closes, a message gives the result, and DeleteExportFiles
 * runs on another thread.
 */
using SELMELIO.Models;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.View;
using SELMELIO.ZalreMex.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Diagnostics;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// ExportTextbooks.xaml 的交互逻辑
    /// </summary>
    public partial class ExportTextbooks : Window
    {
        /// <summary>
        /// Progress dialog for the running export, or null when none is open; MPrgBox_Closed and
        /// the completion handler clear it, so every queued UI update checks it for null.
        /// </summary>
        private ProgressBox mPrgBox = null;  
        private ExportTextbooksViewModel mExportTextbooksVM=null;
        private BackgroundWorker mLoadDataWorker;
        private BackgroundWorker mExportBookWorker;
        /// <summary>
        /// Passed to InitData by the load worker, so it must be set before the window loads.
        /// </summary>
        public string UserID  { get; set; }  
        public  ExportTextbooks()
        {  
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Init has to run first, because it creates the view model and both workers that
                // the next line and every handler use.
                Init();
                this.mLoadDataWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("ExportTextsBooks.Window_Loaded Exception:" + ex.ToString());
            }
        }

        private void Init()
        {
            mExportTextbooksVM = new ExportTextbooksViewModel();
            this.DataContext = mExportTextbooksVM;
            // Both callbacks marshal through the Dispatcher, so the view model may call them from
            // a worker thread.
            mExportTextbooksVM.AddDataCallBack = new AddData(AddData);
            mExportTextbooksVM.SetProcessCallback = new SetProcess(SetPackProgressValue);

            this.mLoadDataWorker = new BackgroundWorker();
            this.mLoadDataWorker.DoWork += MLoadDataWorker_DoWork;
            this.mLoadDataWorker.RunWorkerCompleted += MLoadDataWorker_RunWorkerCompleted;


            this.mExportBookWorker = new BackgroundWorker();
            // Only the export worker allows cancellation; CancelAsync throws
            // InvalidOperationException on a worker that does not.
            this.mExportBookWorker.WorkerSupportsCancellation = true;
            this.mExportBookWorker.DoWork += MExportBookWorker_DoWork;
            this.mExportBookWorker.RunWorkerCompleted += MExportBookWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// AddData 回调添加课本数据
        /// </summary>
        private void AddData(TextbookModel model)
        {
            // BeginInvoke queues the add on the UI thread, where the bound list is updated,
            // instead of changing it from the calling thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.mExportTextbooksVM.TextbookList.Add(model);
            }));
        }

        #region Data
        private void MLoadDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread; an exception thrown here reaches the completed handler as
            // e.Error instead of escaping.
            this.mExportTextbooksVM.InitData(this.UserID);

        }

        private void MLoadDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    SELMELIO.Logs.LogHelper.Instance.Error("ExportTextBooks.MLoadDataWorker_RunWorkerCompleted Exception:" + e.Error.ToString());
                    SELMELIO.Windows.CustomMessageBox.Info("加载数据错误", "提示", "", null);
                }
            }
            finally
            {
                // In finally, so the loading mask is hidden whether loading succeeded or failed.
                this.ucLoadingMask.Visibility = Visibility.Hidden;
            }
        }
        #endregion

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// 勾选课本
        /// </summary>
        private void ChBoxExportTbItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.mExportTextbooksVM.SetSelectInfo();
            }
            catch (Exception ex) 
            {
                SELMELIO.Logs.LogHelper.Instance.Error("ExportTextBooks.ChBoxExportTbItem_Click Exception:" + ex.ToString());
            }
        }

        /// <summary>
        /// 导出
        /// </summary>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Only one export may run at a time; a set Cancel flag on the stored args means a
            // cancellation is still finishing, which gets its own message.
            if (this.mExportBookWorker.IsBusy)
            {
                if (this.mExportTextbooksVM.DoWorkerArgs != null && this.mExportTextbooksVM.DoWorkerArgs.Cancel)
                {
                    SELMELIO.Windows.CustomMessageBox.Info("正在执行导出取消！", "提示", "",this);
                }
                else
                {
                    SELMELIO.Windows.CustomMessageBox.Info("正在执行导出！", "提示", "",this);
                }
                return;
            }

            // A deferred query: Count here, the worker's Count and foreach, and String.Join each
            // re-read IsChecked at the moment they enumerate.
            var tbList = this.mExportTextbooksVM.TextbookList.Where((a) => a.IsChecked);
            if (tbList == null || tbList.Count() == 0)
            {
                SELMELIO.Windows.CustomMessageBox.Info("先选择要导出的课本！", "提示", "",this);
                return;
            }
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowserDialog.SelectedPath = ExplorerHelper.BasePath;
            if (folderBrowserDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            // Packed by position for DoWork: index 0 is the book list, index 1 the target folder.
            object[] args = new object[] { tbList, folderBrowserDialog.SelectedPath };
            // Started before ShowDialog, because ShowDialog blocks this handler until the progress
            // box closes.
            this.mExportBookWorker.RunWorkerAsync(args);
            //埋点
            SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity()
            {
                ActionId = DataAnalysisBaseConstants.ExportTextbooks_Export,
                Passive=String.Join("|",tbList),
                FromPos= DataAnalysisBaseConstants.ExportTextbooks_FromPos,
            });   
            mPrgBox = new ProgressBox();
            mPrgBox.Owner =this;
            mPrgBox.Closed += MPrgBox_Closed;
            // The progress box's cancel goes through the same CancelExport path as the Cancel
            // button.
            mPrgBox.CancelEvent += CancelExport;
            mPrgBox.ShowDialog();
        }

        private void MPrgBox_Closed(object sender, EventArgs e)
        {
            // Clearing the field makes later queued title or progress updates skip the closed box.
            mPrgBox = null;
        }

        private void MExportBookWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) 
        {
           object[] args= e.Argument as object[];
            if (args==null|| args.Length < 2)
            {
                return;
            }

            IEnumerable<TextbookModel> tbMdlList = args[0] as IEnumerable < TextbookModel >;
            if(tbMdlList == null || tbMdlList.Count() == 0)
            {
                return;
            }
            string destPath = args[1] as string;
            if (string.IsNullOrEmpty(destPath))
            {
                return;
            }
            // Stored so that CancelExport and BtnOK_Click can read or set its Cancel flag. The
            // early returns above leave Result null, so the completion handler then shows no
            // message.
            this.mExportTextbooksVM.DoWorkerArgs = e;
            // Books are exported in list order, and the first failure ends the loop with Result
            // false. Example: with three books where the second fails, the first is exported, the
            // third is never tried, and the "not completed" message appears.
            foreach (TextbookModel tbMdl in tbMdlList)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (this.mPrgBox != null)
                    {
                        this.mPrgBox.Title = "正在导出：" + tbMdl.Name;
                    }
                }));
                bool isSuccess = this.mExportTextbooksVM.ExportBook(tbMdl,  destPath);
                SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity()
                {
                    ActionId = DataAnalysisBaseConstants.ExportTextbooks_ExportResult,
                    Passive = tbMdl.ID,
                    FromPos = DataAnalysisBaseConstants.ExportTextbooks_ExportResult_FromPos,
                });   
                // Tracked before this check, so the result event is sent for a failed book too.
                if (!isSuccess)
                {
                    e.Result = false;
                    return;
                }
                
            }
            e.Result = true;
        }

        private void MExportBookWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (this.mPrgBox != null)
                {
                    this.mPrgBox.Close();
                    this.mPrgBox = null;
                }
                // A worker exception takes priority and shows the error message in place of any
                // result.
                if (e.Error != null)
                {
                    SELMELIO.Logs.LogHelper.Instance.Error("导出课本错误" + e.Error.ToString());
                    SELMELIO.Windows.CustomMessageBox.Info("导出课本错误", "提示", "",this);
                }
                else if (!e.Cancelled && e.Result != null)
                {
                    bool tbr;
                    // Result holds the boxed bool from DoWork, whose string "True" or "False"
                    // parses back to the same value.
                    if (bool.TryParse(e.Result.ToString(), out tbr) && tbr)
                    {
                        SELMELIO.Windows.CustomMessageBox.Info("导出课本完成", "提示", "", this);
                        this.Close();
                    }
                    else
                    {
                        SELMELIO.Windows.CustomMessageBox.Info("导出课本未完成", "提示", "", this);
                    }
                }
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("ExportTextBooks.MExportBookWorker_RunWorkerCompleted Exception:" + ex.ToString());
             
            }
            finally
            {
                // Hides the cover that CancelExport showed, whatever the outcome was.
                this.borCover.Visibility = Visibility.Hidden;
                // Cleanup runs on a separate thread after every export outcome, so the UI thread
                // does not wait for it.
                SELMELIO.Threading.ThreadEx.Run(new System.Threading.ThreadStart(() =>
                {
                    this.mExportTextbooksVM.DeleteExportFiles();
                }));
            }
           
        }


        /// <summary>
        /// 设置打包进度值
        /// </summary>
        /// <param name="progress">进度值</param>
        private void SetPackProgressValue(int progress)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.mPrgBox != null)
                {
                    // Progress values come from the view model through SetProcessCallback and are
                    // applied only while a progress box is open.
                    this.mPrgBox.Progress = progress;
                }
            }));
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cancels before closing; closing the window alone does not stop a running export
                // worker.
                CancelExport();
                this.Close();
                SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity()
                {
                    ActionId = DataAnalysisBaseConstants.CloseExportTextbooks_Cancel,
                    Passive = DataAnalysisBaseConstants.CloseExportTextbooks_Cancel_Passive,
                    FromPos = DataAnalysisBaseConstants.CloseExportTextbooks_Cancel_FromPos,
                });  
            }
            catch (Exception ex) 
            {
                SELMELIO.Logs.LogHelper.Instance.Error("ExportTextBooks.BtnCancel_Click Exception:" + ex.ToString());
            }
        }

        private void CancelExport()
        {
            try
            {
                // Does nothing when no export is running.
                if (this.mExportBookWorker.IsBusy)
                {
                    // CancelAsync sets CancellationPending. Setting Cancel on the stored args
                    // makes the completed event report Cancelled once DoWork returns.
                    this.mExportBookWorker.CancelAsync();
                    if (this.mExportTextbooksVM.DoWorkerArgs != null)
                    {
                        this.mExportTextbooksVM.DoWorkerArgs.Cancel = true;
                    }
                    // Covers the window until MExportBookWorker_RunWorkerCompleted hides it again.
                    this.borCover.Visibility = Visibility.Visible;
                }
                
            }
            catch (Exception ex) 
            {
                SELMELIO.Logs.LogHelper.Instance.Error("ExportTextBooks.CancelExport Exception:" + ex.ToString());
            }
        }
    }
}
