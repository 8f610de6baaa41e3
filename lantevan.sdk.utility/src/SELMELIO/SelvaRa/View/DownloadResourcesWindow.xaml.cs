/*
 * Shows the upload queue, the download queue and the finished-record list of SyncResourcesManager
 * in one singleton window, with pause/start controls, retry, totals and progress bars for each
 * list. GetInstance creates the window under syncLock and, while mFirstInitData is set, copies the
 * queues' own file objects into UploadList and DownloadList. RefreshDataList later recomputes
 * those objects' icons and progress, rebuilds or merges FinishedResourcesList from the task-result
 * store, and drops shown files that have left their queue. Start sets paused or stopped files to
 * transferring and hands them to the queue through StartTrans; pause only changes TransState; both
 * end by recomputing counts and the overall percentage in SetTotalProcessBarState. Closing the
 * window while it is shown only hides it and pauses both lists.
 */
using SELMELIO.Cef;
using SELMELIO.HttpProxy;
using SELMELIO.Logs;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.DataAccess;
using SELMELIO.SelvaRa.Model;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using SELMELIO.Models;
using SELMELIO.Enums;
using SELMELIO.Configuration;
using System.Diagnostics;
using SELMELIO.WmTouchDevice;
using SELMELIO.Threading;
using System.Windows.Input;
using lantevan.sdk.models;
using System.ComponentModel;
using SELMELIO.DataAnalytics;

namespace SELMELIO.SelvaRa.View
{
    public partial class DownloadResourcesWindow : Window
    {
        int finishcount = 0;
        /// <summary>
        /// Data-access singleton for the finished-task records: RefreshDataList and
        /// UpdateHistoryData read them all, AddTaskResult inserts one and btnDeleteRecords_Click
        /// deletes by TaskId.
        /// </summary>
        TaskResultDataAccess mTaskResultOperator = TaskResultDataAccess.GetInstance();
        /// <summary>
        /// While true, the next GetInstance reloads both queue lists and resets the pause/start
        /// controls, then clears the flag; it is set again when the window is created, and being
        /// public and static it can be set to true from anywhere to force that reload.
        /// </summary>
        public static bool mFirstInitData = true;
        /// <summary>
        /// Static, so one lock serves every instance: GetInstance, RefreshDataList,
        /// UpdateHistoryData, SDKSync, record deletion and NotifyChange(string) take it, and the
        /// constructor registers it with WPF for all three collections. RefreshDataList calls
        /// NotifyChange(string) while holding it, which works because Monitor locks are re-entrant
        /// on the same thread.
        /// </summary>
        private static readonly object syncLock = new object();

        /// <summary>
        /// Decides what DownloadResWind_Closing does: true (set by ShowTranslateWindow and the tab
        /// radio buttons) turns a close into hide-and-pause, false (set by BtnClose_Click) lets the
        /// window really close.
        /// </summary>
        private bool isWindowShow = false;// 窗口显示状态

        /// <summary>
        /// Backing list of FinishedResourcesList; RefreshDataList either replaces its contents or
        /// merges records into it by TaskId, and FinishedTitle shows its count.
        /// </summary>
        private ObservableCollection<TaskResultModel> finishedResourcesList;
        /// <summary>
        /// Upload bar's finished count; SetTotalProcessBarState sets it to the number of upload
        /// files in 传输完成 state.
        /// </summary>
        public static readonly DependencyProperty UpLoadFinishedFilesProperty =
            DependencyProperty.Register("UpLoadFinishedFiles", typeof(int), typeof(DownloadResourcesWindow),
            new PropertyMetadata(0));

        /// <summary>
        /// Count of upload files not in 传输完成 state, i.e. still to do rather than the total;
        /// SetTotalProcessValue adds the finished count back to it to get the divisor.
        /// </summary>
        public static readonly DependencyProperty UpLoadFilesProperty =
            DependencyProperty.Register("UpLoadFiles", typeof(int), typeof(DownloadResourcesWindow),
            new PropertyMetadata(0));

        /// <summary>
        /// Overall upload percentage from 0 to 100, written by SetTotalProcessValue, or 0 when the
        /// upload list is empty.
        /// </summary>
        public static readonly DependencyProperty UpLoadProcessValueProperty =
            DependencyProperty.Register("UpLoadProcessValue", typeof(double), typeof(DownloadResourcesWindow),
            new PropertyMetadata(0.0));

        /// <summary>
        /// Download counterpart of UpLoadFinishedFiles: the number of download files in 传输完成 state.
        /// </summary>
        public static readonly DependencyProperty DownLoadFinishedFilesProperty =
            DependencyProperty.Register("DownLoadFinishedFiles", typeof(int), typeof(DownloadResourcesWindow),
            new PropertyMetadata(0));

        /// <summary>
        /// Download files not yet in 传输完成 state; like UpLoadFiles it is the remaining count, not
        /// the total.
        /// </summary>
        public static readonly DependencyProperty DownLoadFilesProperty =
            DependencyProperty.Register("DownLoadFiles", typeof(int), typeof(DownloadResourcesWindow),
            new PropertyMetadata(0));

        /// <summary>
        /// Overall download percentage, computed the same way as UpLoadProcessValue.
        /// </summary>
        public static readonly DependencyProperty DownLoadProcessValueProperty =
            DependencyProperty.Register("DownLoadProcessValue", typeof(double), typeof(DownloadResourcesWindow),
            new PropertyMetadata(0.0));

        /// <summary>
        /// Caption of the finished tab; the default shows a count of 0, and NotifyChange(string)
        /// later rewrites it in the same format with the current FinishedResourcesList count.
        /// </summary>
        public static readonly DependencyProperty FinishedTitleProperty =
            DependencyProperty.Register("FinishedTitle", typeof(string), typeof(DownloadResourcesWindow), new PropertyMetadata("上传完成资源(0)"));
        public static readonly DependencyProperty UploadTitleProperty =
           DependencyProperty.Register("UploadTitle", typeof(string), typeof(DownloadResourcesWindow), new PropertyMetadata("上传"));
        public static readonly DependencyProperty DownloadTitleProperty =
          DependencyProperty.Register("DownloadTitle", typeof(string), typeof(DownloadResourcesWindow), new PropertyMetadata("下载"));
        /// <summary>
        /// The only instance; the constructor is private and GetInstance assigns this field only
        /// while it is null, so every caller gets the same window.
        /// </summary>
        private static DownloadResourcesWindow mDownloadResourcesWindow = null;

