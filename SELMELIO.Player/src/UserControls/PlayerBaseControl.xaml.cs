/*
 * Hosts a Chromium browser that plays a resource, with a toolbar offering close, minimize and
 * keyboard buttons. On Loaded it finds the owner window and adjusts the toolbar. For resources
 * whose upload source is "eci", it then runs background preparation and starts a two-second timer.
 * The timer polls GetYzConvertStateCallback with ResId until the state says finished or failed,
 * then loads a local page_index.htm or closes the player. After each page load it injects
 * JavaScript whose window functions forward calls to native code through window.jscallnative,
 * which reaches the XCMessageHandler registered on the browser's message router.
 */
using SELMELIO.Models;
using SELMELIO.ResourceDownload;
using SELMELIO.Windows;
using SELMELIO.Logs;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;
using System.Timers;

namespace SELMELIO.Player.Players.UserControls
{
    /// <summary>
    /// Chromium浏览器资源播放控件的公共基础类
    /// </summary>
    public partial class PlayerBaseControl : UserControl
    {
        /// <summary>
        /// Set in Loaded from Window.GetWindow and null when the control is not inside a window,
        /// which is why every use checks for null.
        /// </summary>
        public Window mOwnerWin;
        /// <summary>
        /// A System.Timers.Timer, so Elapsed runs on a thread-pool thread and all UI work in its
        /// handler goes through Dispatcher.BeginInvoke.
        /// </summary>
        private Timer mConvertTimer;
        //资源播放前置URL
        public string mIndexUrl;
        //易子解析完成与否标志
        public bool YzConvertFinish;
        /// <summary>
        /// Taken only around the timer handler's read of YzConvertFinish.
        /// </summary>
        private object objLock;
        //标识控件是否显示关闭
        public bool mShowClose;
        //标识控件是否显示最小化
        public bool mShowMinimize;

        /// <summary>
        /// Invoked from the timer thread with ResId on every tick. A model whose Finished is "2" or
        /// "3" ends polling, while a null result or any other value leaves the timer running for
        /// the next tick.
        /// </summary>
        public Func<string, YZPageModel> GetYzConvertStateCallback { get; set; }

        //资源内容URL
        public string mContentUrl;
        //工具栏是否已初始化
        public bool mInitCtrl;

        /// <summary>
        /// 加载等待控件 (the toolbar's)
        /// </summary>
        public FrameworkElement LoadingControl
        {
            // The same element as PlayerToolBar.LoadingControl, so hiding or showing one hides or
            // shows the other, and it is null when there is no toolbar.
            get { return PlayerToolBar == null ? null : PlayerToolBar.LoadingControl; }
        }

        /// <summary>
        /// Takes the player's browser and opens the address in it.
        /// </summary>
        protected void InitCefBrowser(CefWebBrowser browser, CefWindowsFormsHost host, string url, string resourcesDirectory)
        {
            // Loaded skips all browser and toolbar wiring while CefBrowser is null, so this has to
            // run before the control is loaded.
            this.CefBrowser = browser;
            if (!string.IsNullOrEmpty(resourcesDirectory))
            {
                // A null or empty directory keeps whatever resources path the browser already had.
                browser.ResourcesDirectoryPath = resourcesDirectory;
            }
            browser.Load(url);
        }

        /// <summary>
        /// 易子转码工具返回
        /// </summary>
        public string ResId { get; set; }

        /// <summary>
        /// 工具栏
        /// </summary>
        public static readonly DependencyProperty PlayerToolBarProperty =
            DependencyProperty.Register("PlayerToolBar", typeof(PlayerToolBarControl), typeof(PlayerBaseControl), new FrameworkPropertyMetadata(null)
            );
        public PlayerToolBarControl PlayerToolBar
        {
            get { return (PlayerToolBarControl)GetValue(PlayerToolBarProperty); }
            set { SetValue(PlayerToolBarProperty, value); }
        }

        /// <summary>
        /// 内容控件
        /// </summary>
        public static readonly DependencyProperty CefBrowserProperty =
            DependencyProperty.Register("CefBrowser", typeof(CefWebBrowser), typeof(PlayerBaseControl), new FrameworkPropertyMetadata(null)
            );
        public CefWebBrowser CefBrowser
        {
            get { return (CefWebBrowser)GetValue(CefBrowserProperty); }
            set { SetValue(CefBrowserProperty, value); }
        }

        /// <summary>
        /// 关闭回调
        /// </summary>
        public Action CloseCallback { get; set; }

