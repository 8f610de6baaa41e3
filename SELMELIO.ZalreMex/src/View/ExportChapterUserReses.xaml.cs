/*
 * A window for exporting the signed-in user's resources for the chosen chapters of one textbook
 * into a folder the user picks, running the export on a BackgroundWorker while a modal progress
 * box shows its progress. GetTextBookInfo loads the chapter list and the page map, and
 * Window_Loaded wires the worker and the view-model callbacks. btnExport_Click checks the input
 * and starts the worker. DoWork gathers the resources, may hand cloud items to the download
 * callback instead, turns the checked pages into section indices and calls the view model's
 * export. RunWorkerCompleted closes the progress box, reports the result and deletes leftover
 * export files. Cancelling sets both the worker's flag and the DoWorkEventArgs that the view model
 * holds.
 */
using SELMELIO.Windows;
using System;
using SELMELIO.Logs;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Threading;
using System.Windows.Input;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.Threading;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Activity;
using System.Windows.Forms;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// ExportChapterUserReses.xaml 的交互逻辑
    /// </summary>
    public partial class ExportChapterUserReses : Window
    {
        /// <summary>
        /// Serves as the DataContext and carries the export's DoWorkEventArgs, so the view model
        /// can see a cancellation requested from the UI thread.
        /// </summary>
        private ExportChapterUserResesVM mExportUserResesVM;
        /// <summary>
        /// 进度框
        /// </summary>
        private ProgressBox mPrgBox;
        /// <summary>
        /// 后台执行导出过程的worker
        /// </summary>
        private BackgroundWorker mExportWorker;

        /// <summary>
        /// 是否联网导出，默认不联网
        /// </summary>
        public bool IsOnLine { get; set; }
        /// <summary>
        /// 下载用户习题的回调函数
        /// </summary>
        public DownnloadUserRes DownnloadUserResCallBack { get; set; }

        /// <summary>
        /// 随书笔记中按页码排序时的页码和小节的对应关系
        /// </summary>
        private Dictionary<int, int> mDicPageNumByIndex { get; set; }


        /// <summary>
        /// 导出连续页PDF回调
        /// </summary>
        public ExportFDFByIndex ExportFDFByIndexCallBack { get; set; }
        
        public ExportChapterUserReses()
        {
            mExportUserResesVM = new ExportChapterUserResesVM();
            InitializeComponent();
            this.DataContext = mExportUserResesVM;
        }

        /// <summary>
        /// 鼠标拖动界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is down, so it is called only in that
            // case.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// 加载完成引入数据源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The worker exists only after Loaded, and the export and cancel handlers both read
            // it, so Loaded must run before either of them.
            mExportWorker = new BackgroundWorker();
            mExportWorker.WorkerSupportsCancellation = true;
            mExportWorker.DoWork += MExportWorker_DoWork;
            mExportWorker.RunWorkerCompleted += MExportWorker_RunWorkerCompleted;
            // The view model calls this from the worker thread, and SetPackProgressValue moves the
            // update onto the UI thread.
            mExportUserResesVM.SetProcessCallback = new SetProcess(SetPackProgressValue);

            // This copies the property's value at load time, so a callback assigned after Loaded
            // never reaches the view model.
            mExportUserResesVM.ExportFDFByIndexCallBack = ExportFDFByIndexCallBack;
        }
              

        #region 开始导出
        /// <summary>
        /// 给教材信息赋值，包括加载目录
        /// </summary>
        /// <param name="tbId">教材编号</param>
        /// <param name="dicPageNumByIndex">页码和小节的对应关系</param>
        public void GetTextBookInfo(string tbId,Dictionary<int, int> dicPageNumByIndex)
        {
            // Kept for DoWork; when it is null, no page indices are collected and an empty list
            // goes to the export.
            mDicPageNumByIndex = dicPageNumByIndex;
            mExportUserResesVM.SetChapterList(tbId);
        }
        #endregion

        private void mCkbChapter_Click(object sender, RoutedEventArgs e)
        {
            mExportUserResesVM.ChapterCheckBoxClick();
        }

        #region 导出用户习题
        /// <summary>
        /// 导出系统中当前教材中选中章节和页用户习题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Blocks a second export while one is running, because RunWorkerAsync on a busy worker
            // would throw.
            if (mExportWorker.IsBusy)
            {
                CustomMessageBox.Info("数据正在导出中...", "提示", "", this);
                return;
            }
            
            //判断选中的章节
            List<string> lstcheckid = mExportUserResesVM.GetCheckedChaptersIDs();
            if(lstcheckid==null||lstcheckid.Count == 0)
            {
                CustomMessageBox.Info("请选择需要导出的习题所在章节！", "提示", "", this);
                return;
            }
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            dlg.SelectedPath = ExplorerHelper.BasePath;

            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            // DoWork unpacks these by position: index 0 is the chapter ID list and index 1 is the
            // folder path.
            object[] arg = new object[] { lstcheckid, dlg.SelectedPath };
            mExportWorker.RunWorkerAsync(arg);
        }

        private void MExportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] lstArgs = e.Argument as object[];
            // Any missing argument ends the work with Result null, so the completed handler shows
            // no message and leaves the window open.
            if (lstArgs == null || lstArgs.Length < 2)
                return;
            List<string> lstCheckedChaps = lstArgs[0] as List<string>;
            if (lstCheckedChaps == null || lstCheckedChaps.Count == 0)
                return;
            string path = lstArgs[1] as string;
            if (string.IsNullOrEmpty(path))
                return;
            //获取要导出的用户习题数量
            List<SELMELIO.Models.UserResourceModel> lstUserReses = mExportUserResesVM.GetExportUserReses(CommonParamter.Instance.LoginUserId, mExportUserResesVM.TextBookID, lstCheckedChaps);

            // Resources with PosType 2 count as cloud items, and they are only checked when
            // IsOnLine is set and the internet state is true.
            var cloudUserReses = lstUserReses.Where(o => o.PosType == 2);
            if (IsOnLine && CommonParamter.Instance.GetInternetState && cloudUserReses != null && cloudUserReses.Count() > 0)
            {
                List<string> ids = cloudUserReses.Select(a => a.ID).ToList();
                List<SELMELIO.Models.UserResourceModel> cloudUserResLst = mExportUserResesVM.GetCloudUserRes(ids);
                if (cloudUserResLst != null && cloudUserResLst.Count > 0)
                {
                    // When Question returns true, each cloud resource goes to the download
                    // callback and the worker returns without exporting anything; otherwise the
                    // export goes on with local items only.
                    if (CustomMessageBox.Question("需要下载云端练习资源，可能会消耗较多时间，是否继续！", "提示", "否", this))
                    {
                        foreach (var item in cloudUserResLst)
                        {
                            DownnloadUserResCallBack?.Invoke(item);
                        }
                        return;
                    }
                }
            }

            // Cloud items are dropped, and the remaining objects are changed in place to PosType 1
            // before they are exported.
            lstUserReses = lstUserReses.Where(a => a.PosType != 2).ToList();
            foreach (var ss in lstUserReses)
            {
                ss.PosType = 1;
            }
            List<int> lstPageIndex = new List<int>();

            
            // For example, checked pages {3, 5, 3} with the map {3→1, 5→2} give lstPageIndex {1,
            // 2}: duplicates are skipped, and pages missing from the map add nothing.
            List<int> lstChapPageNum = mExportUserResesVM.GetCheckedPageNums();

            if (mDicPageNumByIndex!=null)
            {
                foreach (int p in lstChapPageNum)
                {
                    if (mDicPageNumByIndex.ContainsKey(p)&&!lstPageIndex.Contains(mDicPageNumByIndex[p]))
                    {
                        lstPageIndex.Add(mDicPageNumByIndex[p]);
                    }
                }  
            }

            // The modal box is shown through BeginInvoke from another thread, so DoWork doesn't
            // wait for it; early progress reports may arrive before mPrgBox is set.
            ThreadEx.Run(new ThreadStart(delegate { Dispatcher.BeginInvoke(new Action(delegate 
            {
                mPrgBox = new ProgressBox();
                mPrgBox.Closed += MPrgBox_Closed;
                mPrgBox.Title = "导出进度";
                mPrgBox.Owner = this;
                mPrgBox.CancelEvent += CancelExport;
                mPrgBox.ShowDialog();
            }), null);}));

            var ev = new EventActivity()
            {
                ActionId = "4008",
                Passive = mExportUserResesVM.TextBookID,
                FromPos = "导出随书笔记",
                Params = string.Format("章节编号：{0}", string.Join(";", lstCheckedChaps))

            };
            TrackerManager.Tracker.OnEvent(ev);

            // Storing e lets CancelExport set Cancel on it; the export's return value becomes
            // e.Result, which the completed handler reads as a bool.
            mExportUserResesVM.DoWorkerArgs = e;
            e.Result = mExportUserResesVM.ExportBookUserReses(path, lstUserReses, lstPageIndex);
        }



        private void MExportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The box's Closed handler also clears mPrgBox, and setting it here covers the
                // case where the box was never shown.
                if (mPrgBox != null)
                    mPrgBox.Close();
                mPrgBox = null;
                if (e.Error != null)
                {
                    LogHelper.Instance.Error("导出随书笔记失败！" + e.Error.ToString());
                    CustomMessageBox.Info("导出随书笔记失败！", "提示", "", this);
                }
                else
                {
                    // If the export was cancelled, or ended early with no result, no message is
                    // shown.
                    if (e.Cancelled == false&&e.Result != null)
                    {
                        TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "1030", Passive = mExportUserResesVM.TextBookID, FromPos = "导出随书笔记" });

                        bool isExported;
                        // The result is read through its string form, so only a value whose text
                        // parses as true counts as success.
                        if (Boolean.TryParse(e.Result.ToString(), out isExported) && isExported)
                        {
                            CustomMessageBox.Info("导出成功！", "提示", "", this);
                            // The window closes only after a successful export; after a failure it
                            // stays open so the user can try again.
                            this.Close();
                        }
                        else
                        {
                            CustomMessageBox.Info("导出失败！", "提示", "", this);
                        }
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("导出用户习题时出错，错误消息：" + ex.ToString());
                return;
            }
            finally
            {
                //导出结束时，取消界面覆盖
                borCover.Visibility = Visibility.Collapsed;
                // The finally block runs after every path, including the returns, so the cover is
                // always hidden and the file cleanup runs on a separate thread.
                ThreadEx.Run(new ThreadStart(delegate 
                {
                    mExportUserResesVM.DeleteExportUserResFiles();
                }));
            }
        }

        /// <summary>
        /// 导出进度 委托
        /// </summary>
        /// <param name="progress"></param>
        private void SetPackProgressValue(int progress)
        {
            // Called from the worker thread, so the update is posted to the UI thread and skipped
            // while no progress box exists.
            this.Dispatcher.BeginInvoke(new Action(() => 
            {
                if (this.mPrgBox != null)
                    this.mPrgBox.Progress = progress;
            }));
        }
        #endregion

        #region 取消导出
        /// <summary>
        /// 取消导出
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window closes whether or not an export was running.
                CancelExport();
                this.Close();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("取消导出失败，错误信息：" + ex.ToString());
            }
        }

        /// <summary>
        /// 取消正在进行的操作
        /// </summary>
        private void CancelExport()
        {
            try
            {
                // Only a running export is cancelled; otherwise nothing changes.
                if (mExportWorker.IsBusy)
                {
                    //启动取消导出后台进程
                    mExportWorker.CancelAsync();


                    if (mExportUserResesVM.DoWorkerArgs != null)
                    {
                        // Setting Cancel on the worker's own event arguments makes
                        // RunWorkerCompleted report Cancelled, even if the export code never
                        // checks CancellationPending.
                        mExportUserResesVM.DoWorkerArgs.Cancel = true;
                    }
                    //取消过程中覆盖整个界面
                    borCover.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged here, not the stack trace.
                LogHelper.Instance.Error("终止导出过程出错，错误信息：" + ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// 进度框关闭事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void MPrgBox_Closed(object sender, EventArgs e)
        {
            // Clearing the field stops progress updates and the completed handler from touching a
            // closed window.
            mPrgBox = null;
        }
        #region 事件
        /// <summary>
        /// 视图滑动触发事件，设置为已处理
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void Window_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the feedback as handled keeps WPF from moving the window when a touch pan
            // hits a boundary.
            e.Handled = true;
        }
        #endregion
    }
}