        /// <summary>
        /// Holds the upload queue's own TransferFileModel objects (added by InitUploadData), so
        /// state and progress written on them through the queue or through this window are seen on
        /// both sides.
        /// </summary>
        public ObservableCollection<TransferFileModel> UploadList { get; set; }

        /// <summary>
        /// Holds the download queue's own objects, filled by InitDownloadData in the same way.
        /// </summary>
        public ObservableCollection<TransferFileModel> DownloadList { get; set; }

        /// <summary>
        /// Assigning a new collection through this setter would leave it without the syncLock
        /// registration done in the constructor, which applies to the collection object itself.
        /// </summary>
        public ObservableCollection<TaskResultModel> FinishedResourcesList
        {
            get { return finishedResourcesList; }
            set { finishedResourcesList = value; }
        }

        /// <summary>
        /// These CLR wrappers read and write the dependency properties registered above, so
        /// bindings and code see the same values; as with any DependencyObject they must be set on
        /// the window's own thread.
        /// </summary>
        public int UpLoadFinishedFiles
        {
            get { return (int)GetValue(UpLoadFinishedFilesProperty); }
            set { SetValue(UpLoadFinishedFilesProperty, value); }
        }

        public int UpLoadFiles
        {
            get { return (int)GetValue(UpLoadFilesProperty); }
            set { SetValue(UpLoadFilesProperty, value); }
        }

        public double UpLoadProcessValue
        {
            get { return (double)GetValue(UpLoadProcessValueProperty); }
            set { SetValue(UpLoadProcessValueProperty, value); }
        }

        public int DownLoadFinishedFiles
        {
            get { return (int)GetValue(DownLoadFinishedFilesProperty); }
            set { SetValue(DownLoadFinishedFilesProperty, value); }
        }

        public int DownLoadFiles
        {
            get { return (int)GetValue(DownLoadFilesProperty); }
            set { SetValue(DownLoadFilesProperty, value); }
        }

        public double DownLoadProcessValue
        {
            get { return (double)GetValue(DownLoadProcessValueProperty); }
            set { SetValue(DownLoadProcessValueProperty, value); }
        }

        public string FinishedTitle
        {
            get { return (string)GetValue(FinishedTitleProperty); }
            set { SetValue(FinishedTitleProperty, value); }
        }

        public string UploadTitle
        {
            get { return (string)GetValue(UploadTitleProperty); }
            set { SetValue(UploadTitleProperty, value); }
        }
        public string DownloadTitle
        {
            get { return (string)GetValue(DownloadTitleProperty); }
            set { SetValue(DownloadTitleProperty, value); }
        }

        /// <summary>
        /// Private so that only GetInstance creates the window; it builds the three empty
        /// collections and registers them for cross-thread binding, but fills nothing.
        /// </summary>
        private DownloadResourcesWindow()
        {
            InitializeComponent();            

            this.UploadList = new ObservableCollection<TransferFileModel>();
            this.DownloadList = new ObservableCollection<TransferFileModel>();
            this.FinishedResourcesList = new ObservableCollection<TaskResultModel>();

            this.WindowStartupLocation = WindowStartupLocation.Manual;
            // Places the window 600 device-independent units left of the primary screen's right
            // edge and 50 below its top; on a 1920-wide screen, for example, Left becomes 1320.
            this.Left = SystemParameters.PrimaryScreenWidth - 600;
            this.Top = 50;

            // Lets WPF bindings accept collection changes made on other threads, provided those
            // changes hold syncLock.
            BindingOperations.EnableCollectionSynchronization(this.UploadList, syncLock);
            BindingOperations.EnableCollectionSynchronization(this.DownloadList, syncLock);
            BindingOperations.EnableCollectionSynchronization(this.FinishedResourcesList, syncLock);

        }


        /// <summary>
        /// Returns the one window, creating it on first use. Creation sets mFirstInitData, so the
        /// first call, and any call after the flag is set back to true, loads both queues through
        /// InitDownloadData and InitUploadData, ticks both select-all boxes and sets all four
        /// pause/start captions to the pause-all text. Everything runs under syncLock, so two
        /// threads racing here get the same instance; because it builds a WPF window, the first
        /// call must come from a thread that can own one.
        /// </summary>
        public static DownloadResourcesWindow GetInstance()
        {
            lock (syncLock)
            {
                // 重新初始化数据
                if (mDownloadResourcesWindow == null)
                {
                    mDownloadResourcesWindow = new DownloadResourcesWindow();
                    DownloadResourcesWindow.mFirstInitData = true;
                }
                if (mFirstInitData)
                {
                    mFirstInitData = false;
                    //初始化下载数据
                    mDownloadResourcesWindow.InitDownloadData();
                    //初始化上传数据
                    mDownloadResourcesWindow.InitUploadData();

                    // Setting IsChecked in code raises the box's Checked event but not Click, so
                    // alldownloadcheckbox_Click and alluploadecheckbox_Click do not run here; the
                    // captions are set directly instead.
                    mDownloadResourcesWindow.alldownloadcheckbox.IsChecked = true;
                    mDownloadResourcesWindow.downloadbtn.Content = "全部暂停";
                    mDownloadResourcesWindow.alldownloadbtn.Content = "全部暂停";
                    mDownloadResourcesWindow.alluploadecheckbox.IsChecked = true;
                    mDownloadResourcesWindow.uploadbtn.Content = "全部暂停";
                    mDownloadResourcesWindow.alluploadbtn.Content = "全部暂停";
                }
                return mDownloadResourcesWindow;
            }
        }

        /// <summary>
        /// Shows the window, brings it to the front and marks it as shown, so a later close request
        /// only hides and pauses it (see DownloadResWind_Closing).
        /// </summary>
        public void ShowTranslateWindow(Window win = null)
        {
            //显示窗口
            this.Show();
            //窗口显示最前
            this.Activate();

            // 窗口可见性标志置为真
            isWindowShow = true;
        }

