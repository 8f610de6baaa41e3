/*
 * Loading window that decides whether a book, given by id, can be opened, cycling lines from
 * Dict.txt every three seconds while it waits. A stored record whose JsonVersion is V2 runs a
 * background thread that syncs FDF data, then either passes the merged content to
 * SyncFdfDataCallback or hands the book to the download manager. Any other record goes through a
 * BackgroundWorker that reads TBFilePath and, when it completes, writes EntrySource into
 * ResVersion. IsOpenBookPage marks success, and closing without it resets the book's state and
 * drops it from the downloading list.
 */
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Transfer;
using lantevan.sdk.transfer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using SELMELIO.Data;
using SELMELIO.Models;
using SELMELIO.Windows.MsgBox;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Windows.Controls;

namespace lantevan.sdk.books.View.DtpWindows
{
    /// Interaction logic for OpenBookLoadingWindow.xaml
    public partial class OpenBookLoadingWindow : Window
    {
        /// <summary>
        /// Defaults to 0.0, and this class never writes it.
        /// </summary>
        public static readonly DependencyProperty PBValueProperty =
            DependencyProperty.Register(
                "PBValue",
                typeof(double),
                typeof(OpenBookLoadingWindow),
                new PropertyMetadata(0.0));
        
		/// <summary>
		/// True only after loading succeeds, and it must be set before Close because the Closed
		/// handler reads it to decide whether to discard the book's download record.
		/// </summary>
		public bool IsOpenBookPage { get; set; }
		
		public int InitPageNum { get; set; }

		/// <summary>
		/// 打开来源，当前只有一个“外部开放平台”
		/// 外部开放平台返回数据时，须通过该字段标记，传递给打开书本界面
		/// </summary>
		public string EntrySource { get; set; }

        /// <summary>
        /// 同步FDF文件的回调
        /// </summary>
        public Action<string> SyncFdfDataCallback { get; set; }

        public double PBValue
        {
            get
            {
                return (double)GetValue(PBValueProperty);
            }
            set
            {
                this.SetValue(PBValueProperty, value);
            }
        }

        private BackgroundWorker mWork;
        public string mTbid; //下载书本的id
        private string mTbName;
        private DispatcherTimer timer;
        
        /// <summary>
        /// 文本段落
        /// </summary>
        private List<string> LstText;
        /// <summary>
        /// 段落序列
        /// </summary>
        private int mTextIndex;
        /// <summary>
        /// Path read from TBFilePath in ResVersion, first by the worker and again when the worker
        /// completes.
        /// </summary>
        private string bookFile;
        private TransferTextBookDataAccess mTransferTextBookDA;
        private TBsDownloadManager mDownloadManager;
        private TransFileCommonHelper mTransFileHelper;

        /// <summary>
        /// Only creates collaborators and wires the worker; loading itself starts in
        /// OpenBookLoadingWindow_Loaded.
        /// </summary>
        public OpenBookLoadingWindow(string tbid)
        {
            InitializeComponent();
            this.mTbid = tbid;
            this.WindowState = WindowState.Normal;
            this.Closed += OpenBookLoadingWindow_Closed;

            this.mTransferTextBookDA = new TransferTextBookDataAccess();
            // The download manager is a shared single instance, so downloads and cancels requested
            // here affect its global state.
            this.mDownloadManager = TBsDownloadManager.SingleInstance();
            this.mTransFileHelper = new TransFileCommonHelper();
            this.mWork = new BackgroundWorker();

            this.mWork.DoWork += MWork_DoWork;
            this.mWork.RunWorkerCompleted += MWork_RunWorkerCompleted;
        }

        /// <summary>
        /// Runs on every close. Without success, for example after a user cancel or a failed sync,
        /// it sets the book state to "0" and removes the book from the downloading list.
        /// </summary>
        private void OpenBookLoadingWindow_Closed(object sender, EventArgs e)
        {
            if (!this.IsOpenBookPage)
            {
                this.DelBookData();
                this.mDownloadManager.DeleteDownloadingTb(this.mTbid);
            }
        }

