/*
 * Shows the user's textbook list as a WPF control bound to MyTextBookViewModel, and turns row
 * clicks into calls on that view model or into OpenTextBookEvent. Init creates the view model and
 * the import worker only once; it runs deferred on Loaded and again from InitData and
 * RefreshTBList. Each deletion runs on its own BackgroundWorker, and the view model reports back
 * through DelBookFinish, which removes the row on the UI thread. An import uses one shared worker
 * and an ImportTbManager built inside DoWork, and a modal ProgressBox shows its progress.
 * Questions from the import are marshalled to the UI thread, and the ProgressBox's cancel button
 * reaches the worker through CancelExport.
 */
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.HttpProxy;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.PackPorts;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Threading;
using SELMELIO.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace SELMELIO.ZalreMex.View.UserControls
{
    public partial class MyTextBooksControl : System.Windows.Controls.UserControl
    {
        #region ccbclass

        /// <summary>
        /// 打开课本事件
        /// </summary>
        /// <param name="id"></param>
        /// <param name="state">0默认，1显示继续，2显示更新</param>
        public delegate void OpenTextBook(string id, int state);

        #endregion//ccbeclass

        #region ccbprivatevar
        #region PortBook
        /// <summary>
        /// 过渡期处理，还未导入的书本
        /// </summary>
        private ImportTbManager mPortBookOper;
        /// <summary>
        /// 导入数据库进度条
        /// </summary>
        private ProgressBox mPrgBox;
        /// <summary>
        /// 导入课本线程
        /// </summary>
        private BackgroundWorker mImportBookWorker;
        #endregion

        /// <summary>
        /// Created once by Init and also set as the DataContext, so the XAML bindings and these
        /// handlers share one instance.
        /// </summary>
        private MyTextBookViewModel mTBViewModel;
        private TextBookDownloadTreeViewWindow mChaptersTreeWindow;
        #endregion//ccbeprivatevar

        #region ccbevent

        /// <summary>
        /// Raised when a cover image or rectangle is clicked, with that element's Tag as the id and
        /// state 0.
        /// </summary>
        public event OpenTextBook OpenTextBookEvent;

        #endregion//ccbeevent

        #region ccbconstructor

        public MyTextBooksControl()
        {
            InitializeComponent();
        }

        #endregion//ccbeconstructor

        #region ccbmethod

        /// <summary>
        /// 显示我的教材: the list is read again each time the page is shown.
        /// </summary>
        public void InitData(bool isOnLine)
        {
            // Init runs first so the view model exists even when this is called before the Loaded
            // handler has run.
            Init();
            mTBViewModel.Refresh();
        }

        private void MyTextBooks_Loaded(object sender, RoutedEventArgs e)
        {
            // Init is queued at Loaded priority, so it runs after this event returns. Because Init
            // does nothing on a second call, it does no harm if InitData has already run.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                Init();
            }));
        }

        private void Init()
        {
            // These null checks make Init repeatable: later calls neither replace the DataContext
            // nor attach the worker handlers a second time.
            if (mTBViewModel == null)
            {
                mTBViewModel = new MyTextBookViewModel();
                this.DataContext = mTBViewModel;
                // The view model calls back through this delegate to remove a deleted row from the
                // list.
                mTBViewModel.DelBookFinishCallBack = new DelBookFinish(DelBookFinish);
            }

            if (mImportBookWorker == null)
            {
                mImportBookWorker = new BackgroundWorker();
                // Required for CancelExport, because BackgroundWorker.CancelAsync throws
                // InvalidOperationException when cancellation is not supported.
                mImportBookWorker.WorkerSupportsCancellation = true;
                mImportBookWorker.DoWork += new DoWorkEventHandler(MImportBookWorker_DoWork);
                mImportBookWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(MImportBookWorker_RunWorkerCompleted);
            }
        }

        /// <summary>
        /// Walks visual parents until the exact type T is found; subclasses of T do not match. It
        /// returns null when the root is reached without a match, e.g. TextBlock → Grid →
        /// ListBoxItem stops at the ListBoxItem.
        /// </summary>
        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);
            return source;
        }
        /// <summary>
        /// 删除课本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteTextBook_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked element is walked up to its ListBoxItem, whose DataContext is the
                // row's model; any other DataContext ends the handler.
                TransferTextbookModel tbModel = (VisualUpwardSearch<ListBoxItem>(e.OriginalSource as DependencyObject) as ListBoxItem).DataContext as TransferTextbookModel;
                if (tbModel == null) return;
                // Nothing changes unless the user confirms the question dialog.
                if (!CustomMessageBox.Question("确定要删除教材？", "提示", "取消"))
                {
                    return;
                }
                // The event is marked handled only once deletion goes ahead, so cancelling the
                // dialog leaves it free to bubble.
                e.Handled = true;
                // A new worker is created per click, so several rows can be deleting at the same
                // time.
                BackgroundWorker mDelBookWorker = new BackgroundWorker();
                mDelBookWorker.DoWork += new DoWorkEventHandler(MDelBookWorker_DoWork);
                mDelBookWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(MDelBookWorker_RunWorkerCompleted);
                // When DoWork throws, the completed handler cannot get the model from Result, so
                // this handler, which captures tbModel, clears the mask instead.
                mDelBookWorker.RunWorkerCompleted += (s, args) => { if (args.Error != null) tbModel.IsMask = false; };
                // The update and continue buttons are hidden and a mask with the deleting text
                // covers the row until the worker completes.
                tbModel.IsShowUpdate = false;
                tbModel.IsShowContinue = false;
                tbModel.IsMask = true;
                tbModel.MaskText = "删除中...";
                if (!mDelBookWorker.IsBusy)
                {
                    mDelBookWorker.RunWorkerAsync(tbModel);
                }
                // The tracking event is sent when deletion starts, whatever its outcome.
                TrackerManager.Tracker.OnEvent(new EventActivity()
                {
                    ActionId = "RemoveTextbook",
                    Passive = tbModel.ID,
                    FromPos = "MyTextbookList"
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("删除课本出错：" + ex.ToString());
            }
        }

        /// <summary>
        /// Runs on a worker thread. Result is set before the deletion so the completed handler gets
        /// the model back when DeleteTextBook returns normally.
        /// </summary>
        private void MDelBookWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            TransferTextbookModel tb = e.Argument as TransferTextbookModel;
            if (tb == null) return;
            e.Result = tb;
            mTBViewModel.DeleteTextBook(tb);
        }

        private void MDelBookWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Reading RunWorkerCompletedEventArgs.Result throws when Error is set, so it is read
            // only on success.
            TransferTextbookModel tb = e.Error == null ? e.Result as TransferTextbookModel : null;
            try
            {
                if (e.Error != null)
                {
                    LogHelper.Instance.Error("删除课本error：" + e.Error.ToString());
                    CustomMessageBox.Info("删除课本出错：", "提示");
                }
            }
            finally
            {
                // The mask is cleared here on success; on failure the handler added in the click clears it.
                if (tb != null)
                {
                    tb.IsMask = false;
                }
            }
        }

        /// <summary>
        /// The callback may arrive off the UI thread, so the list change is dispatched to the UI
        /// thread, where this control's bindings read the list.
        /// </summary>
        private void DelBookFinish(TransferTextbookModel tbModel)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (tbModel != null)
                {
                    // Clearing ImageSource drops the row's reference to its cover image before the
                    // row is removed.
                    tbModel.ImageSource = null;
                    // The Contains check means a second callback for the same model removes
                    // nothing.
                    if (mTBViewModel.TextbookList.Contains(tbModel))
                    {
                        mTBViewModel.TextbookList.Remove(tbModel);
                    }
                    // When the last book goes, the empty-list message is shown.
                    if (mTBViewModel.TextbookList.Count == 0)
                    {
                        mTBViewModel.ShowNoDataMessage = Visibility.Visible;
                    }
                }
            }));
        }

        private void TBImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.Image image = sender as System.Windows.Controls.Image;
            if (image == null)
            {
                return;
            }
            // The image's Tag holds the textbook id; a null Tag passes a null id.
            OpenMyTextBook(image.Tag?.ToString());
        }

        private void Rectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Shapes.Rectangle rectangle = sender as System.Windows.Shapes.Rectangle;
            if (rectangle == null)
            {
                return;
            }
            // Same as the image click, for the rectangle over the cover.
            OpenMyTextBook(rectangle.Tag?.ToString());
        }

        private void OpenMyTextBook(string id)
        {
            // With no subscriber, a cover click does nothing.
            if (OpenTextBookEvent != null)
            {
                OpenTextBookEvent(id, 0);
            }
        }

        private void btnStartPauseDownload_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button button = sender as System.Windows.Controls.Button;
            if (button == null)
            {
                return;
            }
            // Each row button carries its textbook id in Tag, and that id is passed to the view
            // model.
            mTBViewModel.StartPauseDownloadTB(button.Tag?.ToString());
        }

        private void btnCancelDownload_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button button = sender as System.Windows.Controls.Button;
            if (button == null)
            {
                return;
            }
            // The cancel is tracked before it reaches the view model.
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "CancelDownload",
                Passive = button.Tag?.ToString(),
                FromPos = "MyTextbookList"
            });
            mTBViewModel.CancelDownloadTextBookByTBId(button.Tag?.ToString(), true);
        }

        private void btnNewTextBook_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnSelectChapters_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button button = sender as System.Windows.Controls.Button;
            if (button == null)
            {
                return;
            }
            mTBViewModel.SelectChapters(button.Tag?.ToString());
        }

        private void btnContinueDownload_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button button = sender as System.Windows.Controls.Button;
            if (button == null)
            {
                return;
            }
            // The continue action is tracked as StartDownload before the view model resumes the
            // download.
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "StartDownload",
                Passive = button.Tag?.ToString(),
                FromPos = "MyTextbookList"
            });
            mTBViewModel.ContinueDownloadTextBook(button.Tag?.ToString());
        }
        /// <summary>
        /// 更新课本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdateTextBook_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button button = sender as System.Windows.Controls.Button;
            if (button == null)
            {
                return;
            }
            // The update is tracked before the view model starts it.
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "UpdateTextbook",
                Passive = button.Tag?.ToString(),
                FromPos = "MyTextbookList"
            });
            mTBViewModel.UpdateTextBook(button.Tag?.ToString());
        }
        /// <summary>
        /// 导出课本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExportTextBook_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The export dialog gets the logged-in user id and is modal, owned by the main
                // window when that window is a MainWindow.
                ExportTextbooks et = new ExportTextbooks();
                et.UserID = Paramter.CommonParamter.Instance.LoginUserId;
                MainWindow owner = System.Windows.Application.Current.MainWindow as MainWindow;
                if (owner != null)
                {
                    et.Owner = owner;
                }
                et.ShowDialog();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("导出课本出错：" + ex.ToString());
            }
        }

        /// <summary>
        /// 导入课本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnImportTextBook_Click(object sender, RoutedEventArgs e)
        {
            // Only one import runs at a time. If cancel has already been requested, the user is
            // told to wait for the import to finish; otherwise the user is told to stop it first.
            if (mImportBookWorker.IsBusy)
            {
                if (mPortBookOper.DoWorkerArg != null && mPortBookOper.DoWorkerArg.Cancel)
                {
                    CustomMessageBox.Info("正在导入数据库，请稍后操作", "提示");
                }
                else
                {
                    CustomMessageBox.Info("正在导入课本,请先停止后操作", "提示");
                }
                return;
            }

            OpenFileDialog mOfd;
            mOfd = new OpenFileDialog();
            // Package files with either extension are accepted, one at a time.
            mOfd.Filter = "PackageBook Files|*.pkgb;*.selmelio";
            mOfd.Multiselect = false;
            if (mOfd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            //导入
            mImportBookWorker.RunWorkerAsync(mOfd.FileName);
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "ImportPkgFile",
                Passive = "FromLocalFile",
                FromPos = "MyTextbookList",
                Params = string.Format("FilePath:{0}", mOfd.SafeFileName)
            });
            // RunWorkerCompleted is posted to the UI thread, so it cannot run until ShowDialog
            // starts its nested message loop. It then closes this box, which ends ShowDialog and
            // this handler.
            mPrgBox = new ProgressBox();
            MainWindow owner = System.Windows.Application.Current.MainWindow as MainWindow;
            if (owner != null)
            {
                mPrgBox.Owner = owner;
            }
            // The box's cancel button stops the import through CancelExport.
            mPrgBox.CancelEvent += new Action(CancelExport);
            mPrgBox.Title = "导入：" + mOfd.SafeFileName;
            mPrgBox.ShowDialog();
        }

        private void MImportBookWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // A missing file becomes a string Result, which the completed handler shows as a
            // message.
            string filePath = e.Argument as string;
            if (!File.Exists(filePath))
            {
                e.Result = "选择的导入文件不存在";
                return;
            }
            //临时解决导入机型，如果没有导入数据库信息。就先导入
            mPortBookOper = new ImportTbManager();
            mPortBookOper.ShowQuestionMessgaeCallBack = new ShowQuestionMessgae(ShowQuestionMessage);
            mPortBookOper.SetProcessValueCallBack = new SetProcessValue(SetImportProgressValue);
            // The manager is given these DoWorkEventArgs, the same object whose Cancel flag
            // CancelExport sets.
            mPortBookOper.DoWorkerArg = e;
            mPortBookOper.ImportBook(filePath);
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "ImportPkgFile",
                Passive = "FromLocalFile",
                FromPos = "MyTextbookList",
                Params = string.Format("FilePath:{0}", filePath)
            });
        }

        /// <summary>
        /// Result is read as follows. Null means success: the list is refreshed and a success
        /// message is shown. A value whose text parses as true is passed over silently. Any other
        /// value is shown as text, e.g. the missing-file string, or "False".
        /// </summary>
        private void MImportBookWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (mPrgBox != null)
                {
                    mPrgBox.Close();
                    mPrgBox = null;
                }
                // Every exception from the import shows the same file-missing message; the details
                // go only to the log.
                if (e.Error != null)
                {
                    CustomMessageBox.Info("选择的导入文件不存在", "提示");
                    LogHelper.Instance.Error("解压文件出错：" + e.Error.ToString());
                }
                else if (!e.Cancelled)
                {
                    //导入结果
                    if (e.Result != null)
                    {
                        bool suc;
                        if (!(bool.TryParse(e.Result.ToString(), out suc) && suc))
                        {
                            CustomMessageBox.Info(e.Result.ToString(), "提示");
                        }
                    }
                    else
                    {
                        //刷新课本列表
                        mTBViewModel.Refresh();
                        CustomMessageBox.Info("导入数据库成功", "提示");
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("解压文件出错：" + ex.ToString());
            }
            finally
            {
                //清除解压文件
                ThreadEx.Run(() =>
                {
                    // The field keeps the last manager created, and is null only if no import has
                    // created one.
                    if (mPortBookOper != null)
                    {
                        mPortBookOper.DeleteImportFiles();
                    }
                });
            }
        }

        private void SetImportProgressValue(int progress)
        {
            // Called from the worker thread. BeginInvoke queues the update without waiting, and
            // the null check covers a box that is not yet created or already closed.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (mPrgBox != null)
                {
                    mPrgBox.Progress = progress;
                }
            }));
        }
        private bool ShowQuestionMessage(string strMessage)
        {
            bool result = false;
            // Invoke blocks the worker until the user answers, and the closure carries the answer
            // back, e.g. Yes returns true to ImportTbManager.
            Dispatcher.Invoke(new Action(() =>
            {
                result = CustomMessageBox.Question(strMessage, "是", "否");
            }));
            return result;
        }
        /// <summary>
        /// Cancel is requested in two ways: CancelAsync sets CancellationPending, and setting
        /// Cancel on the shared DoWork arguments makes Cancelled true at completion. A cancelled
        /// import therefore skips the result messages.
        /// </summary>
        private void CancelExport()
        {
            try
            {
                if (mImportBookWorker.IsBusy)
                {
                    mImportBookWorker.CancelAsync();
                    if (mPortBookOper != null && mPortBookOper.DoWorkerArg != null)
                    {
                        mPortBookOper.DoWorkerArg.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("中断导出失败：" + ex.ToString());
            }
        }

        #region 开放外部调用方法
        /// <summary>
        /// 重入课本列表
        /// </summary>
        public void RefreshTBList()
        {
            // Init ensures a view model exists before the refresh.
            Init();
            if (mTBViewModel != null)
            {
                mTBViewModel.Refresh();
            }
        }
        /// <summary>
        /// 下载全部课本
        /// </summary>
        /// <param name="tbId"></param>
        /// <param name="downType">0下载素材，1下载文件</param>
        public void AddNewDownloadTB(string tbId, int downType)
        {
            // Unlike RefreshTBList, this does not call Init, so it needs the view model already
            // created by Init.
            mTBViewModel.StartDownloadTextBookById(tbId, downType);
        }
        /// <summary>
        /// 选择章节下载: opens the chapter tree of a textbook to download more of its chapters.
        /// </summary>
        public void SelectChapters(string tbId)
        {
            // Before Init has run, this call is ignored.
            mTBViewModel?.SelectChapters(tbId);
        }

        /// <summary>
        /// 重排列表
        /// </summary>
        public void SortTBList()
        {
            // Also needs the view model created by Init first.
            mTBViewModel.SortMyTextBook();
        }

        /// <summary>
        /// 刷新列表上打开时间
        /// </summary>
        /// <param name="tbId"></param>
        public void UpdateTbListOpentime(string tbId, string strOpentime)
        {
            // Only the first row whose TextBookId matches is updated; with no match or no view
            // model, nothing changes.
            TransferTextbookModel tbModel = mTBViewModel?.TextbookList?.Where(m => m.TextBookId == tbId).FirstOrDefault();
            if (tbModel !=null)
            {
                tbModel.OpenTextBookTime = strOpentime;
            }
        }
        #endregion
        /// <summary>
        /// A cover that fails to load is only logged; the row stays in the list.
        /// </summary>
        private void TBImage_ImageFailed(object sender, System.Windows.ExceptionRoutedEventArgs e)
        {
            LogHelper.Instance.Error("加载图片出错：" + e.ToString());
        }
        #endregion//ccbemethod
    }
}