        /// <summary>
        /// Refreshes from the queues and the store, then, under syncLock, passes every shown file
        /// back through LoadUploadData or LoadDownloadData. Because each argument comes from the
        /// shown list itself, the field copy lands on that entry and on any other shown entry with
        /// the same ResId, and any entry whose state is 已删除 is removed.
        /// </summary>
        public void SDKSync()
        {
            //获取数据
            RefreshDataList();

            lock (syncLock)
            {
                // ToList snapshots the list because LoadUploadData can remove entries from
                // UploadList while this loop runs.
                foreach (var item in UploadList.ToList())
                {
                    LoadUploadData(item);
                }

                foreach (var item in DownloadList.ToList())
                {
                    LoadDownloadData(item);
                }
            }
        }

        /// <summary>
        /// 刷新显示数据
        /// 用于更新数据库数据
        /// </summary>
        public void RefreshDataList()
        {
            // Reads the whole task-result table and snapshots both queues. The snapshots are used
            // twice: to recompute each queued file's display data and to prune shown files that
            // have left their queue. The shown lists are only shrunk here, never grown; new queue
            // files reach UploadList and DownloadList only through InitUploadData and
            // InitDownloadData.
            List<TaskResultModel> DBResult;
            List<TransferFileModel> DBDTransferFile;
            List<TransferFileModel> DBUTransferFile;
            lock (syncLock)
            {
                DBResult = mTaskResultOperator.GetAllTaskResults();

                // ToList copies the queue's membership at this moment for searching below; the
                // elements are still the queue's own objects.
                DBDTransferFile = SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.TransList.ToList();
                DBUTransferFile = SyncResourcesManager.Instance.LstUploadUserRes.TransferList.TransList.ToList();

                if (DBUTransferFile != null)
                {
                    foreach (TransferFileModel item in DBUTransferFile)
                    {
                        // These are the queue's files, the ones shown, so the icon, type image
                        // and percent are reloaded for the list; they also feed the pruning below.
                        if (!string.IsNullOrWhiteSpace(item.AbsoLocalImgPath))
                        {
                            item.Icon = BitmapHelper.LoadImage(item.AbsoLocalImgPath);

                        }
                        item.FileTypeImage = ResourcesHelper.GetResIconByExtension(Path.GetExtension(item.FileName));

                        // Progress is a percentage rounded to two places: TransSize 1 of Size 3
                        // gives 33.333… and is stored as 33.33. A Size of 0 gives 0 instead of the
                        // NaN or infinity that the double division would produce.
                        if (item.Size != 0)
                        {
                            item.Progress = (Convert.ToDouble(item.TransSize) / Convert.ToDouble(item.Size)) * 100;
                            item.Progress = Math.Round(item.Progress, 2);
                        }
                        else
                        {
                            item.Progress = 0;
                        }

                    }
                }

                if (DBDTransferFile != null)
                {
                    // Same recomputation for the download queue; unlike UpdateHistoryData, the
                    // icon and type image are reloaded every time even if already set.
                    foreach (TransferFileModel item in DBDTransferFile)
                    {
                        if (!string.IsNullOrWhiteSpace(item.AbsoLocalImgPath))
                        {
                            item.Icon = BitmapHelper.LoadImage(item.AbsoLocalImgPath);
                        }

                        item.FileTypeImage = ResourcesHelper.GetResIconByExtension(Path.GetExtension(item.FileName));

                        if (item.Size != 0)
                        {
                            item.Progress = (Convert.ToDouble(item.TransSize) / Convert.ToDouble(item.Size)) * 100;
                            item.Progress = Math.Round(item.Progress, 2);
                        }
                        else
                        {
                            item.Progress = 0;
                        }
                    }
                }


                // When the table's record count differs from the shown count, the shown list is
                // rebuilt in table order; when the counts match, records are merged by TaskId, so
                // an equal count with different records still updates in place. A record with a
                // new TaskId is inserted at the top, which makes the shown count exceed the
                // table's, and the next refresh then rebuilds the list.
                if (DBResult.Count != FinishedResourcesList.Count)
                {
                    FinishedResourcesList.Clear();
                    foreach (TaskResultModel resultItem in DBResult)
                    {
                        FinishedResourcesList.Add(resultItem);
                    }
                }
                else
                {
                    foreach (TaskResultModel item in DBResult)
                    {
                        // Only the merge path skips null records; the rebuild path above adds
                        // whatever the table returned.
                        if(item == null)
                        {
                            continue;
                        }
                        if (item.ResAttachList != null)
                        {
                            foreach (LocalResource res in item.ResAttachList)
                            {
                                // Attachment icons are loaded once: an attachment that already has
                                // an Icon keeps it.
                                if (!string.IsNullOrWhiteSpace(res.ResIconPath) && res.Icon == null)
                                {
                                    res.Icon = BitmapHelper.LoadImage(res.ResIconPath);
                                }
                            }
                        }

                        // Matching is by TaskId; if the shown list holds the same TaskId twice,
                        // only the first entry is updated.
                        TaskResultModel itemTemp = this.FinishedResourcesList.FirstOrDefault(p => p.TaskId == item.TaskId);
                        if (itemTemp == null)
                        {
                            FinishedResourcesList.Insert(0, item);
                        }
                        else
                        {
                            // The shown record stays the same object for the binding and only
                            // takes the stored ResourceList; when that list is present, icon
                            // loading then walks the shown record's ResAttachList.
                            itemTemp.ResourceList = item.ResourceList;
                            if (item.ResourceList != null)
                            {
                                foreach (LocalResource res in itemTemp.ResAttachList)
                                {
                                    if (!string.IsNullOrWhiteSpace(res.ResIconPath) && res.Icon == null)
                                    {
                                        res.Icon = BitmapHelper.LoadImage(res.ResIconPath);
                                    }
                                }
                            }
                        }
                    }
                }

                // Posts the finished-tab caption with the count as it stands after the rebuild or
                // merge.
                NotifyChange("FinishedTitle");

                if (DBDTransferFile != null)
                {
                    // Removes shown download entries whose ResId no longer appears in the queue
                    // snapshot. Matching is by ResId rather than by object, so if the queue holds
                    // a new object with the same ResId, the old shown entry stays.
                    List<TransferFileModel> DownloadListDel = this.DownloadList.Where(t => !DBDTransferFile.Any(x => x.ResId == t.ResId)).ToList();
                    foreach (TransferFileModel item in DownloadListDel)
                    {
                        this.DownloadList.Remove(item);
                    }
                }

                if (DBUTransferFile != null)
                {
                    // Same pruning for uploads; ToList keeps Remove from changing the sequence
                    // being enumerated.
                    List<TransferFileModel> UploadListDel = this.UploadList.Where(t => !DBUTransferFile.Any(x => x.ResId == t.ResId)).ToList();
                    foreach (TransferFileModel item in UploadListDel)
                    {
                        this.UploadList.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// Lighter refresh under syncLock: it recomputes progress for every file in both queues but
        /// loads icons and type images only where they are missing, loads missing attachment icons
        /// on the finished records and re-posts the finished caption. It adds, removes and merges
        /// no shown entry, so list membership changes only through RefreshDataList, the Load
        /// methods, deletion and the Init methods.
        /// </summary>
        public void UpdateHistoryData()
        {
            List<TaskResultModel> DBResult;
            List<TransferFileModel> DBDTransferFile;
            List<TransferFileModel> DBUTransferFile;
            lock (syncLock)
            {
                DBResult = mTaskResultOperator.GetAllTaskResults();
                DBDTransferFile = SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.TransList.ToList();
                DBUTransferFile = SyncResourcesManager.Instance.LstUploadUserRes.TransferList.TransList.ToList();

                if (DBUTransferFile != null)
                {
                    foreach (TransferFileModel item in DBUTransferFile)
                    {
                        if (!string.IsNullOrWhiteSpace(item.AbsoLocalImgPath) && item.Icon == null)
                        {
                            item.Icon = BitmapHelper.LoadImage(item.AbsoLocalImgPath);

                        }
                        if (item.FileTypeImage == null)
                        {
                            item.FileTypeImage = ResourcesHelper.GetResIconByExtension(Path.GetExtension(item.FileName));
                        }

                        // Same percentage rule as RefreshDataList: rounded to two places, and 0
                        // when Size is 0.
                        if (item.Size != 0)
                        {
                            item.Progress = (Convert.ToDouble(item.TransSize) / Convert.ToDouble(item.Size)) * 100;
                            item.Progress = Math.Round(item.Progress, 2);
                        }
                        else
                        {
                            item.Progress = 0;
                        }

                    }
                }

                if (DBDTransferFile != null)
                {
                    foreach (TransferFileModel item in DBDTransferFile)
                    {
                        if (!string.IsNullOrWhiteSpace(item.AbsoLocalImgPath) && item.Icon == null)
                        {
                            item.Icon = BitmapHelper.LoadImage(item.AbsoLocalImgPath);
                        }
                        if (item.FileTypeImage == null)
                        {
                            item.FileTypeImage = ResourcesHelper.GetResIconByExtension(Path.GetExtension(item.FileName));
                        }

                        if (item.Size != 0)
                        {
                            item.Progress = (Convert.ToDouble(item.TransSize) / Convert.ToDouble(item.Size)) * 100;
                            item.Progress = Math.Round(item.Progress, 2);
                        }
                        else
                        {
                            item.Progress = 0;
                        }
                    }
                }
                // Only attachment icons are touched on the finished records; their other fields
                // and the shown FinishedResourcesList stay as they are.
                foreach (TaskResultModel item in DBResult)
                {
                    if (item == null)
                    {
                        continue;
                    }
                    if (item.ResAttachList != null)
                    {
                        foreach (LocalResource res in item.ResAttachList)
                        {
                            if (!string.IsNullOrWhiteSpace(res.ResIconPath) && res.Icon == null)
                            {
                                res.Icon = BitmapHelper.LoadImage(res.ResIconPath);
                            }
                        }
                    }
                }
                NotifyChange("FinishedTitle");
            }

        }

        /// <summary>
        /// 初始化下载数据列表
        /// </summary>
        public void InitDownloadData()
        {
            //声明
            var downloadList = SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.TransList;
            //遍历
            foreach (var item in downloadList)
            {
                // The queue's own files are shown, so their state and progress are the queue's;
                // a file shown already stays as it is.
                if (this.DownloadList.Contains(item))
                {
                    continue;
                }
                // The type image comes from the extension of FileName. This method takes no lock
                // itself: GetInstance calls it under syncLock, while
                // NotifyChange(TransferFileModel) calls it on the dispatcher.
                item.FileTypeImage = ResourcesHelper.GetResIconByExtension(Path.GetExtension(item.FileName));

                // Adds the queue's own object, so progress later written to it by the queue or by
                // RefreshDataList shows without adding it again.
                this.DownloadList.Add(item);
            }
        }

        /// <summary>
        /// 初始化上传数据列表
        /// </summary>
        public void InitUploadData()
        {
            // Same rules as InitDownloadData: files already shown are skipped, and the rest get a
            // type image and are appended in queue order, with the running count logged after each
            // add.
            SELMELIO.Logs.LogHelper.Instance.Debug("----得到上传队列");
            //获取上传队列
            var uploadList = SyncResourcesManager.Instance.LstUploadUserRes.TransferList.TransList;

            //得到上传数据
            foreach (var item in uploadList)
            {
                if (this.UploadList.Contains(item))
                {
                    continue;
                }
                item.FileTypeImage = ResourcesHelper.GetResIconByExtension(Path.GetExtension(item.FileName));
                //添加到队列中
                this.UploadList.Add(item);
                SELMELIO.Logs.LogHelper.Instance.Debug("----:" + this.UploadList.Count);
            }
        }

        /// <summary>
        /// 加载下载数据
        /// </summary>
        /// <param name="item"></param>
        public void LoadDownloadData(TransferFileModel item)
        {
            //遍历下载队列
            foreach (var resItem in this.DownloadList.ToList())
            {
                //如果为当前资源才操作
                if (resItem != null)
                {
                    // Every shown entry with this ResId takes the six transfer fields from item,
                    // so duplicates by ResId are all updated; when item is in 已删除 state, each
                    // matching entry is then removed. The loop runs over a ToList copy so that
                    // removal is allowed.
                    if (resItem.ResId == item.ResId)
                    {
                        //赋值相关参数
                        resItem.TransferSpeed = item.TransferSpeed;
                        resItem.TransSize = item.TransSize;
                        resItem.FinishedTime = item.FinishedTime;
                        resItem.TransState = item.TransState;
                        resItem.Size = item.Size;
                        resItem.Progress = item.Progress;

                        //没有文件标识 则移除
                        if (item.TransState == TransferState.已删除)
                        {
                            //移除
                            this.DownloadList.Remove(resItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 加载上传数据
        /// </summary>
        /// <param name="item"></param>
        public void LoadUploadData(TransferFileModel item)
        {
            //遍历每个上传的资源
            foreach (var resItem in this.UploadList.ToList())
            {
                //如果为当前资源才操作
                if (resItem != null)
                {
                    // Same ResId matching and removal on 已删除 as LoadDownloadData, applied to
                    // UploadList.
                    if (resItem.ResId == item.ResId)
                    {
                        //赋值相关参数
                        resItem.TransferSpeed = item.TransferSpeed;
                        resItem.TransSize = item.TransSize;
                        resItem.FinishedTime = item.FinishedTime;
                        resItem.TransState = item.TransState;
                        resItem.Size = item.Size;
                        resItem.Progress = item.Progress;
                        //没有文件标识 则移除
                        if (item.TransState == TransferState.已删除)
                        {
                            //移除
                            this.UploadList.Remove(resItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 下载通知已经完成
        /// </summary>
        /// <param name="transFile"></param>
        public void NotifyDownloadIsFinished1(TransferFileModel transFile)
        {
            // AddTaskResult writes the record first so that the following RefreshDataList sees it;
            // when the counts matched before, the new row makes them differ and the finished list
            // is rebuilt.
            AddTaskResult(transFile);
            RefreshDataList();
        }

        /// <summary>
        /// 上传通知已经完成
        /// </summary>
        /// <param name="transFile"></param>
        public void NotifyUploadIsFinished(TransferFileModel transFile)
        {
            // Same order as the download case; a file not in 传输完成 state adds no record but still
            // triggers the refresh.
            AddTaskResult(transFile);
            RefreshDataList();
        }

        /// <summary>
        /// A finished file is kept as a record of the finished list.
        /// </summary>
        private void AddTaskResult(TransferFileModel transFile)
        {
            // A null file, or a file in any state other than 传输完成, is ignored, so only completed
            // transfers leave a record.
            if (transFile == null || transFile.TransState != TransferState.传输完成)
            {
                return;
            }
            // Each call inserts a new row with a fresh Guid, so reporting the same file twice
            // stores two records. The title falls back to FileName when Title is null or empty,
            // the format is the extension including its dot (e.g. ".pdf"), and the finish time is
            // local time to the second.
            mTaskResultOperator.InsertTaskResult(new TaskResultModel
            {
                ResultID = Guid.NewGuid().ToString(),
                UserID = CommonParamter.Instance.LoginUserId,
                Title = string.IsNullOrEmpty(transFile.Title) ? transFile.FileName : transFile.Title,
                FileFormat = Path.GetExtension(transFile.FileName),
                Result = "2",
                FinishTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            });
        }

        /// <summary>
        /// The queue's word on one of its files (its NotifyInfo): the file is shown in its list,
        /// and the list's totals follow.
        /// </summary>
        public void NotifyChange(TransferFileModel transFile)
        {
            // Runs through BeginInvoke on the window's dispatcher, so callers on transfer threads
            // return at once and the lists and dependency properties change on the UI thread. Any
            // TransType other than Download is treated as an upload. The Init call only adds files
            // that are new in the queue, and then the matching bar's counts and percentage are
            // recomputed.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (transFile.TransType == TransferType.Download)
                {
                    InitDownloadData();
                    SetTotalProcessBarState(this.DownloadList, false);
                }
                else
                {
                    InitUploadData();
                    SetTotalProcessBarState(this.UploadList, true);
                }
            }));
        }

        /// <summary>
        /// Hands the files marked transferring to their queue, which runs them and reports when
        /// all are done.
        /// </summary>
        private static void StartTaskForQueue(IEnumerable<TransferFileModel> lst, TransferListHelper queue)
        {
            // ToList collects the transferring files first, so StartTrans may change states or the
            // list without disturbing the loop. Only files in 正在传输 state are passed, which is why
            // callers switch paused and stopped files to that state beforehand.
            foreach (TransferFileModel item in lst.Where(t => t.TransState == TransferState.正在传输).ToList())
            {
                queue.StartTrans(item);
            }
        }

        #region 上传相关功能

        private void alluploadecheckbox_Click(object sender, RoutedEventArgs e)
        {
            // An empty upload list ignores the click and leaves the captions unchanged. Otherwise
            // the per-list box gets the same value, and when its IsChecked changes, its Checked or
            // Unchecked handler does the actual start or pause.
            if (this.UploadList.Count == 0)
                return;
            this.uploadcheckbox.IsChecked = this.alluploadecheckbox.IsChecked;
            this.uploadbtn.Content = this.alluploadecheckbox.IsChecked == true ? "全部暂停" : "全部开始";
            this.alluploadbtn.Content = this.alluploadecheckbox.IsChecked == true ? "全部暂停" : "全部开始";
        }

        private void alluploadbtn_Click(object sender, RoutedEventArgs e)
        {
            if (this.UploadList.Count == 0)
                return;
            // Toggles the select-all box in code; this raises its Checked or Unchecked event but
            // not Click, so alluploadecheckbox_Click does not run from here.
            if (this.alluploadecheckbox.IsChecked != true)
            {
                this.alluploadecheckbox.IsChecked = true;
            }
            else
            {
                this.alluploadecheckbox.IsChecked = false;
            }
        }

        /// <summary>
        /// 上传显示的退出
        /// </summary>
        public void AbortUpload()
        {
            //上传全选功能隐藏
            this.uploadcheckbox.Visibility = Visibility.Collapsed;
            // Only hides the controls; transfers and their states are left as they are.
            this.uploadbtn.Visibility = Visibility.Collapsed;
        }

        private void uploadcheckbox_Checked(object sender, RoutedEventArgs e)
        {
            // Looks only at the first unfinished file that is not transferring, and start-all runs
            // only if that file is 暂停 or 停止. With unfinished files [正在传输, 暂停], the second one
            // qualifies; with [等待传输, 暂停], the first non-transferring file is 等待传输 and nothing is
            // started.
            var lst = this.UploadList.Where(t => t.TransState != TransferState.传输完成).ToList();
            var item = lst.FirstOrDefault(t => t.TransState != TransferState.正在传输);
            if (item != null && (item.TransState == TransferState.暂停 || item.TransState == TransferState.停止))
            {
                this.uploadbtn.Content = "全部暂停";
                this.alluploadbtn.Content = "全部暂停";

                // States are switched first; then StartTaskForQueue hands every upload now in 正在传输
                // state to the upload queue, including ones that were already transferring.
                SetSuspendOrStartFlg(true, this.UploadList, true);
                StartTaskForQueue(this.UploadList, SyncResourcesManager.Instance.LstUploadUserRes.TransferList);
            }
        }

        private void uploadcheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Pause-all runs only if some unfinished upload is 正在传输; it changes states and
            // captions but calls nothing on the queue.
            var lst = this.UploadList.Where(t => t.TransState != TransferState.传输完成).ToList();
            var item = lst.FirstOrDefault(t => t.TransState == TransferState.正在传输);
            if (item != null && (item.TransState == TransferState.正在传输))
            {
                this.uploadbtn.Content = "全部开始";
                this.alluploadbtn.Content = "全部开始";

                SetSuspendOrStartFlg(false, this.UploadList, true);
            }
        }


        private void uploadbtn_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the per-list box, which raises its Checked or Unchecked handler; an empty
            // list ignores the click.
            if (this.UploadList.Count == 0)
                return;
            if (this.uploadcheckbox.IsChecked != true)
            {
                this.uploadcheckbox.IsChecked = true;
            }
            else
            {
                this.uploadcheckbox.IsChecked = false;
            }

        }

        /// <summary>
        /// 重试上传按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUploadRetry_Click(object sender, RoutedEventArgs e)
        {
            // 查找资源对象
            TransferFileModel item = ((FrameworkElement)sender).DataContext as TransferFileModel;
            if (this.UploadList == null)
            {
                return;
            }

            // The row's DataContext is the list entry the retry button belongs to; if it is not a
            // TransferFileModel, item is null and the click is ignored.
            if (item == null)
            {
                return;
            }
            UploadRetry(item);
        }

        /// <summary>
        /// 上传重试
        /// </summary>
        /// <param name="item"></param>
        private void UploadRetry(TransferFileModel item)
        {
            // The type test also rejects null. The file is reset to zero progress and size, marked
            // 正在传输 and handed to the upload queue; the lists are then refreshed and the upload
            // totals recomputed, so the file counts as unfinished again.
            if (item is TransferFileModel)
            {
                item.Progress = 0;
                item.TransferSpeed = "0B/S";
                item.TransSize = 0;
                item.TransState = TransferState.正在传输;
                //上传管理器需要对应这个项
                SyncResourcesManager.Instance.LstUploadUserRes.TransferList.StartTrans(item);

                //刷新数据
                RefreshDataList();
                SetTotalProcessBarState(this.UploadList, true);
            }
        }

        /// <summary>
        /// 上传暂停或传输
        /// </summary>
        /// <param name="setFlg">设置 暂停或传输 flg</param>
        /// <param name="lst"></param>
        /// <param name="uploadFlg"></param>
        private void SetSuspendOrStartFlg(bool setFlg, ObservableCollection<TransferFileModel> lst, bool uploadFlg)
        {
            // setFlg true turns 暂停 and 停止 into 正在传输; false turns 正在传输 into 暂停; other states such
            // as 等待传输 are left alone. Finished files are excluded from both, and nothing here
            // talks to the queue, so starting also needs StartTaskForQueue.
            List<TransferFileModel> lstData = lst.Where(t => t.TransState != TransferState.传输完成).ToList();
            if (setFlg == true)
            {
                foreach (TransferFileModel item in lstData)
                {
                    if ((item.TransState == TransferState.暂停 || item.TransState == TransferState.停止))
                    {
                        item.TransState = TransferState.正在传输;
                    }
                }

                // Finished files keep their state and are given a Progress of 100 so that their
                // own row shows full progress; the total bar already counts each finished file as
                // 100.
                foreach (TransferFileModel item in lst.Where(t=>t.TransState == TransferState.传输完成))
                {
                    item.TransState = TransferState.传输完成;
                    item.Progress = 100;
                }

            }
            else
            {
                foreach (TransferFileModel item in lstData)
                {
                    if (item.TransState == TransferState.正在传输)
                    {
                        item.TransState = TransferState.暂停;
                    }
                }
            }

            // Totals are recomputed for whichever list was passed, and uploadFlg chooses which
            // bar's properties receive them.
            SetTotalProcessBarState(lst, uploadFlg);

            return;
        }

        #endregion

        #region 下载相关功能

        private void alldownloadcheckbox_Click(object sender, RoutedEventArgs e)
        {
            if (this.DownloadList.Count == 0)
                return;
            // Same mirroring as alluploadecheckbox_Click, for the download list; an empty list
            // ignores the click.
            this.downloadcheckbox.IsChecked = this.alldownloadcheckbox.IsChecked;
            this.downloadbtn.Content = this.alldownloadcheckbox.IsChecked == true ? "全部暂停" : "全部开始";
            this.alldownloadbtn.Content = this.alldownloadcheckbox.IsChecked == true ? "全部暂停" : "全部开始";
        }

        private void alldownloadbtn_Click(object sender, RoutedEventArgs e)
        {
            if (this.DownloadList.Count == 0)
                return;
            // Same as alluploadbtn_Click: the change made in code does not raise Click on the
            // select-all box.
            if (this.alldownloadcheckbox.IsChecked != true)
            {
                this.alldownloadcheckbox.IsChecked = true;
            }
            else
            {
                this.alldownloadcheckbox.IsChecked = false;
            }
        }

        /// <summary>
        /// 下载显示取消
        /// </summary>
        public void AbortDownload()
        {
            //所有下载全选功能隐藏
            this.downloadcheckbox.Visibility = Visibility.Collapsed;
            // Hides the download controls only; downloads stay running or paused as they are.
            this.downloadbtn.Visibility = Visibility.Collapsed;
        }

        private void downloadcheckbox_Checked(object sender, RoutedEventArgs e)
        {
            // Same first-match rule as uploadcheckbox_Checked: start-all runs only when the first
            // unfinished, non-transferring download is 暂停 or 停止.
            var lst = this.DownloadList.Where(t => t.TransState != TransferState.传输完成).ToList();
            var item = lst.FirstOrDefault(t => t.TransState != TransferState.正在传输);
            if (item != null && (item.TransState == TransferState.暂停 || item.TransState == TransferState.停止))
            {
                this.downloadbtn.Content = "全部暂停";
                this.alldownloadbtn.Content = "全部暂停";

                SetSuspendOrStartFlg(true, this.DownloadList, false);
                // Every download now in 正在传输 state, whether it was already running or was just
                // switched, is passed to the download queue's StartTrans.
                StartTaskForQueue(this.DownloadList, SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList);
            }
        }
        /// <summary>
        /// 全部暂停状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void downloadcheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Pause-all runs only when some unfinished download is transferring; the queue is not
            // called.
            var lst = this.DownloadList.Where(t => t.TransState != TransferState.传输完成).ToList();
            var item = lst.FirstOrDefault(t => t.TransState == TransferState.正在传输);
            if (item != null && (item.TransState == TransferState.正在传输))
            {
                this.downloadbtn.Content = "全部开始";
                this.alldownloadbtn.Content = "全部开始";

                SetSuspendOrStartFlg(false, this.DownloadList, false);
            }
        }

        private void downloadbtn_Click(object sender, RoutedEventArgs e)
        {

            // Toggling the per-list box drives downloadcheckbox_Checked or
            // downloadcheckbox_Unchecked; an empty list ignores the click.
            if (this.DownloadList.Count == 0)
                return;
            if (this.downloadcheckbox.IsChecked != true)
            {
                this.downloadcheckbox.IsChecked = true;
            }
            else
            {
                this.downloadcheckbox.IsChecked = false;
            }

        }

        #endregion

        #region 完成式的相关方法
        /// <summary>
        /// 重试下载按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDownloadRetry_Click(object sender, RoutedEventArgs e)
        {
            // 查找资源对象
            TransferFileModel item = ((FrameworkElement)sender).DataContext as TransferFileModel;
            if (this.UploadList == null)
            {
                return;
            }

            // If the row's DataContext is not a TransferFileModel, item is null and the click is
            // ignored.
            if (item == null)
            {
                return;
            }
            DownloadRetry(item);
        }

        /// <summary>
        /// 下载重试
        /// </summary>
        /// <param name="item"></param>
        private void DownloadRetry(TransferFileModel item)
        {
            // Same reset as UploadRetry, plus TransferTime set to now; the file then goes to the
            // download queue, the lists are refreshed and the download totals recomputed.
            if (item is TransferFileModel)
            {
                //设置相关参数
                item.Progress = 0;
                item.TransferSpeed = "0B/S";
                item.TransSize = 0;
                item.TransState = TransferState.正在传输;
                item.TransferTime = DateTime.Now;
                //加入重试队列
                SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.StartTrans(item);

                //刷新数据
                RefreshDataList();
                SetTotalProcessBarState(this.DownloadList, false);
            }
        }

        #endregion

        #region MyRegion
        private void RaBtnUpload_Checked(object sender, RoutedEventArgs e)
        {
            // Each tab's radio button marks the window as shown and refreshes all three lists, not
            // only the one its tab displays.
            isWindowShow = true;

            //获取数据
            RefreshDataList();
        }
        private void RaBtnDownload_Checked(object sender, RoutedEventArgs e)
        {
            isWindowShow = true;

            //获取数据
            RefreshDataList();
        }
        private void RaBtnFinish_Checked(object sender, RoutedEventArgs e)
        {
            isWindowShow = true;

            //获取数据
            RefreshDataList();
        }
        #endregion



        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the flag first lets a later Closing event go through. The window then
            // hides, every transferring file in both lists is set to 暂停, and the four captions
            // switch to the start-all text; the check boxes keep their IsChecked values.
            this.isWindowShow = false;
            this.Hide();

            // 全部暂停
            SetSuspendOrStartFlg(false, this.UploadList, true);
            SetSuspendOrStartFlg(false, this.DownloadList, false);

            this.uploadbtn.Content = "全部开始";
            this.alluploadbtn.Content = "全部开始";

            this.downloadbtn.Content = "全部开始";
            this.alldownloadbtn.Content = "全部开始";
        }

        /// <summary>
        /// 窗口关闭时触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadResWind_Closing(System.Object sender, System.ComponentModel.CancelEventArgs e)
        {
            // When the window is not marked as shown, the close goes ahead and the window really
            // closes.
            if (this.isWindowShow == false)
            {
                return;
            }

            LogHelper.Instance.Debug("点击窗口关闭-DownloadResWind_Closing");

            // Otherwise the close is cancelled and turned into BtnClose_Click's hide-and-pause, so
            // the singleton window survives. Window_MouseDown runs first and drags only if the
            // left button happens to be down; it receives null event args, which it does not read.
            e.Cancel = true;
            this.Window_MouseDown(sender, null);
            BtnClose_Click(null, null);
        }

        #region 资源列表窗口的拖动

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                SELMELIO.Logs.LogHelper.Instance.Debug("进入[DownloadResourcesWindow.Window_MouseDown]");
                // DragMove requires the left button to be down, hence the check; any exception it
                // still raises is logged rather than passed on.
                if (Mouse.LeftButton == MouseButtonState.Pressed)
                {
                    SELMELIO.Logs.LogHelper.Instance.Debug("输出[MouseButtonState]");
                    this.DragMove();
                }
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("失败信息：资源窗口拖拽异常：[DownloadResourcesWindow.Window_MouseDown异常]" + ex.Message);
            }
        }
        #endregion



        /// <summary>
        /// 删除报告
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteRecords_Click(object sender, RoutedEventArgs e)
        {
            // With no list there is nothing to delete; the null case is only logged.
            if (FinishedResourcesList == null)
            {
                SELMELIO.Logs.LogHelper.Instance.Debug("FinishedResourcesList为空");
                return;
            }

            lock (syncLock)
            {
                // Each ticked record is deleted from the store by TaskId and removed from the
                // shown list; ToList allows removal inside the loop. Select-all is then cleared,
                // and after the lock is released the caption is re-posted with the new count.
                foreach (TaskResultModel item in FinishedResourcesList.Where(t => t.IsCheck == true).ToList())
                {
                    mTaskResultOperator.Delete(item.TaskId);
                    this.FinishedResourcesList.Remove(item);
                }
                this.mCheckBoxAll.IsChecked = false;
            }

            NotifyChange("FinishedTitle");
        }

        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AllCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // With no records, the select-all box is forced back to unchecked. Otherwise every
            // record's IsCheck copies the box, and an indeterminate (null) box counts as
            // unchecked.
            if (this.FinishedResourcesList == null || this.FinishedResourcesList.Count == 0)
            {
                this.mCheckBoxAll.IsChecked = false;
                return;
            }
            foreach (TaskResultModel item in FinishedResourcesList)
            {
                item.IsCheck = this.mCheckBoxAll.IsChecked == null ? false : (bool)mCheckBoxAll.IsChecked;
            }
        }

        #region 重新上传下载

        /// <summary>
        /// resId查找TransferFileModel
        /// </summary>
        /// <param name="resId"></param>
        public void ReStartUpload(string resId)
        {
            // Looks up the shown upload by ResId; an unknown id does nothing. The reset to 等待传输
            // and an empty speed is at once overwritten by UploadRetry, which sets 正在传输 and "0B/S"
            // and starts the transfer, so the file ends up transferring. Any exception is logged,
            // not rethrown.
            try
            {
                //查找失败任务
                TransferFileModel tfModel = this.UploadList.FirstOrDefault(p => p.ResId == resId);
                if (tfModel == null)
                {
                    return;
                }
                tfModel.Progress = 0;
                tfModel.TransferSpeed = "";
                tfModel.TransSize = 0;
                tfModel.TransState = TransferState.等待传输;
                UploadRetry(tfModel);
                //刷新资源列表界面 传输速度和进度数据初始化
                DownloadResourcesWindow.GetInstance().RefreshDataList();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("上传失败任务重试失败：" + ex.Message);
            }

        }

        /// <summary>
        /// 重新下载
        /// </summary>
        /// <param name="resId"></param>
        public void ReStartDownload(string resId)
        {
            //查找失败任务
            TransferFileModel tfModel = this.DownloadList.FirstOrDefault(p => p.ResId == resId);
            // Same as ReStartUpload for downloads, except that no exception is caught here and
            // TransferTime is set here and then again by DownloadRetry.
            if (tfModel == null)
            {
                return;
            }
            tfModel.Progress = 0;
            tfModel.TransferSpeed = "0B/S";
            tfModel.TransSize = 0;
            tfModel.TransState = TransferState.等待传输;
            tfModel.TransferTime = DateTime.Now;
            DownloadRetry(tfModel);

            //刷新资源列表界面 传输速度和进度数据初始化
            DownloadResourcesWindow.GetInstance().RefreshDataList();
        }

        #endregion

        /// <summary>
        /// 设置上传、下载指定队列进度条
        /// </summary>
        /// <param name="lstData"></param>
        /// <param name="uploadFlg"></param>
        private void SetTotalProcessBarState(IEnumerable<TransferFileModel> lstData, bool uploadFlg)
        {
            // Splits the list into finished files (传输完成) and all others, which count as still to
            // do: [传输完成, 正在传输, 暂停] gives 1 finished and 2 to do.
            var lstCount = lstData.Count(t => t.TransState == TransferState.传输完成);
            var lstOtherCount = lstData.Count(t => t.TransState != TransferState.传输完成);
            if (uploadFlg == true)
            {
                UpLoadFinishedFiles = lstCount;
                UpLoadFiles = lstOtherCount;
            }
            else
            {
                DownLoadFinishedFiles = lstCount;
                DownLoadFiles = lstOtherCount;
            }
            // An empty list sets the bar to 0, which also keeps SetTotalProcessValue from dividing
            // by zero. That method reads the Files property set just above, so this order must
            // stay.
            if (lstOtherCount + lstCount == 0)
            {
                if (uploadFlg == true)
                {
                    UpLoadProcessValue = 0;
                }
                else
                {
                    DownLoadProcessValue = 0;
                }
            }
            else
            {
                SetTotalProcessValue(lstData, uploadFlg);
            }
        }
        /// <summary>
        /// 设置上传、传输总进度条进度
        /// </summary>
        /// <param name="lstData"></param>
        /// <param name="uploadFlg"></param>
        private void SetTotalProcessValue(IEnumerable<TransferFileModel> lstData, bool uploadFlg)
        {
            // Sums the Progress of unfinished files with a known size, adds 100 for each finished
            // file and divides by the total file count (the Files property set by the caller, plus
            // the finished count). Unfinished files with Size 0 add nothing but still count in the
            // divisor: one finished, one at 50 and one of size 0 give (50 + 100) / 3 = 50.
            var lstOtherCount = lstData.Where(t => t.Size != 0 && t.TransState != TransferState.传输完成).Sum(t => t.Progress);
            var lstFinishCount = lstData.Count(t => t.TransState == TransferState.传输完成);
            if (uploadFlg == true)
            {
                UpLoadProcessValue = (lstOtherCount + (lstFinishCount * 100)) / (UpLoadFiles + lstFinishCount);
            }
            else
            {
                DownLoadProcessValue = (lstOtherCount + (lstFinishCount * 100)) / (DownLoadFiles + lstFinishCount);
            }
        }

        /// <summary>
        /// 业务数据发生变化
        /// </summary>
        /// <param name="notifyFlg"></param>
        public void NotifyChange(string notifyFlg)
        {
            // Copies the finished list under syncLock and posts the caption update to the
            // dispatcher, so the caption shows the count at call time even if the list changes
            // before the post runs, and any thread may call this. Flags other than "FinishedTitle"
            // do nothing.
            lock (syncLock)
            {

                var tmpFinishedResourcesList = new List<TaskResultModel>();

                foreach (var item in FinishedResourcesList)
                {
                    tmpFinishedResourcesList.Add(item);
                }


                switch (notifyFlg)
                {
                    case "FinishedTitle":
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Uses the same text format as the property's default, with the record
                            // count in parentheses.
                            FinishedTitle = string.Format("上传完成资源({0})", tmpFinishedResourcesList.Count);
                        }));
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