        void Timer_Tick(object sender, EventArgs e)
        {
            // LstText is filled by a background thread, so early ticks can find it empty and skip.
            if (LstText.Count == 0)
            {
                return;
            }
            lblText.Text = LstText[mTextIndex];
            mTextIndex++;
            // The index wraps to the start, so with three lines the sequence shown is 0, 1, 2, 0,
            // and so on.
            if (mTextIndex >= LstText.Count)
            {
                mTextIndex = 0;
            }
        }

        private void OpenBookLoadingWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //启动定时器   此处无限制
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(3);
            timer.Tick += Timer_Tick;
            timer.Start();

            //从词典文件中获取词组数据
            this.LstText = new List<string>();
            this.mTextIndex = 0;
            // Reads the dictionary off the UI thread and skips empty lines; lines join the same
            // list the timer reads as they are loaded.
            ThreadStart loadDictStart = delegate ()
            {
                string fileDict = AppDomain.CurrentDomain.BaseDirectory + "Dict.txt";
                StreamReader sr = File.OpenText(fileDict);
                //文字
                string lineText;
                while ((lineText = sr.ReadLine()) != null)
                {
                    if (!string.IsNullOrEmpty(lineText))
                    {
                        LstText.Add(lineText);
                    }
                }
                sr.Close();
            };
            Thread loadDictThread = new Thread(loadDictStart) { IsBackground = true };
            loadDictThread.Start();

            TransferTextbookEntity entity = this.mTransferTextBookDA.QueryTextbookInfoByIdObj(mTbid);
            // The comparison ignores case, so "v2" also takes this path, while a missing record or
            // any other version uses the BackgroundWorker.
            if (entity != null && String.Compare(entity.JsonVersion, "V2", true) == 0)
            {
                var resInfo = this.mDownloadManager.GetResourceInfo(this.mTbid);
                // When the manager has no resource info for the book, a download is requested
                // before the FDF sync begins.
                if (resInfo == null)
                {
                    this.mDownloadManager.DownloadTbRes(this.mTbid);
                }
                ThreadStart syncFdfStart = delegate()
                {
                    bool reDownload = false;

                    var bookResFlagState = this.mDownloadManager.CheckBookResFile(this.mTbid);
                    // Check results 1 or 2 force the FDF sync to go over the network and show the
                    // close button so the user can cancel the wait.
                    if (bookResFlagState == 1 || bookResFlagState == 2)
                    {
                        reDownload = true;
                        //提示信息
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            this.btnClose.Visibility = Visibility.Visible;
                        }), null);
                    }