        /// <summary>
        /// The timer is created disabled and only StartCheckConvertStatus turns it on.
        /// </summary>
        public PlayerBaseControl()
        {
            objLock = new object();

            //设置2秒检查一次
            int nTimeOut = 1000 * 2;

            mConvertTimer = new Timer(nTimeOut);
            mConvertTimer.Enabled = false;

            // AutoReset keeps its default of true, so Elapsed repeats every 2000 ms until Enabled
            // is set to false.
            mConvertTimer.Elapsed += MConvertTimer_Elapsed;

            this.Loaded += PlayerBaseControl_Loaded;
            this.Unloaded += PlayerBaseControl_Unloaded;
        }

        /// <summary>
        /// Any exception from the awaited preparation, including one from the Task.Run body, is
        /// caught here and logged instead of escaping the async void handler.
        /// </summary>
        private async void PlayerBaseControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                mOwnerWin = Window.GetWindow(this);
                InitToolBar();
                // The image viewer has no browser and no player toolbar.
                if (this.CefBrowser == null || this.PlayerToolBar == null)
                {
                    return;
                }

                //是否是易子资源
                if (string.Equals(this.PlayerToolBar.mResource.UploadSource, "eci", StringComparison.OrdinalIgnoreCase))
                {
                    var result = await this.GetYZData();
                    // A false result leaves the browser handlers and toolbar events unwired. The
                    // base GetYZData always returns true unless it throws.
                    if (result == false)
                    {
                        return;
                    }
                    // Polling begins only after the background preparation has finished.
                    StartCheckConvertStatus();
                }
                this.CefBrowser.LivesInRenderProcess = true;
                this.CefBrowser.NativeBrowser.MessageRouter.AddHandler(new XCMessageHandler(this), false);
                // LoadEnd fires for every load, including the later load of page_index.htm, so the
                // bridge script is injected again each time.
                this.CefBrowser.LoadEnd += CefBrowser_LoadEnd;
                this.CefBrowser.LoadError += CefBrowser_LoadError;

