/*
 * Backs the list of textbooks the logged-in user has downloaded. It loads them from local storage,
 * filters them by three selections (stage, series and region), and asks the web server in the
 * background which books have a newer version. User actions such as start, pause, cancel, delete,
 * update and chapter picking go to a download manager. That manager reports back through three
 * callbacks wired in Init, which add a book, refresh a thumbnail or drop a failed book.
 * TextbookList is shared by all of these and is changed on the UI dispatcher, while
 * download-manager calls and backups run on worker threads.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using SELMELIO.Data;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.Transfer;
using SELMELIO.ZalreMex.View.UserControls;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using Newtonsoft.Json;
using SELMELIO.ZaldeNix;

#endregion

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// ViewModel
    /// </summary>
    public class MyTextBookViewModel : BaseModel
    {
        #region 变量

        /// <summary>
        /// 用户下载的教材
        /// </summary>
        private ObservableCollection<TransferTextbookModel> mTextBookList;

        /// <summary>
        /// 下载教材操作类
        /// </summary>
        private TransferTextBookDataAccess mTextBookDA;

        /// <summary>
        /// 下载管理对象
        /// </summary>
        private TBsDownloadManager mDownloadManager;

        /// <summary>
        /// 教材章节列表选择窗口
        /// </summary>
        private TextBookDownloadTreeViewWindow mChaptersTreeWindow;

        /// <summary>
        /// 更新教材数量
        /// </summary>
        internal int mUpdateTextbookNumber = 0;

        /// <summary>
        /// 是否显示无教材提示
        /// </summary>
        private Visibility mShowNoDataMessage=Visibility.Hidden;
        #endregion

        #region 属性

        /// <summary>
        /// 获取或设置 - 下载教材集合
        /// </summary>
        public ObservableCollection<TransferTextbookModel> TextbookList
        {
            // The same collection instance is cleared and refilled by ReloadMyTextBooks, so
            // bindings to it keep working across refreshes.
            get { return mTextBookList; }
            // Replacing the collection through this setter raises no property-change notification.
            set { mTextBookList = value; }
        }

        /// <summary>
        /// 获取或设置 - 是否显示无教材提示
        /// </summary>
        public Visibility ShowNoDataMessage
        {
            get { return mShowNoDataMessage; }
            set
            {
                // Callers set this after every add or remove, so an empty list shows the no-data
                // hint and a non-empty one hides it.
                mShowNoDataMessage = value;
                OnPropertyChanged(() => ShowNoDataMessage);
            }
        }

        /// <summary>
        /// 获取或设置 - 删除课本完成后的回调
        /// </summary>
        public DelBookFinish DelBookFinishCallBack { get; set; }

        /// <summary>
        /// 获取或设置 - 学段源数据
        /// </summary>
        public MetaList XDLst
        {
            get { return mXDLst; }
            set
            {
                mXDLst = value;
                OnPropertyChanged(() => XDLst);
            }
        }
        /// <summary>
        /// Source for the stage selector; filled from CommonHandle in InitComboxData.
        /// </summary>
        private MetaList mXDLst;

        /// <summary>
        /// 获取或设置 - 学段类型
        /// </summary>
        public MetaModel SelectXD
        {
            get { return mSelectXD; }
            set
            {
                // The equality check stops a repeated assignment of the same item from triggering
                // another reload and version check.
                if (mSelectXD == value)
                {
                    return;
                }
                mSelectXD = value;
                // Refresh runs before the change notification, so by the time bindings see the new
                // selection the list has already been reloaded with it.
                this.Refresh();
                OnPropertyChanged(() => SelectXD);
            }
        }
        private MetaModel mSelectXD;

        /// <summary>
        /// 获取或设置 - 系列数据源
        /// </summary>
        public MetaList SeriesList
        {
            get { return mSeriesList; }
            set
            {
                mSeriesList = value;
                OnPropertyChanged(() => SeriesList);
            }
        }
        private MetaList mSeriesList;

        /// <summary>
        /// 获取或设置 - 系列数据
        /// </summary>
        public MetaModel SelectSeries
        {
            get { return mSelectSeries; }
            set
            {
                // Same guard as SelectXD: only a different item reloads the list.
                if (mSelectSeries == value)
                {
                    return;
                }
                mSelectSeries = value;
                this.Refresh();
                OnPropertyChanged(() => SelectSeries);
            }
        }
        private MetaModel mSelectSeries;

        /// <summary>
        /// 获取或设置 - 来源源数据
        /// </summary>
        public MetaList LYLst
        {
            get { return mLYLst; }
            set
            {
                mLYLst = value;
                OnPropertyChanged(() => LYLst);
            }
        }
        private MetaList mLYLst;

        /// <summary>
        /// 获取或设置 - 来源
        /// </summary>
        public MetaModel SelectLY
        {
            get { return mSelectLY; }
            set
            {
                // Same guard as SelectXD; a changed region reloads and rechecks the list.
                if (mSelectLY == value)
                {
                    return;
                }
                mSelectLY = value;
                this.Refresh();
                OnPropertyChanged(() => SelectLY);
            }
        }

        /// <summary>
        /// Backing field for SelectLY; the region filter compares its Value, not its Id, with each
        /// book's ED.
        /// </summary>
        private MetaModel mSelectLY;


        #endregion

        #region 构造

        /// <summary>
        /// 构造
        /// </summary>
        public MyTextBookViewModel()
        {
            // Runs Init, which also performs the first load of the list.
            this.Init();
        }


        #endregion

        #region 初始化

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // The collection and data access object must exist before InitComboxData, because
            // setting each selection there calls Refresh, which clears and fills TextbookList
            // through mTextBookDA.
            mTextBookList = new ObservableCollection<TransferTextbookModel>();

            mTextBookDA = new TransferTextBookDataAccess();
            mDownloadManager = new TBsDownloadManager();

            // Each of the three Select assignments inside can trigger a Refresh, so construction
            // may reload the list and start a version check up to three times.
            this.InitComboxData();

            // The callbacks are attached after the first loads; the manager calls them from its
            // own threads, so each handler marshals to the dispatcher or runs its work on a
            // worker.
            mDownloadManager.RefreshThumbCallBack = new RefreshThumb(this.RefreshThumb);
            mDownloadManager.AddMyTextBookCallBack = new AddMyTextBook(this.AddMyTextBook);
            mDownloadManager.RemoveTBFromMyTextBookCallBack=this.RemoveDownloadFailTB;
        }

        /// <summary>
        /// 初始化下拉款数据
        /// </summary>
        private void InitComboxData()
        {

            XDLst = CommonHandle.GetConstData(1007, "学段");
            // Starts with the first stage item; an empty list leaves SelectXD null, and then the
            // stage filter is skipped.
            SelectXD = XDLst.FirstOrDefault();

            // Series options are fixed here. The Id "-1" on the first entry is the value
            // ReloadMyTextBooks treats as "no series filter".
            var nsLst = new MetaList
            {
                new MetaModel() {Id="-1",Value="人教版" },
                new MetaModel() {Id="2",Value="部编版" },
                new MetaModel() {Id="3",Value="部编版1(24秋)" },
                new MetaModel() {Id="4",Value="部编版2" },
                new MetaModel() {Id="5",Value="部编版3(24秋)" }
            };
            SeriesList = nsLst;
            SelectSeries = SeriesList.FirstOrDefault();

            // Region options come from the same constant-data helper as the stages.
            this.LYLst = CommonHandle.GetConstData(1012, "所有区域");
            SelectLY = LYLst.FirstOrDefault();
        }

        #endregion

        #region 刷新
        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh()
        {
            // The reload is synchronous, so the version check started next reads the freshly
            // filled list.
            this.ReloadMyTextBooks();
            CheckTextBooksUpdate();
        }

        /// <summary>
        /// 重新加载教材列表
        /// </summary>
        private void ReloadMyTextBooks()
        {
            try
            {
                // Invoke blocks until the dispatcher has run the lambda, so the list is complete
                // when this method returns, whichever thread called it.
                System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Loaded, new Action(() =>
                {
                    // Clearing first means a missing user ID or a null query result leaves an
                    // empty list, and finally then shows the no-data hint.
                    TextbookList?.Clear();
                    string strUserId = CommonParamter.Instance.LoginUserId;
                    if (string.IsNullOrEmpty(strUserId))
                    {
                        return;
                    }
                    var tbs = mTextBookDA.GetUserDownloadedTextbooks(strUserId);
                    if (tbs == null)
                    {
                        return;
                    }

                    // Each filter below is applied only when its selection exists and its Id is
                    // not "-1". Example: SelectXD.Id "2" keeps only books whose TextbookXD prints
                    // as "2".
                    var lstBooks = tbs.ToList();
                    //查询符合条件的数据
                    if (SelectXD != null && SelectXD.Id != "-1")
                    {
                        lstBooks = lstBooks.Where(t => t.TextbookXD.ToString() == SelectXD.Id).ToList();
                    }
                    if (SelectSeries != null && SelectSeries.Id != "-1")
                    {
                        lstBooks = lstBooks.Where(t => t.TextbookSeries.ToString() == SelectSeries.Id).ToList();
                    }
                    if (SelectLY != null && SelectLY.Id != "-1")
                    {
                        // Unlike the other two filters, the region filter matches the book's ED
                        // against the selection's display Value.
                        lstBooks = lstBooks.Where(t => t.ED == SelectLY.Value).ToList();
                    }

                    foreach (var item in lstBooks)
                    {
                        // Points each book at the local preview.png under its Thumb data folder;
                        // RefreshThumb replaces this path later when the manager reports a new
                        // thumbnail.
                        item.ImageSource = Path.Combine(UtilityHelper.GetDataFolderPath("Thumb", item.TextBookId), "preview.png");
                        if (item.TransState == 1)
                        {
                            // A book stored with state 1 is shown as 0 after a reload, which
                            // StartPauseDownloadTB treats as paused and resumable.
                            item.TransState = 0;
                        }
                        TextbookList.Add(item);
                    }
                }));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("加载我的教材列表失败：" + ex.Message);
            }
            finally
            {
                // Runs after success, after an early return inside the lambda and after a logged
                // exception alike, so the hint always matches the final list.
                if (TextbookList == null || TextbookList.Count == 0)
                {
                    ShowNoDataMessage = Visibility.Visible;
                }
                else
                {
                    ShowNoDataMessage = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// 检测教材是否有更新
        /// </summary>
        private void CheckTextBooksUpdate()
        {
            // A new worker is created per refresh, so several checks can overlap when the
            // selections change quickly.
            BackgroundWorker bgWork = new BackgroundWorker();
            bgWork.DoWork += CheckTextBooksUpdateDoWork;
            bgWork.RunWorkerAsync();
        }

        /// <summary>
        /// 检测教材是否有更新-工作方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckTextBooksUpdateDoWork(object sender, DoWorkEventArgs e)
        {
            // Offline, no request is made and every IsShowUpdate flag keeps its current value.
            if (!CommonParamter.Instance.GetInternetState)
            {
                return;
            }
            // Takes a copy of TextbookList on the UI thread; Refresh only starts this after
            // ReloadMyTextBooks has returned. An empty list gives an empty string, and
            // GetPlatformTextBookVersion then returns null without a request.
            var lstBooks = System.Windows.Application.Current.Dispatcher.Invoke(() => TextbookList.ToList());
            string strIds = string.Join(",", lstBooks.Select(t => t.ID));

            // Blocking on Result is done on the BackgroundWorker thread. An exception from the
            // request ends up in the worker's completion result, and nothing here subscribes to
            // that.
            var bookVers = this.GetPlatformTextBookVersion(strIds)?.Result;
            if (bookVers == null)
            {
                return;
            }
            // The copied list holds the same book objects as TextbookList, so setting IsShowUpdate
            // here flags the items shown in the UI.
            foreach (var item in lstBooks)
            {
                var bookID = item.ID;
                // A local version that is not an integer skips the book, with a log entry.
                if (!int.TryParse(item.ExContentVersion, out int exVer))
                {
                    LogHelper.Instance.Error(string.Format("教材标识[{0}]可扩展信息的教材版本为空", bookID));
                    continue;
                }

                var newBook = bookVers.Where(a => a.Id == bookID).FirstOrDefault();
                // A book missing from the server reply, or with a non-numeric server version, is
                // skipped in the same way.
                if (newBook == null || !int.TryParse(newBook.Version, out int netVer))
                {
                    LogHelper.Instance.Error(string.Format("教材标识[{0}]平台的后台数据库的教材版本不是数值", bookID));
                    continue;
                }

                //进行校验
                if (netVer > exVer)
                {
                    item.IsShowUpdate = true;
                }
            }
        }
        /// <summary>
        /// 检测教材是否有更新-检测方法
        /// </summary>
        /// <param name="strIds"></param>
        /// <returns></returns>
        private async Task<List<TextBookVersionModel>> GetPlatformTextBookVersion(string strIds)
        {
            if (string.IsNullOrEmpty(strIds))
            {
                return null;
            }
            // A new client per call with a 30-second limit; a timeout surfaces as an exception to
            // the awaiting worker.
            HttpClient client =new();
            client.Timeout = TimeSpan.FromSeconds(30);

            IDictionary<string,string> parameters = new Dictionary<string, string>();
            // The IDs are sent as a single comma-joined form field, for example "12,15,20".
            parameters.Add("Ids", strIds);

            string url = ConfigHelper.WebServerUrl + "/Data/plugin/LantevanMaterial/GetTextBooksVersion";
            var resp =
                await client.PostAsync(url, new FormUrlEncodedContent(parameters));
            if (!resp.IsSuccessStatusCode)
            {
                return null;
            }

            var resultMsg = await resp.Content.ReadAsStringAsync();
            var versionModel = JsonConvert.DeserializeObject<TextBookVersionResultModel>(resultMsg);
            // Any result code other than 110 is handled like an HTTP failure: null, so the caller
            // changes no flags.
            if (versionModel.Result != 110)
            {
                return null;
            }

            return versionModel.ListBookVersion;
        }

        /// <summary>
        /// 按点击时间的倒序-排序教材
        /// </summary>
        public void SortMyTextBook()
        {
            if (TextbookList == null || TextbookList.Count == 0)
            {
                return;
            }
            // Sorts by OpenTextBookTime, newest first. The sorted copy is taken before Clear, and
            // the same item instances are added back, so item state such as progress is kept.
            var lstOrder = TextbookList.OrderByDescending(p => p.OpenTextBookTime).ToList();
            TextbookList.Clear();
            foreach (var item in lstOrder)
            {
                TextbookList.Add(item);
            }
        }

        #endregion

        #region 业务方法

        /// <summary>
        /// 开始下载教材
        /// </summary>
        /// <param name="tbId"></param> 
        /// <param name="downType">0-文件并获取全部章节 1-文件，选择指定章节</param>
        public void StartDownloadTextBookById(string tbId, int downType)
        {
            //检查要下载的教材是不是正在下载中
            var tb = TextbookList.Any(t => t.ID == tbId);
            // Any book with this ID already in the list blocks a new download, whatever its state,
            // and shows a warning toast.
            if (tb)
            {
                MessageBus.Default.Send(new ToastInfo() { Content = "正在下载中", IconType = ToastMessageIconType.Warning });
                return;
            }
            DownloadTextBooks(tbId, downType, null);
        }

        /// <summary>
        /// 下载教材
        /// </summary>
        /// <param name="tbId">教材标识</param>
        /// <param name="downType">0-文件并获取全部章节 1-文件，选择指定章节</param>
        /// <param name="transTb">传输箱中的教材</param>
        /// <param name="nStateFlg">0开始 1继续 2更新</param>
        private void DownloadTextBooks(string tbId, int downType, TransferTextbookModel transTb, int nStateFlg = 0)
        {
            // Mode 0 hands the whole book to the manager. Any other mode opens the chapter picker,
            // and in that case transTb and nStateFlg are not used.
            if (downType == 0)
            {
                //获取文件并下载所有章节
                mDownloadManager.DownloadTextBookFiles(tbId, 0, null, ref transTb, nStateFlg);
            }
            else
            {
                //获取文件并显示章节选择列表
                this.ShowChaptersTreeWindow(tbId);
            }
        }

        /// <summary>
        /// 显示下载章节选择窗口
        /// </summary>
        /// <param name="tbId"></param>
        private void ShowChaptersTreeWindow(string tbId)
        {
            // Invoke plus ShowDialog keeps the calling thread waiting until the picker window
            // closes.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        // At most one picker is kept: an earlier window is closed before the field
                        // is pointed at the new one.
                        if (mChaptersTreeWindow != null)
                        {
                            mChaptersTreeWindow.Close();
                        }
                        mChaptersTreeWindow = new TextBookDownloadTreeViewWindow(tbId);
                        mChaptersTreeWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        mChaptersTreeWindow.Owner = Application.Current.MainWindow;
                        // The handler is attached to each new window, so its download button
                        // routes back to MTbChaptersTree_BtnDownloadClick.
                        mChaptersTreeWindow.mTbChaptersTree.BtnDownloadClick += MTbChaptersTree_BtnDownloadClick;
                        mChaptersTreeWindow.ShowDialog();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Instance.Error("显示章节列表失败：" + ex.ToString());
                    }
                }
            ));
        }

        /// <summary>
        /// 下载章节选择窗口下载按钮触发点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MTbChaptersTree_BtnDownloadClick(object sender, RoutedEventArgs e)
        {
            // Reads the tree and book ID from the window held in mChaptersTreeWindow, which is the
            // one ShowChaptersTreeWindow opened last.
            var clist = mChaptersTreeWindow.ChaptersTree;
            if (clist == null || string.IsNullOrEmpty(mChaptersTreeWindow.TbId))
            {
                return;
            }

            // With no chapter checked, the click does nothing.
            bool bLike = mDownloadManager.IsExistCheckedChapters(clist);
            if (!bLike)
            {
                return;
            }

            // This lookup matches on TextBookId, whereas most other lookups in this class use ID.
            // A book not yet in the list gives null, and the manager receives null.
            var transTb = TextbookList.FirstOrDefault(a => a.TextBookId == mChaptersTreeWindow.TbId);
            if (transTb != null)
            {
                transTb.TransProgress = 0;
            }

            // If every chapter is checked, the full-book path is used. Otherwise mode 1 passes the
            // tree so only the checked chapters are fetched.
            if (mDownloadManager.IsAllCheckedChapters(clist))
            {
                DownloadTextBooks(mChaptersTreeWindow.TbId, 0, transTb);
            }
            else
            {
                mDownloadManager.DownloadTextBookFiles(mChaptersTreeWindow.TbId, 1, clist, ref transTb, 0);
            }
        }

        /// <summary>
        /// 刷新缩略图
        /// </summary>
        /// <param name="tbid"></param>
        /// <param name="strFilePath"></param>
        private void RefreshThumb(string tbid, string strFilePath)
        {
            // BeginInvoke queues the update without waiting, so the manager's thread is not held
            // up by the UI.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (TextbookList.Any(tb => tb.ID == tbid) == false)
                {
                    return;
                }

                // At most three passes. A pass ends the loop once the file exists and has been
                // assigned, and an exception is logged before the next pass runs.
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        var tb = TextbookList.Where(a => a.ID == tbid).FirstOrDefault();
                        if (File.Exists(strFilePath))
                        {
                            tb.ImageSource = strFilePath;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Instance.Error("RefreshThumb异常:" + ex.ToString());
                    }
                }
            }));
        }

        /// <summary>
        /// 添加下载的教材
        /// </summary>
        /// <param name="transTB"></param>
        private void AddMyTextBook(TransferTextbookModel transTB)
        {
            // Runs on the dispatcher because the manager calls this from its own thread and
            // TextbookList is bound to the UI.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Compares list IDs with the incoming TextBookId, so a book already in the list is
                // not added twice.
                if (TextbookList.Any(tb => tb.ID == transTB.TextBookId) == false)
                {
                    TextbookList.Add(transTB);
                    if (TextbookList == null || TextbookList.Count == 0)
                    {
                        ShowNoDataMessage = Visibility.Visible;
                    }
                    else
                    {
                        ShowNoDataMessage = Visibility.Hidden;
                    }
                    // Re-sorting puts the list back in most-recently-opened order after the
                    // append.
                    this.SortMyTextBook();
                }
            }));
        }

        /// <summary>
        /// 开始-暂停-正在下载教材
        /// </summary>
        /// <param name="strId"></param>
        public void StartPauseDownloadTB(string strId)
        {
            if (string.IsNullOrEmpty(strId))
            {
                return;
            }
            var tb = this.TextbookList?.FirstOrDefault(a => a.ID == strId);
            if (tb == null)
            {
                return;
            }
            // State 0 means paused: it is set to 1 and resumed. Any other value is treated as
            // running: it is set to 0 and suspended.
            if (tb.TransState == 0)
            {
                //开始
                TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "Continue_text_book", Passive = tb.ID, FromPos = "/375" });
                tb.TransState = 1;
                mDownloadManager.ResumeDownloadTextBook(tb);
            }
            else
            {
                //暂停
                TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "Pause_textbook", Passive = tb.ID, FromPos = "/375" });
                tb.TransState = 0;
                mDownloadManager.SuspendDownloadTextBook(tb, true);
            }
        }

        /// <summary>
        /// 删除我下载的教材
        /// </summary>
        /// <param name="tbModel"></param>
        public void DeleteTextBook(TransferTextbookModel tbModel)
        {
            // Only a model that is in the list is deleted. The list entry itself is not removed
            // here; DelBookFinishCallBack receives the model after the manager call returns.
            if (!TextbookList.Contains(tbModel))
            {
                return;
            }

            mDownloadManager.DeleteDownloadedTextBook(tbModel, true);
            DelBookFinishCallBack?.Invoke(tbModel);
        }

        /// <summary>
        /// 取消正在下载的教材
        /// </summary>
        /// <param name="tbId"></param>
        public void CancelDownloadTextBookByTBId(string tbId, bool bShowMessage = true)
        {
            // Nothing happens unless the user confirms in the question box.
            if (!CustomMessageBox.Question("取消后该教材会被删除，确定要取消吗？", "提示", "取消", null))
            {
                return;
            }
            var transTb = TextbookList.Where(book => book.ID == tbId).FirstOrDefault();

            if (transTb == null) return;

            // The mask shows "正在取消" while the worker runs; it is cleared on the dispatcher once
            // the cancel finishes.
            transTb.IsMask = true;
            transTb.MaskText = "正在取消";

            ThreadEx.Run(() =>
            {

                // The download is suspended before it is cancelled. The manager's return value
                // decides whether the entry leaves the list.
                mDownloadManager.SuspendDownloadTextBook(transTb, false);
                bool bRemoveBook = mDownloadManager.CancelDownloadTextBookByTBId(transTb);

                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (bRemoveBook)
                        TextbookList.Remove(transTb);
                    transTb.IsMask = false;

                    if (TextbookList == null || TextbookList.Count == 0)
                    {
                        ShowNoDataMessage = Visibility.Visible;
                    }
                    else
                    {
                        ShowNoDataMessage = Visibility.Hidden;
                    }
                }));
            });
        }

        /// <summary>
        /// 继续下载教材
        /// </summary>
        /// <param name="tbId"></param>
        public void ContinueDownloadTextBook(string tbId)
        {
            var transTb = TextbookList.FirstOrDefault(tb => tb.ID == tbId);
            if (transTb == null)
            {
                return;
            }
            // Passes the stored entry and state flag 2 with the full-book mode, so the manager can
            // continue that entry instead of starting a new one.
            DownloadTextBooks(tbId, 0, transTb, 2);
        }

        /// <summary>
        /// 重新下载选择章节
        /// </summary>
        /// <param name="tbId"></param>
        public void SelectChapters(string tbId)
        {
            ShowChaptersTreeWindow(tbId);
        }

        /// <summary>
        /// 更新教材
        /// </summary>
        /// <param name="tbId">教材标识</param>
        public void UpdateTextBook(string tbId)
        {
            var curTB = TextbookList.FirstOrDefault(tb => tb.ID == tbId);
            if (curTB == null)
            {
                return;
            }
            // The flags are reset on the caller's thread first, so the UI shows a running download
            // at 0 progress and no update badge before the worker starts.
            curTB.IsShowUpdate = false;
            curTB.TransProgress = 0;
            curTB.TransType = 0;
            curTB.TransState = 1;

            ThreadEx.Run(() =>
            {
                // The backup must finish first. It moves the current database rows and folders to
                // suffixed names, so the fresh download written with flag 1 uses the original ID
                // and paths.
                this.BackUpData(tbId);
                mDownloadManager.DownloadTextBookFiles(tbId, 0, null, ref curTB, 1);
            });
        }

        /// <summary>
        /// 数据备份（包括教材文件，数据库表UserTextbook_{0}、UserResources_{0}）
        /// </summary>
        /// <param name="tbId"></param>
        private void BackUpData(string tbId)
        {
            // The backup ID is the book ID followed by SELMELIO_BACKUP_SUFFIX. Both the rows and
            // the folders get that same suffix, so they stay paired.
            string strBackId = $"{tbId}{ApplicationConsts.SELMELIO_BACKUP_SUFFIX}";
            //重置数据表中的教材
            new TextbooksDataAccess().ResetTextBookID(tbId, strBackId);
            new ResourcesDataAccess().ResetTextBookID(tbId, strBackId);

            //重置教材文件
            string AesMainPath = UtilityHelper.GetAesEncPath("Products", tbId);
            string AesMainBakPath = AesMainPath + ApplicationConsts.SELMELIO_BACKUP_SUFFIX;
            // Any earlier backup folder is deleted before the move, because Directory.Move throws
            // when the target already exists.
            if (Directory.Exists(AesMainBakPath))
            {
                Directory.Delete(AesMainBakPath, true);
            }
            if (Directory.Exists(AesMainPath))
            {
                Directory.Move(AesMainPath, AesMainPath + ApplicationConsts.SELMELIO_BACKUP_SUFFIX);
            }

            // The Resources and Audio folders are backed up the same way: delete the old backup,
            // then rename the current folder.
            string AesPathRes = UtilityHelper.GetAesEncPath("Resources", tbId);
            string AesPathResBak = AesPathRes + ApplicationConsts.SELMELIO_BACKUP_SUFFIX;
            if (Directory.Exists(AesPathResBak))
            {
                Directory.Delete(AesPathResBak, true);
            }
            if (Directory.Exists(AesPathRes))
            {
                Directory.Move(AesPathRes, AesPathResBak);
            }

            string AesPathAudio = UtilityHelper.GetAesEncPath("Audio", tbId);
            string AesPathAudioBak = AesPathAudio + ApplicationConsts.SELMELIO_BACKUP_SUFFIX;
            if (Directory.Exists(AesPathAudioBak))
            {
                Directory.Delete(AesPathAudioBak, true);
            }
            if (Directory.Exists(AesPathAudio))
            {
                Directory.Move(AesPathAudio, AesPathAudioBak);
            }
        }

        /// <summary>
        /// 清理异常的下载教材
        /// </summary>
        /// <param name="tbId"></param>
        private void RemoveDownloadFailTB(string tbId)
        {
            // Called by the download manager. An ID not in the list is ignored.
            var transTb = TextbookList.FirstOrDefault(book => book.ID == tbId);

            if (transTb == null) return;

            ThreadEx.Run(() =>
            {
                try
                {
                    transTb.IsMask = true;
                    // The manager's removal runs on a worker thread. Removing the entry from the
                    // list is queued to the dispatcher only if that call does not throw.
                    mDownloadManager.RemoveDownloadBook(transTb);
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        TextbookList.Remove(transTb);
                        if (TextbookList == null || TextbookList.Count == 0)
                        {
                            ShowNoDataMessage = Visibility.Visible;
                        }
                        else
                        {
                            ShowNoDataMessage = Visibility.Hidden;
                        }
                    }));
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("清理下载异常教材失败:" + ex.ToString());
                }
                finally
                {
                    // This clears the mask even when the removal failed. Because BeginInvoke does
                    // not wait, it can run before the list entry is removed.
                    transTb.IsMask = false;
                }
            });
        }
        
        #endregion
    }
}