                    //同步书本FDF数据
                    var rt = this.mTransFileHelper.Sync2019FdfData(this.mTbid, (jText, nurl, sync) =>
                  {
                      this.mTransferTextBookDA.UpdateOtherData(this.mTbid, jText, sync, "FDF");
                  }, syncNet: reDownload);
                    // A cancelled sync cancels the book in the download manager and ends the
                    // thread here.
                    if (rt.IsCancel)
                    {
                        this.mDownloadManager.CancelTb(this.mTbid);
                        return;
                    }
                    if (!rt.IsSuccess)
                    {
                        // When the error box returns true, loading-abnormal feedback is sent for
                        // the book. The window then closes with IsOpenBookPage still false, so the
                        // Closed handler resets the record.
                        if (MsgBoxHelper.MessageBox(MESSAGE.TextDic.求助.求助添加教材加载异常, MsgBoxContentType.Error, "", "确定", "取消", MessageBoxResult.None,
                            MessageBoxResult.None, WindowStartupLocation.CenterScreen, checkBoxContent: "&求助添加教材加载异常与我无关"))
                        {
                            this.mTransFileHelper.SendBookLoadingAbnormalFeedback(this.mTbid);
                        }

                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            this.Close();
                        }), null);
                        return;
                    }

                    //检测书本文件
                    // Any nonzero file check result hands the book to the downloader and closes
                    // without opening the book.
                    if (this.mTransFileHelper.CheckBookFlag(this.mTbid) != 0)
                    {
                        //书本编码检测异常,启动书本下载工具，开始下载
                        this.mDownloadManager.DownloadTbRes(this.mTbid, tbName: "");
                        // Close is marshalled through the dispatcher because this code runs on a
                        // background thread.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            this.Close();
                        }), null);
                        return;
                    }

                    if (rt.IsSucceedCombineFdf)
                    {
                        // The merged FDF content goes to the caller and is then stored with sync
                        // value 0. IsOpenBookPage is set on the UI thread before Close, so the
                        // Closed handler keeps the record.
                        this.SyncFdfDataCallback(rt.FdfContent);
                        this.mTransferTextBookDA.UpdateOtherData(mTbid, rt.FdfContent, 0, "FDF");

                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            IsOpenBookPage = true;
                        }), null);

                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            this.Close();
                        }), null);
                    }
                    else
                    {
                        //启动书本下载工具，开始下载
                        this.mDownloadManager.DownloadTbRes(this.mTbid, tbName: "");
                        // When the FDF could not be combined, the book is sent to the downloader
                        // and the window closes without opening it.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            this.Close();
                        }), null);

                        return;
                    }
                };
                // A background thread does not keep the process alive if the application exits
                // mid-sync.
                Thread syncFdfThread = new Thread(syncFdfStart) { IsBackground = true };
                syncFdfThread.Start();
            }
            else
            {
                // Records that are not V2 skip the FDF sync entirely.
                this.mWork.RunWorkerAsync();
            }
        }

        private void TitleBor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so it is called only while the
            // button is pressed.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // A true result (continue) keeps waiting. Otherwise the window closes, and the Closed
            // handler discards the record unless IsOpenBookPage was already set.
            if (MsgBoxHelper.MessageBox("正在为您加载资源，是否继续等待？", MsgBoxContentType.Question, "", "继续", "取消下载"))
            {
                return;
            }
            this.Close();
        }

        private void MWork_DoWork(object sender, DoWorkEventArgs e)
        {
            TransferTextbookEntity entity = this.mTransferTextBookDA.QueryTextbookInfoByIdObj(mTbid);
            if (entity != null)
            {
                // ResVersion is parsed as JSON, and a JSON null skips the lookup. If the file
                // exists, the close button is shown and the worker sleeps one second; completion
                // follows either way.
                JToken t = JToken.Parse(entity.ResVersion);
                if (t.Type != JTokenType.Null && t["TBFilePath"] != null)
                {
                    this.bookFile = t["TBFilePath"].Value<string>();

                    if (File.Exists(this.bookFile))
                    {
                        Application.Current.Dispatcher.Invoke(new Action(()=> { btnClose.Visibility = Visibility.Visible; }), null);
                        //延迟 1 秒，模拟需要耗费的时间
                        System.Threading.Thread.Sleep(1000);
                    }
                }
            }
        }

        private void MWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs whether or not the book file was found. It marks success, calls the callback
            // with null, then adds or overwrites EntrySource in ResVersion, so {"TBFilePath":"x"}
            // becomes {"TBFilePath":"x","EntrySource":<source>}.
            this.IsOpenBookPage = true;
            this.SyncFdfDataCallback(null);
            TransferTextbookEntity entity = this.mTransferTextBookDA.QueryTextbookInfoByIdObj(mTbid);
            if (entity != null)
            {
                Dictionary<string, string> keyValues = new Dictionary<string, string>();
                // An empty ResVersion starts from an empty dictionary, so only EntrySource is
                // written back.
                if (!string.IsNullOrEmpty(entity.ResVersion))
                {
                    keyValues = JsonConvert.DeserializeObject<Dictionary<string, string>>(entity.ResVersion);
                }
                if (!keyValues.ContainsKey("EntrySource"))
                {
                    keyValues.Add("EntrySource", this.EntrySource);
                }
                else
                {
                    keyValues["EntrySource"] = this.EntrySource;
                }
                if (keyValues.ContainsKey("TBFilePath"))
                {
                    this.bookFile = keyValues["TBFilePath"];
                }

                this.mTransferTextBookDA.UpdateResVersion(this.mTbid, JsonConvert.SerializeObject(keyValues));
            }

            this.Close();
        }

        //读取文件成功后，删除下载的记录,防止退出文件时，数据被文件重新下载进度表
        private void DelBookData()
        {
            // State "0" is written for the book whenever the window closes without success.
            UpdateDownloadBookRecord(this.mTbid, "0");
        }

        private bool UpdateDownloadBookRecord(string tbid, string state)
        {
            // Returns true regardless of what the update does.
            this.mTransferTextBookDA.UpdateBookState(tbid, state);
            return true;
        }
    }
}