                //小工具栏事件设置
                this.PlayerToolBar.CloseClick += PlayerToolBar_CloseClick;
                this.PlayerToolBar.MinimizedClick += PlayerToolBar_MinimizedClick;
                this.PlayerToolBar.KeybordClick += PlayerToolBar_KeyboarClick;
            }
            catch (Exception err)
            {
                LogHelper.Instance.Error("PlayerBaseControl_Loaded:" + err.Message);
            }

        }

        /// <summary>
        /// 初始化资源播放工具栏
        /// </summary>
        protected virtual void InitToolBar()
        {
            if (!mShowMinimize)
            {
                PlayerToolBar.MinimizedVisibility = Visibility.Collapsed;
            }
            if (!mShowClose)
            {
                PlayerToolBar.CloseVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 获取易子转码信息
        /// </summary>
        /// <returns></returns>
        protected virtual Task<bool> GetYZData()
        {
            // Captured on the UI thread because reading a dependency property from the Task.Run
            // worker thread would throw.
            var toolBar = this.PlayerToolBar;
            //修正假死问题
            toolBar.LoadingControl.Visibility = Visibility.Visible;
            this.LoadingControl.Visibility = Visibility.Visible;
            return Task.Run(() =>
            {
                this.YzConvertFinish = false;
                //先清理一下P目录，清理过久远的，防止误删
                var pDirectory = $"{SELMELIO.OSPlatform.SystemPath.UserDataDirecotry}/P";
                var pDir = new DirectoryInfo(pDirectory);
                if (pDir.Exists)
                {
                    foreach (var fileSystem in pDir.GetFileSystemInfos())
                    {
                        // Only dates are compared and times are ignored. If today is day 10, the
                        // cutoff is day 7: an entry last accessed on day 6 is deleted, while one
                        // accessed on day 7 is kept.
                        if (DateTime.Now.Date.AddDays(-3) > fileSystem.LastAccessTime.Date)
                        {
                            // A failed deletion is logged and the loop goes on to the next entry.
                            try
                            {
                                if (fileSystem is DirectoryInfo)
                                {
                                    Directory.Delete(fileSystem.FullName, true);
                                }
                                else
                                {
                                    File.Delete(fileSystem.FullName);
                                }
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Instance.Error($"回收P文件夹文件失败，失败原因:{ex.Message}");
                            }
                        }
                    }
                }

                //设置资源访问信息
                toolBar.YZSetProjAccessInfo();

                //有些易子资源不存在备课包. 如理科 ，会导致收藏、发送备授课包时必须重新下载
                var jsPath = $"{SELMELIO.OSPlatform.SystemPath.IndexJSDirectory}/page_index.js";
                // When the script is missing, the download is started and YzConvertFinish is left
                // false. Otherwise the flag takes the result of YZMakeIndex.
                if (File.Exists(jsPath) == false)
                {
                    DownloadJs();
                }
                else
                {
                    YzConvertFinish = toolBar.YZMakeIndex();
                }

                return true;
            });
        }

        /// <summary>
        /// Detaches the load handlers and clears the toolbar plugins. The toolbar click handlers
        /// and the message handler added in Loaded stay attached.
        /// </summary>
        private void PlayerBaseControl_Unloaded(object sender, RoutedEventArgs e)
        {
            //播放结束清理工具条上插件
            if (this.PlayerToolBar != null)
            {
                this.PlayerToolBar.ClearPlugin();
            }
            //清理播放资源、文件

            // The image viewer has no browser.
            if (this.CefBrowser != null)
            {
                this.CefBrowser.LoadEnd -= CefBrowser_LoadEnd;
                this.CefBrowser.LoadError -= CefBrowser_LoadError;
            }
            // 清理js脚本和js依赖
            JavascriptExecuter.Clear();
        }

        /// <summary>
        /// Hides both loading indicators, installs the JavaScript bridge in the frame that finished
        /// loading, and then clears the toolbar plugins.
        /// </summary>
        protected virtual void CefBrowser_LoadEnd(object sender, LoadEndEventArgs e)
        {
            if (this.LoadingControl != null)
            {
                this.LoadingControl.Visibility = Visibility.Hidden;
            }
            if (this.PlayerToolBar.LoadingControl != null)
            {
                this.PlayerToolBar.LoadingControl.Visibility = Visibility.Hidden;
            }
            // jsnativefun wraps window.jscallnative in a Promise. It sends the name, the type
            // 'callByName' and JSON.stringify of the arguments object, then resolves with whatever
            // the native side passes back. For example, window.SetPageCount(5) sends name
            // 'SetPageCount' with param '{"0":5}'.
            string jsCode = "var jsnativefun=function(name,args){var promise=new Promise(function(resource,reject){window.jscallnative({name:name,type:'callByName',param:JSON.stringify(args)},function(arg){resource(arg);});});return promise;};" +
                   "window.jshandshake = function(versionInfo){return jsnativefun('jshandshake',arguments);};" +
                   "window.jsIdeanoteAnno = function(toolType){return jsnativefun('jsIdeanoteAnno',arguments);};" +
                   "window.jsrqidManager = function(rqid,result){return jsnativefun('jsrqidManager',arguments);};" +
                   "window.jsrequestStudentList=function(){return jsnativefun('jsrequestStudentList',arguments);};" +
                   "window.jssendStudent = function(name, id){return jsnativefun('jssendStudent',arguments);};" +
                   "window.jssendmmzt = function(classname, mmzt, skLink, pptPage){return jsnativefun('jssendmmzt',arguments);};" +
                   "window.jssetOpenStatus = function(status){return jsnativefun('jssetOpenStatus',arguments);};" +
                   "window.getFileNameCallBack = function(name){return jsnativefun('getFileNameCallBack',arguments);};" +
                   "window.GGBSave = function(ggbBase64, pngBase64){return jsnativefun('GGBSave',arguments);};" +
                   "window.LantevanSubjectSave = function(jsonData){return jsnativefun('LantevanSubjectSave',arguments);};" +
                   "window.getSignaurl = function(url){return jsnativefun('getSignaurl',arguments);};" +
                   "window.getGroupSingaurl = function(url){return jsnativefun('getGroupSingaurl',arguments);};" +
                   "window.groupSign = function(url){return jsnativefun('groupSign',arguments);};" +
                   "window.SetPageCount=function(nPageCount){return jsnativefun('SetPageCount',arguments);};" +
                   "window.jsSaveImg=function(args){return jsnativefun('jsSaveImg',arguments);};" +
                   "window.JsSaveTxt_func=function(txtbase64){return jsnativefun('JsSaveTxt_func',arguments);};" +
                   "window.SEND_FUNC=function(data){return jsnativefun('SEND_FUNC',arguments);};";
            // Runs only in e.Frame, so only the frame that raised LoadEnd gets these functions.
            e.Frame.ExecuteJavaScriptAsync(jsCode);
            this.PlayerToolBar.ClearPlugin();
        }

        /// <summary>
        /// Only hides the loading indicators; there is no retry and no message to the user.
        /// </summary>
        protected virtual void CefBrowser_LoadError(object sender, LoadErrorEventArgs e)
        {
            if (this.LoadingControl != null)
            {
                this.LoadingControl.Visibility = Visibility.Hidden;
            }
            if (this.PlayerToolBar.LoadingControl != null)
            {
                this.PlayerToolBar.LoadingControl.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// A set CloseCallback takes precedence. Otherwise the control collapses, and the owner
        /// window is hidden only when it is maximized, so a normal-state owner stays visible.
        /// </summary>
        private void PlayerToolBar_CloseClick(object sender, EventArgs e)
        {
            if (CloseCallback != null)
            {
                CloseCallback();
            }
            else
            {
                this.Visibility = Visibility.Collapsed;
                if (mOwnerWin != null)
                {
                    if (mOwnerWin.WindowState == WindowState.Maximized)
                    {
                        mOwnerWin.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        private void PlayerToolBar_MinimizedClick(object sender, EventArgs e)
        {
            if (mOwnerWin != null)
            {
                mOwnerWin.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Sends Win+R and then Win+D as synthetic key events. For each pair, both keys are pressed
        /// and then both are released, which opens the Run dialog and then shows the desktop.
        /// </summary>
        private void PlayerToolBar_KeyboarClick(object sender, EventArgs e)
        {
            // WIN+R.
            const int VK_LWIN = 0x5B;		  //左windows键
            const int VK_R = 0x52;				//R键
            // WIN+D.
            const int VK_D = 0x44;              // D键
            Player.BindPinvoke.KeyboardHandler.keybd_event(VK_LWIN, 0, 0, IntPtr.Zero);
            Player.BindPinvoke.KeyboardHandler.keybd_event(VK_R, 0, 0, IntPtr.Zero);
            Player.BindPinvoke.KeyboardHandler.keybd_event(VK_LWIN, 0, Player.BindPinvoke.KeyboardHandler.KEYEVENDTF_KEYUP, IntPtr.Zero);
            Player.BindPinvoke.KeyboardHandler.keybd_event(VK_R, 0, Player.BindPinvoke.KeyboardHandler.KEYEVENDTF_KEYUP, IntPtr.Zero);


            Player.BindPinvoke.KeyboardHandler.keybd_event(VK_LWIN, 0, 0, IntPtr.Zero);
            Player.BindPinvoke.KeyboardHandler.keybd_event(VK_D, 0, 0, IntPtr.Zero);
            Player.BindPinvoke.KeyboardHandler.keybd_event(VK_LWIN, 0, Player.BindPinvoke.KeyboardHandler.KEYEVENDTF_KEYUP, IntPtr.Zero);
            Player.BindPinvoke.KeyboardHandler.keybd_event(VK_D, 0, Player.BindPinvoke.KeyboardHandler.KEYEVENDTF_KEYUP, IntPtr.Zero);
        }

        /// <summary>
        /// Does nothing when mOwnerWin is null. The show command "显示" is matched
        /// case-insensitively, the hide command "隐藏" must match exactly, and any other string is
        /// ignored.
        /// </summary>
        public virtual void SwitchMessages(string msg)
        {
            if (mOwnerWin != null)
            {
                if (string.Equals(msg, "显示", StringComparison.OrdinalIgnoreCase))
                {
                    mOwnerWin.Visibility = Visibility.Visible;
                    mOwnerWin.WindowState = WindowState.Normal;
                    // Setting Topmost to true and then straight back to false brings the window to
                    // the front without leaving it pinned above other windows.
                    mOwnerWin.Topmost = true;
                    mOwnerWin.Topmost = false;
                    mOwnerWin.Activate();

                    this.Visibility = Visibility.Visible;
                }
                else if (msg == "隐藏")
                {
                    mOwnerWin.Visibility = Visibility.Hidden;
                    this.Visibility = Visibility.Collapsed;
                }
            }
        }

        #region 易子模型控件相关函数
        /// <summary>
        /// These are empty in the base control, and subclasses override them to act on the matching
        /// page calls.
        /// </summary>
        public virtual void GGBSave(string ggbBase64, string pngBase64)
        {
        }

        public virtual void LantevanSubjectSave(string jsonData)
        {
        }

        public virtual void GetSignaurl(string url)
        {

        }

        public virtual void SetPageCount(int nPageCount)
        {
        }
        #endregion

        #region 转码检查相关函数
        /// <summary>
        /// Resets YzConvertFinish to false before enabling the timer, so the next ticks poll the
        /// conversion state. Any exception is logged.
        /// </summary>
        public void StartCheckConvertStatus()
        {
            try
            {
                YzConvertFinish = false;

                mConvertTimer.Enabled = true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("[PlayerBaseControl]StartCheckConvertStatus Err:" + ex.Message);
            }
        }

        private void MConvertTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // The lock covers only this check. Later writes to the flag in this handler happen
                // outside it.
                lock (objLock)
                {
                    if (YzConvertFinish == true)
                    {
                        mConvertTimer.Enabled = false;
                        return;
                    }
                }

                if (GetYzConvertStateCallback != null)
                {
                    YZPageModel pModel = GetYzConvertStateCallback(ResId);
                    if (pModel != null)
                    {
                        // Failure: polling stops, then a toast and CloseCallback run on the UI
                        // thread. If no callback is set, only the toast appears.
                        if (pModel.Finished == "3")
                        {
                            //如果转换失败
                            YzConvertFinish = true;

                            mConvertTimer.Enabled = false;

                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MsgToast.Show("资源打开失败，没有索引文件");

                                //移除播放器
                                if (CloseCallback != null)
                                {
                                    CloseCallback();
                                }
                            }));

                        }
                        else if (pModel.Finished == "2")
                        {
                            YzConvertFinish = true;
                            mConvertTimer.Enabled = false;

                            // Ordinal, case-sensitive match. For example, with ResId "abc" and
                            // ResName "x" the page is {UserDataDirecotry}/P/abc[x]/page_index.htm,
                            // inside the same P directory that GetYZData prunes.
                            if (string.Equals(pModel.ResPath, "P") == true)
                            {
                                //如果转换成功，查找上传成功后的保存目录
                                var path = $"{SELMELIO.OSPlatform.SystemPath.UserDataDirecotry}/{pModel.ResPath}/{ResId}[{pModel.ResName}]";

                                mIndexUrl = $"{path}/page_index.htm";

                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // Points the browser at the directory where page_index.js is
                                    // kept or unzipped, before loading the index page.
                                    CefBrowser.ResourcesDirectoryPath = SELMELIO.OSPlatform.SystemPath.IndexJSDirectory;
                                    CefBrowser.Load(mIndexUrl);
                                }));
                            }
                            else
                            {
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MsgToast.Show("资源打开失败，没有索引文件");

                                    //移除播放器
                                    if (CloseCallback != null)
                                    {
                                        CloseCallback();
                                    }
                                }));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("[PlayerBaseControl]MConvertTimer_Elapsed Err:" + ex.Message);
            }
        }


        /// <summary>
        /// Only disables the timer and leaves YzConvertFinish unchanged.
        /// </summary>
        public void StopCheckConvertStatus()
        {
            mConvertTimer.Enabled = false;
        }
        #endregion

        /// <summary>
        /// Downloads page_index.zip from the configured address into the user data directory, using
        /// the same URL for the primary and the backup source. The downloadtimeout value is
        /// multiplied by 60000, so a value of 5 becomes 300000.
        /// </summary>
        private void DownloadJs()
        {
            var downloadAddress = ConfigurationSources.Environment.downloadAddress;
            var indexZipUrl = $"{downloadAddress}page_index.zip";
            var et = new FileDownload();
            var mIndexZipPath = $"{SELMELIO.OSPlatform.SystemPath.UserDataDirecotry}/page_index.zip";
            var backUpIndexUrl = $"{downloadAddress}page_index.zip";
            int nTimeMinute = ConfigurationSources.Environment.downloadtimeout;

            et.Download(ref indexZipUrl, mIndexZipPath, backUpIndexUrl, (IsCompleted, IsCanccled, nTotalLen, nCompletedLen, nDownLBytes, sCurrFileName) =>
             {
                 // Only a completed download is unzipped into IndexJSDirectory, after which the
                 // zip is deleted. An exception from either step is caught and not logged.
                 if (IsCompleted == true)
                 {
                     try
                     {
                         ResourceDownload.UnzipHelper u = new ResourceDownload.UnzipHelper(mIndexZipPath, false);
                         u.Unzip($"{SELMELIO.OSPlatform.SystemPath.IndexJSDirectory}");
                         File.Delete(mIndexZipPath);
                     }
                     catch (Exception ex)
                     {
                     }
                 }
             }
            , 60 * 1000 * nTimeMinute);
        }
    }
}
