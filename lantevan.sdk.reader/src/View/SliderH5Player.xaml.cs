/*
 * A window that hosts a CEF browser inside host1 and opens a start URL. The constructor registers
 * the close hooks, builds the browser and attaches its load events. A finished or failed load
 * raises WhenContentLoadedHandler, and ESC inside the page raises ESCCloseHandler on the UI
 * thread. On closing, the browser is hidden and Win7 touch handling is released. After closing,
 * the browser is disposed after a delay, and its Disposed event deletes the temporary files in the
 * background. Those are the CharactersFilePath files when that property is set, and otherwise the
 * local start URL's directory.
 */
using SELMELIO.Logs;
using SELMELIO.Threading;
using lantevan.sdk.utility;
using lantevan.sdk.utility.Common;
using lantevan.sdk.utility.View;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// H5播放器
    /// </summary>
    public partial class SliderH5Player : SDKBaseWindow
    { 

        #region 事件

        /// <summary>
        /// esc关闭
        /// </summary>
        public EventHandler ESCCloseHandler;

        /// <summary>
        /// 内容加载完毕
        /// </summary>
        public EventHandler WhenContentLoadedHandler;


        #endregion

        #region 属性
        /// <summary>
        /// 临时数据文件夹目录
        /// </summary>
        public string DataFolderPath { get; set; }
        /// <summary>
        /// 人物临时文件地址
        /// </summary>
        public Dictionary<string, List<string>> CharactersFilePath { get; set; }
        #endregion

        #region 字段
        /// <summary>
        /// 初始打开地址
        /// </summary>
        private string mStarturl;
        /// <summary>
        /// win7处理类
        /// </summary>
        private Win7Helper win7Helper;
        #endregion
        /// <summary>
        /// Created in InitCefBrowser and disposed by ClosedMethod. Its Disposed event triggers the
        /// temp-file cleanup.
        /// </summary>
        private CefWebBrowser cefBrowser;

        /// <summary>
        /// requestHandler may be null and is passed straight to the browser.
        /// </summary>
        public SliderH5Player(string strUrl,string strTitle,CefRequestHandler requestHandler = null)
        {
            //初始化组件
            this.InitializeComponent();
            //设置关闭后执行
            this.ExcuteMethodOnClosed += ClosedMethod;
            //设置关闭前执行 － 用户决定不关闭时不会执行
            this.ExcuteMethodOnClosing += ClosingMethod;
            //初始化地址
            mStarturl = strUrl;
            //CEF初始化
            InitCefBrowser(requestHandler);
            //加载绑定
            cefBrowser.LoadEnd -= new EventHandler<LoadEndEventArgs>(CefBrowser_LoadEnd);
            // Removing each handler before adding it keeps every load handler attached at most
            // once.
            cefBrowser.LoadEnd += new EventHandler<LoadEndEventArgs>(CefBrowser_LoadEnd);
            cefBrowser.LoadError -= new EventHandler<LoadErrorEventArgs>(CefBrowser_LoadError);
            cefBrowser.LoadError += new EventHandler<LoadErrorEventArgs>(CefBrowser_LoadError);
            cefBrowser.LoadStarted -= new EventHandler<LoadStartEventArgs>(CefBrowser_LoadStarted);
            cefBrowser.LoadingStateChange -= new EventHandler<LoadingStateChangeEventArgs>(CefBrowser_LoadingStateChange);
            cefBrowser.LoadStarted += new EventHandler<LoadStartEventArgs>(CefBrowser_LoadStarted);
            cefBrowser.LoadingStateChange += new EventHandler<LoadingStateChangeEventArgs>(CefBrowser_LoadingStateChange);
        }

        /// <summary>
        /// cef初始化
        /// </summary>
        /// <param name="requestHandler"></param>
        private void InitCefBrowser(CefRequestHandler requestHandler = null)
        {
            // Any exception while building the browser is swallowed here without logging.
            try
            {
                //CEF初始化
                cefBrowser = new CefWebBrowser();
                ////注册下载请求处理器，处理下载过程
                cefBrowser.RequestHandler = requestHandler;
                //宿主Host添加cef浏览器控件
                host1.Child = cefBrowser;

                //指定外部开始地址
                cefBrowser.StartUrl = mStarturl;
                //界面关闭时要将此标志收回
                cefBrowser.IsAllowBrowerBackForworad = true;
                // Returns true only for URLs containing "calvenix.html". What true does is decided
                // by the browser control.
                cefBrowser.OnBeforeBrowseCallBack = OnBeforeBrowse;
                //摧毁事件
                cefBrowser.Disposed -= CefBrowser_Disposed;
                // Disposal triggers CefBrowser_Disposed, which deletes the temporary files.
                cefBrowser.Disposed += CefBrowser_Disposed;
                //全部按键事件
                cefBrowser.CefKeyboardHandler -= cefBrowserKeyboardHandler;
                cefBrowser.CefKeyboardHandler += cefBrowserKeyboardHandler;
                // This must run after cefBrowser exists, because it installs the browser's
                // MapTouchToMouse callback.
                HoookTouchToMouse(mStarturl);
            }
            catch
            {

            }
        }

        /// <summary>
        /// 键盘事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cefBrowserKeyboardHandler(object sender, CefKeyboradEvent e)
        {
            // Dispatcher.Invoke raises ESCCloseHandler on the window's dispatcher thread, whatever
            // thread delivered the key. Both the sender and the args are null.
            if (e.CefKeyEvent.WindowsKeyCode == (int)KeyboardCode.VKESCAPE)//如果是ESC
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ESCCloseHandler?.Invoke(null, null);
                }));
            }
        }

        /// <summary>
        /// 触摸转鼠标事件
        /// </summary>
        /// <param name="strUrl"></param>
        private void HoookTouchToMouse(string strUrl)
        {
            try
            {
                strUrl = strUrl ?? string.Empty;
                // A null or blank URL leaves MapTouchToMouse unset.
                if (string.IsNullOrWhiteSpace(strUrl))
                {
                    return;
                }
                bool touchToMouseFlg = false;
                //如果不是网络地址，那么需要进行判断，是否是视频+swf的播放器。如果是需要删除触摸转鼠标事件。如果不删除，那么图形无法点击。
                if (!strUrl.StartsWith("http://", StringComparison.CurrentCultureIgnoreCase) && !strUrl.StartsWith("https://", StringComparison.CurrentCultureIgnoreCase) && !strUrl.StartsWith("file:///", StringComparison.CurrentCultureIgnoreCase))
                {
                    //判断story.html,story.swf是否存在。
                    string strHtmlUrl = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strUrl), "story.html");
                    string strSwfUrl = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strUrl), "story.swf");
                    if (File.Exists(strHtmlUrl) && File.Exists(strSwfUrl))
                    {
                        touchToMouseFlg = true;
                    }
                }
                //环境判断
                cefBrowser.MapTouchToMouse = new MapTouchToMouse(url =>
                {
                    if (!string.IsNullOrEmpty(url))
                    {
                        if (url.EndsWith("story.html", StringComparison.CurrentCultureIgnoreCase) || url.EndsWith("story_html5.html", StringComparison.CurrentCultureIgnoreCase))//如果是电子书的播放页面
                        {
                            return true;
                        }
                    }
                    //上面是电子白板环境
                    if (touchToMouseFlg)//如果是H5讲故事的播放方式
                    {
                        return true;
                    }
                    return false;
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("H5播放器触摸转换鼠标事件失败。" + ex);
            }
        }

        /// <summary>
        /// CEF加载状态变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CefBrowser_LoadingStateChange(object sender, LoadingStateChangeEventArgs e)
        {
            LogHelper.Instance.Debug("H5加载状态变化");
        }
        /// <summary>
        /// cef加载开始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CefBrowser_LoadStarted(object sender, LoadStartEventArgs e)
        {
            LogHelper.Instance.Debug("H5开始加载.");
        }
        /// <summary>
        /// cef加载错误
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CefBrowser_LoadError(object sender, LoadErrorEventArgs e)
        {
            try
            {
                LogHelper.Instance.Error($"H5加载失败.[{e.ErrorCode}][{e.ErrorText}][{e.FailedUrl}]");
                // Subscribers are signalled on a failed load as on a finished one. Here the
                // handler is not marshalled onto the UI thread.
                WhenContentLoadedHandler?.Invoke(this, null);
            }
            catch (Exception ex)
            {

                LogHelper.Instance.Error(ex);
            }
        }
        /// <summary>
        /// cef加载结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CefBrowser_LoadEnd(object sender, LoadEndEventArgs e)
        {
            try
            {
                LogHelper.Instance.Debug($"H5加载完成.[{e.HttpStatusCode}]");
                // The resize notice is sent only once the browser and its underlying Browser
                // exist. The content-loaded handler then runs on the UI thread.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    //通知浏览器大小变化
                    if (cefBrowser != null && cefBrowser.Created && cefBrowser.Enabled && cefBrowser.Browser != null)
                    {
                        cefBrowser.Browser.GetHost().NotifyMoveOrResizeStarted();
                    }
                    WhenContentLoadedHandler?.Invoke(this, null);
                }));
                //设置焦点
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                {
                    try
                    {
                        cefBrowser.Browser?.GetHost()?.SetFocus(true);
                    }
                    catch
                    {
                    }
                }));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }
        /// <summary>
        /// 摧毁事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        bool isDel = false;
        private void CefBrowser_Disposed(object sender, EventArgs e)
        {
            if (isDel)
            {
                return;
            }
            isDel = true;
            //消除临时文件
            //删除文件算一个独立的进程
            TaskEx.Run(() =>
            {
                try
                {
                    // The cleanup runs on a background task after a 50 ms wait.
                    System.Threading.Thread.Sleep(50);

                    if (this.CharactersFilePath == null)
                    {
                        if (mStarturl.StartsWith("file:///", StringComparison.CurrentCultureIgnoreCase) || mStarturl.StartsWith("http://", StringComparison.CurrentCultureIgnoreCase) || mStarturl.StartsWith("https://", StringComparison.CurrentCultureIgnoreCase))
                        {
                            return;
                        }
                        string strStartPath = System.IO.Path.GetDirectoryName(mStarturl);
                        if (System.IO.Directory.Exists(strStartPath))
                        {
                            SELMELIO.LantevanUtility.UtilityHelper.DelDirFiles(strStartPath);
                            System.IO.Directory.Delete(strStartPath);
                        }
                    }
                    else
                    {
                        //删除文件即可
                        foreach (var charFilesPath in this.CharactersFilePath)
                        {
                            // The first file that fails to delete ends the loop through the catch,
                            // so the remaining files stay.
                            foreach (string charfilePath in charFilesPath.Value)
                            {
                                System.IO.File.Delete(charfilePath);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error(ex.ToString());
                }
            });
        }
        /// <summary>
        /// 处理页面跳转
        /// </summary>
        /// <param name="strUrl"></param>
        /// <returns></returns>
        private bool OnBeforeBrowse(string strUrl)
        {
            // The match is case-sensitive and anywhere in the URL. What the result does is decided
            // by the browser control.
            if (strUrl.Contains("calvenix.html"))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Window_Closed runs the same disposal path as the ExcuteMethodOnClosed hook.
            ClosedMethod();
        }
        /// <summary>
        /// 关闭方法
        /// </summary>
        private void ClosedMethod()
        {
            //当完全关闭，页面执行动作不能取消
            //执行先关闭浏览器
            //要删除文件算一个独立的进程
            TaskEx.Run(() =>
            {
                // After a 500 ms wait, disposal runs on the UI thread. It is skipped when the
                // browser or its underlying Browser was never created.
                Thread.Sleep(500);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        if (cefBrowser == null || cefBrowser.Browser == null)
                        {
                            return;
                        }
                        cefBrowser?.Dispose();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Instance.Error(ex.ToString());
                    }
                }));
            });
        }
        /// <summary>
        /// 关闭前方法
        /// </summary>
        private void ClosingMethod()
        {
            try
            {
                //关闭前赦免浏览器的可视状态
                this.cefBrowser.Visible = false;
                //恢复Win7使用WPF接手WM_TOUCH消息。提供场合，切换到其他程序，恢复win7的触摸功能不受该程序影响
                this.win7Helper?.SetEnableWPFTabletSupportOrNo(false);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 窗口初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            //win7处理类
            win7Helper = new Win7Helper(this);

            //设置成使用WPF处理Win7的WM_TOUCH消息的关键方法
            //请注意：需要在这里使用，如果需要实时动态切换是否使用，随意切换窗口，在切换窗口时调用该方法关闭对win7触摸的接管即可
            //说明：防止视频播放导致视频全屏，使WPF的子窗口失去鼠标消息响应（窗口切换时才能响应）
            win7Helper.SetEnableWPFTabletSupportOrNo(true);
        }
    }
}
