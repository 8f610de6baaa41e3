/*
 * Runs a single window that shows three lists: the upload queue, the download queue and a history
 * of finished transfers. GetInstance creates or reuses the one window, and ShowTranslateWindow
 * loads the lists only on the first show after creation or closing, as set by the static
 * mFirstInitData flag. Queue entries come from the upload and download queues of
 * SyncResourcesManager and the center download queue of UserResourcesManager. The two Notify
 * methods can be called from other threads: they store a finished record through
 * TaskResultDataAccess and then, on the dispatcher, move the entry from its queue list into the
 * history. Row buttons and checkboxes find the shown entry in the manager queues by reference and
 * pause, resume, cancel or restart it there.
 */
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.DataAccess;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Linq.Expressions;
using System.Windows.Input;
using SELMELIO.Enums;
using SELMELIO.Networks;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// 下载资源窗口
    /// </summary>
    public partial class DownloadResourcesWindow : Window
    {
        #region 属性
        /// <summary>
        /// 历史记录数量
        /// </summary>
        private int finishcount = 0;
        /// <summary>
        /// 写入历史记录的同步锁
        /// </summary>
        private object objLock = new object();

        /// <summary>
        /// Stores the finished-transfer records: read per user in UpdateHistoryData, inserted by
        /// both Notify methods under objLock, and deleted in bulk by btnDeleteRecords_Click.
        /// </summary>
        private TaskResultDataAccess mTaskResultOperator = new TaskResultDataAccess();


        /// <summary>
        /// 是否首次初始化数据
        /// </summary>
        public static bool mFirstInitData = true;

        /// <summary>
        /// Lock taken only in GetInstance, so that two threads that both see no instance cannot
        /// each construct a window.
        /// </summary>
        private static object syncLock = new object();

        #region 上传数据列表

        /// <summary>
        /// Entries shown in the upload queue. InitUploadData clears and refills it, LoadUploadData
        /// adds only new entries, and entries leave it on finish or cancel.
        /// </summary>
        private ObservableCollection<TransferFileModel> uploadList = new ObservableCollection<TransferFileModel>();
        /// <summary>
        /// The setter replaces the whole collection reference; every method here uses the property,
        /// so a replacement is what they fill and read afterwards.
        /// </summary>
        public ObservableCollection<TransferFileModel> UploadList
        {
            set { uploadList = value; }
            get { return uploadList; }
        }
        #endregion

        #region 下载数据列表
        /// <summary>
        /// Entries shown in the download queue, taken from both the sync download queue and the
        /// center download queue.
        /// </summary>
        private ObservableCollection<TransferFileModel> downloadList = new ObservableCollection<TransferFileModel>();
        /// <summary>
        /// The setter replaces the collection reference that the download methods fill and search.
        /// </summary>
        public ObservableCollection<TransferFileModel> DownloadList
        {
            set { downloadList = value; }
            get { return downloadList; }
        }
        #endregion

        #region 历史下载列表
        /// <summary>
        /// Finished records for the logged-in user, newest inserted at index 0 by the Notify
        /// methods; each record's IsChecked flag marks it for bulk deletion.
        /// </summary>
        private ObservableCollection<TaskResultModel> finishedResourcesList = new ObservableCollection<TaskResultModel>();

        /// <summary>
        /// UpdateHistoryData clears and refills this collection in place and creates a new one only
        /// when the property is null.
        /// </summary>
        public ObservableCollection<TaskResultModel> FinishedResourcesList
        {
            set { finishedResourcesList = value; }
            get { return finishedResourcesList; }
        }
        #endregion

        /// <summary>
        /// Number of uploads finished while this window instance exists; only
        /// NotifyUploadIsFinished changes it, adding one each time.
        /// </summary>
        public int UpLoadFinishedFiles
        {
            get { return (int)GetValue(UpLoadFinishedFilesProperty); }
            set { SetValue(UpLoadFinishedFilesProperty, value); }
        }

        /// <summary>
        /// Registered as a dependency property with default 0, so the value can be bound and starts
        /// at zero for each new window.
        /// </summary>
        public static readonly DependencyProperty UpLoadFinishedFilesProperty =
            DependencyProperty.Register("UpLoadFinishedFiles", typeof(int), typeof(DownloadResourcesWindow), new PropertyMetadata(0));

        /// <summary>
        /// Number of entries in UploadList, written after each fill of that list; AbortUpload and
        /// the single-cancel handler update the title and grid but not this count.
        /// </summary>
        public int UpLoadFiles
        {
            get { return (int)GetValue(UpLoadFilesProperty); }
            set { SetValue(UpLoadFilesProperty, value); }
        }

        /// <summary>
        /// Dependency property backing UpLoadFiles, default 0.
        /// </summary>
        public static readonly DependencyProperty UpLoadFilesProperty =
            DependencyProperty.Register("UpLoadFiles", typeof(int), typeof(DownloadResourcesWindow), new PropertyMetadata(0));

        /// <summary>
        /// Number of downloads finished while this window instance exists; only
        /// NotifyDownloadIsFinished changes it, adding one each time.
        /// </summary>
        public int DownLoadFinishedFiles
        {
            get { return (int)GetValue(DownLoadFinishedFilesProperty); }
            set { SetValue(DownLoadFinishedFilesProperty, value); }
        }

        /// <summary>
        /// Dependency property backing DownLoadFinishedFiles, default 0.
        /// </summary>
        public static readonly DependencyProperty DownLoadFinishedFilesProperty =
            DependencyProperty.Register("DownLoadFinishedFiles", typeof(int), typeof(DownloadResourcesWindow), new PropertyMetadata(0));

        /// <summary>
        /// Number of entries in DownloadList, written by InitDownloadData and LoadDownloadData
        /// only.
        /// </summary>
        public int DownLoadFiles
        {
            get { return (int)GetValue(DownLoadFilesProperty); }
            set { SetValue(DownLoadFilesProperty, value); }
        }

        /// <summary>
        /// Dependency property backing DownLoadFiles, default 0.
        /// </summary>
        public static readonly DependencyProperty DownLoadFilesProperty =
            DependencyProperty.Register("DownLoadFiles", typeof(int), typeof(DownloadResourcesWindow), new PropertyMetadata(0));

        /// <summary>
        /// Header text of the history tab; the default holds no count, and UpdateHistoryData and
        /// the Notify methods rebuild it with the count in brackets.
        /// </summary>
        public string FinishedTitle
        {
            get { return (string)GetValue(FinishedTitleProperty); }
            set { SetValue(FinishedTitleProperty, value); }
        }

        /// <summary>
        /// Default header text used until the history is first loaded.
        /// </summary>
        public static readonly DependencyProperty FinishedTitleProperty =
            DependencyProperty.Register("FinishedTitle", typeof(string), typeof(DownloadResourcesWindow), new PropertyMetadata("历史记录"));

        /// <summary>
        /// Header text of the upload tab, rebuilt with the UploadList count each time that list
        /// changes here.
        /// </summary>
        public string UploadTitle
        {
            get { return (string)GetValue(UploadTitleProperty); }
            set { SetValue(UploadTitleProperty, value); }
        }

        /// <summary>
        /// Default upload header text, shown until InitUploadData first runs.
        /// </summary>
        public static readonly DependencyProperty UploadTitleProperty =
            DependencyProperty.Register("UploadTitle", typeof(string), typeof(DownloadResourcesWindow), new PropertyMetadata("上传队列"));

        /// <summary>
        /// Header text of the download tab, rebuilt with the DownloadList count each time that list
        /// changes here.
        /// </summary>
        public string DownloadTitle
        {
            get { return (string)GetValue(DownloadTitleProperty); }
            set { SetValue(DownloadTitleProperty, value); }
        }

        /// <summary>
        /// Default download header text, shown until InitDownloadData first runs.
        /// </summary>
        public static readonly DependencyProperty DownloadTitleProperty =
            DependencyProperty.Register("DownloadTitle", typeof(string), typeof(DownloadResourcesWindow), new PropertyMetadata("下载队列"));
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        private DownloadResourcesWindow()
        {
            // Creates the named elements that the list methods touch (downloadgrid, uploadgrid,
            // the tab panels and mCheckBoxAll), so it must run before any of them.
            InitializeComponent();
            // Once the window closes, the next ShowTranslateWindow reloads its data. The singleton
            // reference is cleared only if it still points to this window, so a newer instance
            // created meanwhile is not dropped.
            Closed += (s, e) =>
            {
                mFirstInitData = true;
                if (mDownloadResourcesWindow == this)
                {
                    mDownloadResourcesWindow = null;
                }
            };
        }
        #endregion

        #region 单实例模式
        /// <summary>
        /// 当前类的实例对象
        /// </summary>
        private static DownloadResourcesWindow mDownloadResourcesWindow = null;

        /// <summary>
        /// 获取实例
        /// </summary>
        /// <returns></returns>
        public static DownloadResourcesWindow GetInstance()
        {
            // Double-checked creation: the outer test skips the lock once an instance exists, and
            // the inner test under syncLock stops a second thread from creating a second window.
            if (mDownloadResourcesWindow == null)
            {
                lock (syncLock)
                {
                    if (mDownloadResourcesWindow == null)
                    {
                        mDownloadResourcesWindow = new DownloadResourcesWindow();
                    }
                }
            }
            // After a close, the Closed handler or BtnClose_Click has already set the field to
            // null, so the next call builds a fresh window instead of returning the closed one.
            return mDownloadResourcesWindow;
        }

        #endregion

        #region 初始化界面
        /// <summary>
        /// 展示资源下载界面
        /// </summary>
        public void ShowTranslateWindow(Window win = null)
        {
            // The flag is static and is set back to true on close, so only the first show of each
            // window instance loads all three lists; later calls only show and activate it again.
            if (mFirstInitData)
            {
                RefreshDataList();
                mFirstInitData = false;
            }
            // Without an explicit owner the window is owned by the application's main window.
            Owner = win == null ? Application.Current.MainWindow : win;
            Show();
            ShowActivated = true;
            // Removing the handler before adding it means repeated calls with the same owner
            // attach Win_Closed once; closing that owner then closes this window too.
            if (win != null)
            {
                win.Closed -= Win_Closed;
                win.Closed += Win_Closed;
            }
        }
        /// <summary>
        /// Called when the owner window closes, and delegates to BtnClose_Click, which resets the
        /// static state and closes this window.
        /// </summary>
        private void Win_Closed(object sender, EventArgs e)
        {
            // BtnClose_Click does not read its arguments, so nulls are passed.
            BtnClose_Click(null, null);
        }

        /// <summary>
        /// 刷新列表
        /// </summary>
        public void RefreshDataList()
        {
            // Reloads the history from storage, then rebuilds both queue lists from the managers'
            // current queues; each step is independent of the others.
            UpdateHistoryData();

            InitDownloadData();

            InitUploadData();
        }

        /// <summary>
        /// 更新历史下载
        /// </summary>
        public void UpdateHistoryData()
        {
            // Records are filtered by the logged-in user id, and a null result is treated as an
            // empty list so the loop below has nothing to add.
            List<TaskResultModel> result = mTaskResultOperator.GetResultByUserID(CommonParamter.Instance.LoginUserId);
            if (result == null)
            {
                result = new List<TaskResultModel>();
            }
            if (FinishedResourcesList == null)
            {
                FinishedResourcesList = new ObservableCollection<TaskResultModel>();
            }
            else
            {
                // Cleared in place rather than replaced, so anything holding this collection sees
                // the refill.
                FinishedResourcesList.Clear();
            }
            foreach (var item in result)
            {
                FinishedResourcesList.Add(item);
            }
            // finishcount keeps the shown count so the Notify methods can add one per finished
            // transfer without counting again; it is reset here on every reload.
            finishcount = FinishedResourcesList.Count;
            FinishedTitle = "历史记录(" + finishcount.ToString() + ")";
        }

        /// <summary>
        /// 初始化下载列表
        /// </summary>
        public void InitDownloadData()
        {
            // Starts from an empty list with a zero count before refilling; unlike
            // LoadDownloadData this refill does no Contains check, because the list was just
            // cleared.
            if (DownloadList != null)
            {
                DownLoadFiles = 0;
                DownloadList.Clear();
            }
            // Only entries in the Waiting, Pause, Downloading or Failed states are shown, so
            // entries in any other state, such as finished ones, are left out; the sync queue is
            // read first and the center queue second.
            foreach (var item in SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.WaitTransList)
            {
                if (item.TransState == TransferState.Waiting ||
                    item.TransState == TransferState.Pause ||
                    item.TransState == TransferState.Downloading ||
                    item.TransState == TransferState.Failed)
                {
                    DownloadList.Add(item);
                }
            }
            foreach (var item in UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.WaitTransList)
            {
                if (item.TransState == TransferState.Waiting ||
                    item.TransState == TransferState.Pause ||
                    item.TransState == TransferState.Downloading ||
                    item.TransState == TransferState.Failed)
                {
                    DownloadList.Add(item);
                }
            }
            // Sets the count, then shows or hides the grid; Hidden keeps the grid's layout space.
            // With 3 entries the title becomes the download header text followed by "(3)".
            DownLoadFiles = DownloadList.Count;
            if (DownloadList.Count > 0)
            {
                downloadgrid.Visibility = Visibility.Visible;
            }
            else
            {
                downloadgrid.Visibility = Visibility.Hidden;
            }
            DownloadTitle = string.Format("下载队列({0})", DownloadList.Count);
        }

        /// <summary>
        /// 初始化上传列表
        /// </summary>
        public void InitUploadData()
        {
            // Same clear-then-refill pattern as InitDownloadData, but with only the sync upload
            // queue as the source.
            if (UploadList != null)
            {
                UpLoadFiles = 0;
                UploadList.Clear();
            }
            // The states shown are Waiting, Uploading, Pause and Failed; the upload queue has
            // Uploading where the download queue has Downloading.
            foreach (var item in SyncResourcesManager.Instance.LstUploadUserRes.TransferList.WaitTransList)
            {
                if (item.TransState == TransferState.Waiting ||
                    item.TransState == TransferState.Uploading ||
                    item.TransState == TransferState.Pause ||
                    item.TransState == TransferState.Failed)
                {
                    UploadList.Add(item);
                }
            }
            // Count, grid visibility and title are updated together, the same way as the download
            // side.
            UpLoadFiles = UploadList.Count;
            if (UploadList.Count > 0)
            {
                uploadgrid.Visibility = Visibility.Visible;
            }
            else
            {
                uploadgrid.Visibility = Visibility.Hidden;
            }
            UploadTitle = string.Format("上传队列({0})", UploadList.Count);
        }

        /// <summary>
        /// 加载下载数据
        /// </summary>
        public void LoadDownloadData()
        {
            // Merges without clearing: entries already shown are kept and new matching ones are
            // added. If the list holds A and B and the queues hold B and C, the result is A, B, C.
            // Entries that have left the queues stay in the list.
            foreach (var item in SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.WaitTransList)
            {
                if (item.TransState == TransferState.Waiting ||
                    item.TransState == TransferState.Pause ||
                    item.TransState == TransferState.Downloading ||
                    item.TransState == TransferState.Failed)
                {
                    if (!DownloadList.Contains(item))
                    {
                        DownloadList.Add(item);
                    }
                }
            }
            // The center download queue is merged the same way, and Contains keeps an entry from
            // being shown twice.
            foreach (var item in UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.WaitTransList)
            {
                if (item.TransState == TransferState.Waiting ||
                    item.TransState == TransferState.Pause ||
                    item.TransState == TransferState.Downloading ||
                    item.TransState == TransferState.Failed)
                {
                    if (!DownloadList.Contains(item))
                    {
                        DownloadList.Add(item);
                    }
                }
            }
            // Count, grid visibility and title are recomputed from the merged list.
            DownLoadFiles = DownloadList.Count;
            if (DownloadList.Count > 0)
            {
                downloadgrid.Visibility = Visibility.Visible;
            }
            else
            {
                downloadgrid.Visibility = Visibility.Hidden;
            }
            DownloadTitle = string.Format("下载队列({0})", DownloadList.Count);
        }

        /// <summary>
        /// 加载上传数据
        /// </summary>
        public void LoadUploadData()
        {
            // Upload counterpart of LoadDownloadData: adds new matching entries from the sync
            // upload queue and keeps those already shown.
            foreach (var item in SyncResourcesManager.Instance.LstUploadUserRes.TransferList.WaitTransList)
            {
                if (item.TransState == TransferState.Waiting ||
                    item.TransState == TransferState.Uploading ||
                    item.TransState == TransferState.Pause ||
                    item.TransState == TransferState.Failed)
                {
                    if (!UploadList.Contains(item))
                    {
                        UploadList.Add(item);
                    }
                }
            }
            // Count, grid visibility and title are recomputed from the merged upload list.
            UpLoadFiles = UploadList.Count;
            if (UploadList.Count > 0)
            {
                uploadgrid.Visibility = Visibility.Visible;
            }
            else
            {
                uploadgrid.Visibility = Visibility.Hidden;
            }
            UploadTitle = string.Format("上传队列({0})", UploadList.Count);
        }

        #endregion

        #region 操作回调
        /// <summary>
        /// 通知已完成下载资源
        /// </summary>
        /// <param name="transFile"></param>
        public void NotifyDownloadIsFinished1(TransferFileModel transFile)
        {
            // A null entry is ignored; nothing is stored and the lists are untouched.
            if (transFile == null)
            {
                return;
            }
            try
            {
                // Builds the history record with a new GUID as its id, the file's title and
                // format, the logged-in user, the download result text and the current time in the
                // application's date format.
                TaskResultModel ta = new TaskResultModel
                {
                    ResultID = Guid.NewGuid().ToString(),
                    Title = transFile.Title,
                    UserID = CommonParamter.Instance.LoginUserId,
                    FileFormat = transFile.FileFormat,
                    Result = StrDef.DownloadState4,
                    FinishTime = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE)
                };
                // objLock is shared with NotifyUploadIsFinished, so finish notifications arriving
                // together write their records one at a time.
                lock (objLock)
                {
                    mTaskResultOperator.InsertTaskResult(ta);
                }
                // Collection and dependency property changes must run on the window's dispatcher
                // thread, so they are queued with BeginInvoke; this method returns before they
                // run.
                base.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The finished entry leaves the download list only if it is still there,
                    // because a cancel or reload may already have removed it.
                    if (DownloadList.Contains(transFile))
                    {
                        DownloadList.Remove(transFile);
                    }
                    // Inserted at index 0 so the newest record shows first, without reloading the
                    // history from storage.
                    FinishedResourcesList.Insert(0, ta);
                    DownLoadFinishedFiles++;
                    // Keeps finishcount equal to the shown history count so the title matches the
                    // list: with 5 records the title ends in "(6)" after this step.
                    finishcount++;
                    FinishedTitle = "历史记录(" + finishcount.ToString() + ")";
                    // Hides the download grid once the last queued entry has finished and updates
                    // the title with the remaining count.
                    if (DownloadList.Count > 0)
                    {
                        downloadgrid.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        downloadgrid.Visibility = Visibility.Hidden;
                    }
                    DownloadTitle = string.Format("下载队列({0})", DownloadList.Count);
                }));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("更新历史资源数据出错:" + ex.ToString());
            }
        }

        /// <summary>
        /// 通知已完成上传资源
        /// </summary>
        /// <param name="transFile"></param>
        public void NotifyUploadIsFinished(TransferFileModel transFile)
        {
            // The null check sits inside the try here but, like the download version, returns
            // before any record is built.
            try
            {
                if (transFile == null)
                {
                    return;
                }
                // The result text is the upload state text with a success suffix, unlike the
                // single constant used for downloads.
                TaskResultModel ta = new TaskResultModel
                {
                    ResultID = Guid.NewGuid().ToString(),
                    Title = transFile.Title,
                    UserID = CommonParamter.Instance.LoginUserId,
                    FileFormat = transFile.FileFormat,
                    Result = StrDef.UploadState+"成功",
                    FinishTime = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE)
                };
                // Same shared lock as the download notification, so inserts from both never
                // overlap.
                lock (objLock)
                {
                    mTaskResultOperator.InsertTaskResult(ta);
                }
                // UI changes are queued on the dispatcher for the same reason as in
                // NotifyDownloadIsFinished.
                base.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The entry leaves the upload list only if it is still there, because it may
                    // already have been cancelled.
                    if (UploadList.Contains(transFile))
                    {
                        UploadList.Remove(transFile);
                    }
                    // Newest record goes to the top, and the upload finished count and the history
                    // count each grow by one.
                    FinishedResourcesList.Insert(0, ta);
                    UpLoadFinishedFiles++;
                    finishcount++;
                    FinishedTitle = "历史记录(" + finishcount.ToString() + ")";
                    // Hides the upload grid when the queue list is empty and refreshes its title
                    // count.
                    if (UploadList.Count > 0)
                    {
                        uploadgrid.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        uploadgrid.Visibility = Visibility.Hidden;
                    }
                    UploadTitle = string.Format("上传队列({0})", UploadList.Count);
                }));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("更新历史资源数据出错:" + ex.ToString());
            }
        }
        #endregion

        #region 按钮点击事件

        /// <summary>
        /// 上传资源全选操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void alluploadecheckbox_Click(object sender, RoutedEventArgs e)
        {
            // Passes the header checkbox state to SetSuspendOrStartFlg, which sets IsSelected to
            // match on every upload entry that has not failed.
            SetSuspendOrStartFlg((bool)alluploadecheckbox.IsChecked, UploadList);
        }

        /// <summary>
        /// 全部取消上传
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void alluploadbtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Asks for confirmation only when some queued upload is Uploading or Waiting; if
                // only paused or failed entries are left, everything is cancelled without asking.
                bool hasUploading = SyncResourcesManager.Instance.LstUploadUserRes.TransferList.WaitTransList.Any(t => t.TransState == TransferState.Uploading || t.TransState == TransferState.Waiting);
                if (hasUploading && !WatermarkMessageBox.Question(StrDef.Tip, "有传输中的任务，确定全部取消吗？", StrDef.Sure, StrDef.Cancel, this))
                {
                    return;
                }
                AbortUpload();
                // Marked handled only after the abort; a declined confirmation returns earlier and
                // leaves the event unhandled.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("上传资源全选失败:" + ex.ToString());
            }
        }

        /// <summary>
        /// 取消上传
        /// </summary>
        public void AbortUpload()
        {
            // Iterates from the end because entries are removed inside the loop; going backwards
            // keeps the indexes still to visit valid.
            for (int i = UploadList.Count - 1; i >= 0; i--)
            {
                TransferFileModel item = UploadList[i];
                // Matches by reference in the manager queue, so only an entry that is still queued
                // is aborted; the row is removed from the view either way.
                TransferFileModel transferFile = SyncResourcesManager.Instance.LstUploadUserRes.TransferList.WaitTransList.Where(
                    (t) => t == item).FirstOrDefault();
                if (transferFile != null)
                    SyncResourcesManager.Instance.LstUploadUserRes.TransferList.AbortTrans(transferFile);
                UploadList.Remove(item);
            }
            // Once the loop finishes the list is empty, so the grid is hidden and the title shows
            // "(0)"; UpLoadFiles is not changed here.
            if (UploadList.Count > 0)
            {
                uploadgrid.Visibility = Visibility.Visible;
            }
            else
            {
                uploadgrid.Visibility = Visibility.Hidden;
            }
            UploadTitle = string.Format("上传队列({0})", UploadList.Count);
        }

        /// <summary>
        /// 勾选时暂停上传
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uploadcheckbox_Checked(object sender, RoutedEventArgs e)
        {
            // Walks up the visual tree from the clicked element to its ListBoxItem, whose
            // DataContext is the row's transfer entry.
            ListBoxItem selectedListBox = VisualHelper.VisualUpwardSearch<ListBoxItem>(e.OriginalSource as DependencyObject) as ListBoxItem;
            TransferFileModel uploaditem = selectedListBox.DataContext as TransferFileModel;
            if (uploaditem != null)
            {
                // Pauses the entry only if it is still in the upload queue; entries that have
                // already left the queue are ignored.
                TransferFileModel transferFile = SyncResourcesManager.Instance.LstUploadUserRes.TransferList.WaitTransList.Where(
                    (t) => t == uploaditem).FirstOrDefault();
                if (transferFile != null)
                    SyncResourcesManager.Instance.LstUploadUserRes.TransferList.SuspendTrans(transferFile);
            }
            // Marked handled so the Checked event does not route further up the tree.
            e.Handled = true;
        }

        /// <summary>
        /// 取消勾选时继续上传
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uploadcheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Finds the row's entry the same way as the Checked handler, so unchecking undoes the
            // pause.
            ListBoxItem selectedListBox = VisualHelper.VisualUpwardSearch<ListBoxItem>(e.OriginalSource as DependencyObject) as ListBoxItem;
            TransferFileModel uploaditem = selectedListBox.DataContext as TransferFileModel;
            if (uploaditem != null)
            {
                // Resumes the entry only if it is still in the upload queue.
                TransferFileModel transferFile = SyncResourcesManager.Instance.LstUploadUserRes.TransferList.WaitTransList.Where(
                    (t) => t == uploaditem).FirstOrDefault();
                if (transferFile != null)
                    SyncResourcesManager.Instance.LstUploadUserRes.TransferList.ResumeTrans(transferFile);
            }
            e.Handled = true;
        }

        /// <summary>
        /// 点击上传单次取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uploadbtn_Click(object sender, RoutedEventArgs e)
        {
            // Cancels one upload row. Confirmation is asked only when the entry is Waiting or
            // Uploading; paused or failed entries are cancelled at once.
            ListBoxItem selectedListBox = VisualHelper.VisualUpwardSearch<ListBoxItem>(e.OriginalSource as DependencyObject) as ListBoxItem;
            TransferFileModel removeitem = selectedListBox.DataContext as TransferFileModel;
            if (removeitem != null)
            {
                // Looks up the row's entry in the upload queue; if it is no longer queued, nothing
                // is aborted but the row is still removed below.
                TransferFileModel transferFile = SyncResourcesManager.Instance.LstUploadUserRes.TransferList.WaitTransList.Where(
                    (t) => t == removeitem).FirstOrDefault();
                if (transferFile != null)
                {
                    if (transferFile.TransState == TransferState.Waiting || transferFile.TransState == TransferState.Uploading)
                    {
                        if (!WatermarkMessageBox.Question(StrDef.Tip, "确定取消吗？", StrDef.Sure, StrDef.Cancel, this))
                        {
                            // Declining leaves both the queue and the row unchanged, and the event
                            // is not marked handled.
                            return;
                        }
                    }
                    SyncResourcesManager.Instance.LstUploadUserRes.TransferList.AbortTrans(transferFile);
                }
                //在这里把删除的项移除掉
                UploadList.Remove(removeitem);
                // The grid and title are updated after the removal; UpLoadFiles is left as it was.
                if (UploadList.Count > 0)
                {
                    uploadgrid.Visibility = Visibility.Visible;
                }
                else
                {
                    uploadgrid.Visibility = Visibility.Hidden;
                }
                UploadTitle = string.Format("上传队列({0})", UploadList.Count);
            }
            e.Handled = true;
        }

        /// <summary>
        /// 重新上传请求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUploadRetry_Click(object sender, RoutedEventArgs e)
        {
            // Restarts the row's upload through StartTrans if it is still queued; the row stays in
            // the list, so no count or title changes.
            ListBoxItem selectedListBox = VisualHelper.VisualUpwardSearch<ListBoxItem>(e.OriginalSource as DependencyObject) as ListBoxItem;
            TransferFileModel removeitem = selectedListBox.DataContext as TransferFileModel;
            if (removeitem != null)
            {
                TransferFileModel transferFile = SyncResourcesManager.Instance.LstUploadUserRes.TransferList.WaitTransList.Where(
                    (t) => t == removeitem).FirstOrDefault();
                if (transferFile != null)
                {
                    SyncResourcesManager.Instance.LstUploadUserRes.TransferList.StartTrans(transferFile);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// 设置传送任务
        /// </summary>
        /// <param name="setFlg"></param>
        private void SetSuspendOrStartFlg(bool setFlg, ObservableCollection<TransferFileModel> lst)
        {
            // A null or empty list is a no-op.
            if (lst == null || lst.Count == 0)
                return;
            foreach (var item in lst)
            {
                // Failed entries keep their IsSelected value, so select-all only affects entries
                // that are not failed.
                if (item.TransState != TransferState.Failed)
                {
                    // IsSelected is written only when it differs from the target value, so entries
                    // already in that state are left alone.
                    if (setFlg)
                    {
                        if (!item.IsSelected)
                            item.IsSelected = true;
                    }
                    else if (item.IsSelected)
                    {
                        item.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// 下载资源全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void alldownloadcheckbox_Click(object sender, RoutedEventArgs e)
        {
            // Same as the upload select-all, applied to the download list.
            SetSuspendOrStartFlg((bool)alldownloadcheckbox.IsChecked, DownloadList);
        }

        /// <summary>
        /// 全部取消下载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void alldownloadbtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The sync download queue and the center download queue are checked separately;
                // confirmation is asked if either has a Downloading or Waiting entry.
                bool hasDownloading = SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.WaitTransList.Any(t => t.TransState == TransferState.Downloading || t.TransState == TransferState.Waiting);
                bool hasDownloadingCenter = UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.WaitTransList.Any(t => t.TransState == TransferState.Downloading || t.TransState == TransferState.Waiting);
                if ((hasDownloading || hasDownloadingCenter) && !WatermarkMessageBox.Question(StrDef.Tip, "有传输中的任务，确定全部取消吗？", StrDef.Sure, StrDef.Cancel, this))
                {
                    return;
                }
                // Marked handled only after the abort runs; declining returns before this.
                AbortDownload();
                e.Handled = true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("下载资源全选失败:" + ex.ToString());
            }
        }

        /// <summary>
        /// 取消下载
        /// </summary>
        public void AbortDownload()
        {
            // Iterates backwards for the same removal reason as AbortUpload. An entry can be found
            // in either queue, or in both, and is aborted in each queue where it is found.
            for (int i = DownloadList.Count - 1; i >= 0; i--)
            {
                TransferFileModel item = DownloadList[i];
                TransferFileModel transferFile = SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.WaitTransList.Where(
                    (t) => t == item).FirstOrDefault();
                TransferFileModel transferFileCenter = UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.WaitTransList.Where(
                    (t) => t == item).FirstOrDefault();
                if (transferFile != null)
                    SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.AbortTrans(transferFile);
                if (transferFileCenter != null)
                    UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.AbortTrans(transferFileCenter);
                DownloadList.Remove(item);
            }
            // After the loop the list is empty, so the grid is hidden and the title shows "(0)".
            if (DownloadList.Count > 0)
            {
                downloadgrid.Visibility = Visibility.Visible;
            }
            else
            {
                downloadgrid.Visibility = Visibility.Hidden;
            }
            DownloadTitle = string.Format("下载队列({0})", DownloadList.Count);
        }

        /// <summary>
        /// 勾选时暂停下载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void downloadcheckbox_Checked(object sender, RoutedEventArgs e)
        {
            // Pauses the row's entry in every download queue that still holds it, sync first, then
            // center.
            ListBoxItem selectedListBox = VisualHelper.VisualUpwardSearch<ListBoxItem>(e.OriginalSource as DependencyObject) as ListBoxItem;
            TransferFileModel downloaditem = selectedListBox.DataContext as TransferFileModel;
            if (downloaditem != null)
            {
                TransferFileModel transferFile = SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.WaitTransList.Where(
                      (t) => t == downloaditem).FirstOrDefault();
                TransferFileModel transferFileCenter = UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.WaitTransList.Where(
                    (t) => t == downloaditem).FirstOrDefault();
                if (transferFile != null)
                    SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.SuspendTrans(transferFile);
                if (transferFileCenter != null)
                    UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.SuspendTrans(transferFileCenter);
            }
            e.Handled = true;
        }

        /// <summary>
        /// 取消勾选时继续下载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void downloadcheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Resumes the row's entry in every download queue that still holds it, undoing the
            // Checked handler.
            ListBoxItem selectedListBox = VisualHelper.VisualUpwardSearch<ListBoxItem>(e.OriginalSource as DependencyObject) as ListBoxItem;
            TransferFileModel downloaditem = selectedListBox.DataContext as TransferFileModel;
            if (downloaditem != null)
            {
                TransferFileModel transferFile = SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.WaitTransList.Where(
                      (t) => t == downloaditem).FirstOrDefault();
                TransferFileModel transferFileCenter = UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.WaitTransList.Where(
                    (t) => t == downloaditem).FirstOrDefault();
                if (transferFile != null)
                    SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.ResumeTrans(transferFile);
                if (transferFileCenter != null)
                    UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.ResumeTrans(transferFileCenter);
            }
            e.Handled = true;
        }

        /// <summary>
        /// 点击下载单次取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void downloadbtn_Click(object sender, RoutedEventArgs e)
        {
            // Cancels one download row. Confirmation is asked when the entry is Downloading or
            // Waiting in either queue; otherwise it is cancelled at once.
            ListBoxItem selectedListBox = VisualHelper.VisualUpwardSearch<ListBoxItem>(e.OriginalSource as DependencyObject) as ListBoxItem;
            TransferFileModel removeitem = selectedListBox.DataContext as TransferFileModel;
            if (removeitem != null)
            {
                TransferFileModel transferFile = SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.WaitTransList.Where(
                   (t) => t == removeitem).FirstOrDefault();
                TransferFileModel transferFileCenter = UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.WaitTransList.Where(
                    (t) => t == removeitem).FirstOrDefault();
                if ((transferFile != null && (transferFile.TransState == TransferState.Downloading || transferFile.TransState == TransferState.Waiting))
                    || (transferFileCenter != null && (transferFileCenter.TransState == TransferState.Downloading || transferFileCenter.TransState == TransferState.Waiting)))
                {
                    // Declining returns before any abort, so the row stays and the event is not
                    // marked handled.
                    if (!WatermarkMessageBox.Question(StrDef.Tip, "确定取消吗？", StrDef.Sure, StrDef.Cancel, this))
                    {
                        return;
                    }
                }
                // Aborts in each queue that holds the entry; a row found in neither queue is still
                // removed from the view.
                if (transferFile != null)
                    SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.AbortTrans(transferFile);
                if (transferFileCenter != null)
                    UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.AbortTrans(transferFileCenter);
                //在这里把删除的项移除掉
                DownloadList.Remove(removeitem);
                // The grid and title are updated after the removal; DownLoadFiles is left as it
                // was.
                if (DownloadList.Count > 0)
                {
                    downloadgrid.Visibility = Visibility.Visible;
                }
                else
                {
                    downloadgrid.Visibility = Visibility.Hidden;
                }
                DownloadTitle = string.Format("下载队列({0})", DownloadList.Count);
            }
            e.Handled = true;
        }

        /// <summary>
        /// 重新下载请求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDownloadRetry_Click(object sender, RoutedEventArgs e)
        {
            // Restarts the row's download in each queue that still holds it; the row stays listed.
            ListBoxItem selectedListBox = VisualHelper.VisualUpwardSearch<ListBoxItem>(e.OriginalSource as DependencyObject) as ListBoxItem;
            TransferFileModel removeitem = selectedListBox.DataContext as TransferFileModel;
            if (removeitem != null)
            {
                TransferFileModel transferFile = SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.WaitTransList.Where(
                   (t) => t == removeitem).FirstOrDefault();
                TransferFileModel transferFileCenter = UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.WaitTransList.Where(
                    (t) => t == removeitem).FirstOrDefault();
                if (transferFile != null)
                {
                    SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.StartTrans(transferFile);
                }
                if (transferFileCenter != null)
                {
                    UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.StartTrans(transferFileCenter);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// 上传列表显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RaBtnUpload_Checked(object sender, RoutedEventArgs e)
        {
            // The three tab handlers each make one panel visible and hide the other two; Hidden
            // keeps their layout space.
            upload.Visibility = Visibility.Visible;
            download.Visibility = Visibility.Hidden;
            result.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 下载列表显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RaBtnDownload_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the download panel and hides the upload and history panels.
            upload.Visibility = Visibility.Hidden;
            download.Visibility = Visibility.Visible;
            result.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 历史列表显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RaBtnFinish_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the history panel and hides both queue panels.
            upload.Visibility = Visibility.Hidden;
            download.Visibility = Visibility.Hidden;
            result.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Resets the static state first so the next GetInstance and ShowTranslateWindow build
            // and load a fresh window. Closing through the static reference also fires the Closed
            // handler, which resets the same fields again.
            mFirstInitData = true;
            // The null-conditional call makes a second close, such as from the owner's Closed
            // event after this window is gone, do nothing.
            mDownloadResourcesWindow?.Close();
            mDownloadResourcesWindow = null;

        }

        /// <summary>
        /// 移动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is called only while the left button is held, since WPF throws when it is
            // called without the left button down.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }


        /// <summary>
        /// 点击批量删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteRecords_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the select-all box first, because the reload that follows replaces the
                // checked records.
                mCheckBoxAll.IsChecked = false;
                // The query and delete run on a background task. IDs of the checked records are
                // collected, and the history is reloaded on the dispatcher only if at least one
                // row was deleted, so a delete of nothing leaves the list unchanged.
                TaskEx.Run(() =>
                {
                    List<string> targetIDList = FinishedResourcesList.Where(o => o.IsChecked).Select(o => o.ResultID).ToList();
                    if (mTaskResultOperator.DelSyncListResult(targetIDList) > 0)
                    {
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdateHistoryData();
                        }));
                    }
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("批量删除报错:" + ex.ToString());
            }
        }

        /// <summary>
        /// 批量删除界面的全选按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AllCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Only an explicit true selects all; an unchecked or indeterminate box clears every
            // record's IsChecked.
            bool state = false;
            if (mCheckBoxAll.IsChecked == true)
            {
                state = true;
            }
            // Applies the state to every history record, including any record checked one by one.
            foreach (var item in FinishedResourcesList)
            {
                item.IsChecked = state;
            }
        }
        #endregion
    }
}
