/*
 * Hosts an H5 page in an embedded CEF browser and bridges it to native speech evaluation. The page
 * sends WM_COPYDATA messages, which arrive through WndProcHelper. SwitchMessages splits each
 * message into a function name and parameters, then either answers with the access token or starts
 * or stops a recording. A finished recording is scored, its audio is uploaded, and both results go
 * back to the page through lantevanStop. In embedded mode every page load re-subclasses the
 * browser's child window, so mouse moves reveal a controller that a 1.5 s timer hides again.
 * Closing pauses and hides the page, and the browser is disposed 500 ms after the window closes.
 */
using SELMELIO.Logs;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.WinAPI;
using lantevan.sdk.utility;
using lantevan.sdk.utility.Common;
using lantevan.sdk.utility.View;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;
using SELMELIO.SpeechEvaluator;
using SELMELIO.SpeechEvaluator.Model;
using SELMELIO.SpeechEvaluator.Utility;

namespace lantevan.sdk.reader.View
{
    public partial class H5ViewPlayer : SDKBaseWindow
    {
        /// <summary>
        /// Static, so it is shared by every player instance; it serializes the body of
        /// ClosingMethod and the scheduling step in ClosedMethod across windows.
        /// </summary>
        private static object locker = new object();
        /// <summary>
        /// Separates the function name from its parameter block in a WM_COPYDATA string; mSepParam
        /// then separates the individual parameters inside that block.
        /// </summary>
        private const string mSepFunc = "??<*>()??";
        private const string mSepParam = "&&<*>&&";
        /// <summary>
        /// Standard Win32 message and key codes; GWL_WNDPROC is the SetWindowLong index that
        /// replaces a window procedure.
        /// </summary>
        private const int WM_COPYDATA = 0x004A;
        private const int WM_MOUSEMOVE = 0x0200;
        private const int GWL_WNDPROC = -4;
        private const int VK_ESCAPE = 0x1B;
        /// <summary>
        /// Set on the first browser disposal so the local folder cleanup is scheduled only once.
        /// </summary>
        private bool isDel;
        private string mStarturl;
        private Win7Helper win7Helper;
        private string mTitle;
        /// <summary>
        /// Created lazily by Start_HideTitleBarTimer and stopped on closing.
        /// </summary>
        private DispatcherTimer _dtHideTitleBarTimer;
        /// <summary>
        /// Tracks whether the controller is visible, so the show and hide storyboards are not
        /// restarted while already in that state.
        /// </summary>
        private bool _titlebarIsShown;
        private bool _deleteLocalFolder;
        private bool _isEmbededPlay;
        /// <summary>
        /// Engine for the recording in progress; it is replaced on each start request and cleared
        /// when its own result arrives.
        /// </summary>
        private XfEngineHelper mXfEngine;
        private RecordObject mCurSentence;
        /// <summary>
        /// Identifies which sentence mXfEngine belongs to, so a late result from an older engine
        /// does not clear a newer one.
        /// </summary>
        private Sentence mXfSentence;
        /// <summary>
        /// Path of the latest recording's wav file; the completion handler reads it to decide what
        /// to upload.
        /// </summary>
        private string voiceFilePath = string.Empty;

        /// <summary>
        /// Backs the WinState binding; with DataContext set to this window, the XAML can bind to it
        /// directly.
        /// </summary>
        public static readonly DependencyProperty WinStateProperty = DependencyProperty.Register(
           "WinState", typeof(WindowState), typeof(H5ViewPlayer), new FrameworkPropertyMetadata(default(WindowState)));

        public WindowState WinState
        {
            get { return (WindowState)GetValue(WinStateProperty); }
            set { SetValue(WinStateProperty, value); }
        }

        /// <summary>
        /// H5视图播放器
        /// </summary>
        /// <param name="strUrl"></param>
        public H5ViewPlayer(string strUrl, string strTitle, CefRequestHandler requestHandler = null, bool deleteLocalFolder = false, bool isEmbededPlay = false)
        {
            InitializeComponent();
            DataContext = this;

            _deleteLocalFolder = deleteLocalFolder;
            _isEmbededPlay = isEmbededPlay;

            InitStyle();

            if (requestHandler != null) {
                cefBrowser.RequestHandler = requestHandler;
            }

            // Removing before adding keeps the handler from being attached twice; removing a
            // handler that is not attached has no effect.
            WndProcHelper.Instance.OnMessageReceived -= Instance_OnMessageReceived;
            WndProcHelper.Instance.OnMessageReceived += Instance_OnMessageReceived;

            // The touch-to-mouse predicate must exist before StartUrl is set so that it also
            // covers the first page.
            HoookTouchToMouse(strUrl);

            cefBrowser.LoadEnd -= CefBrowser_LoadEnd;
            cefBrowser.LoadEnd += CefBrowser_LoadEnd;

            cefBrowser.LoadError -= CefBrowser_LoadError;
            cefBrowser.LoadError += CefBrowser_LoadError;
            cefBrowser.LoadStarted += CefBrowser_LoadStarted;
            cefBrowser.LoadingStateChange += CefBrowser_LoadingStateChange;

            this.ExcuteMethodOnClosed += ClosedMethod;

            this.ExcuteMethodOnClosing += ClosingMethod;

            mStarturl = strUrl;

            cefBrowser.IsAllowBrowerBackForworad = true;
            cefBrowser.StartUrl = mStarturl;

            mTitle = strTitle;

            cefBrowser.OnBeforeBrowseCallBack = OnBeforeBrowse;

            cefBrowser.Disposed -= CefBrowser_Disposed;
            cefBrowser.Disposed += CefBrowser_Disposed;

            cefBrowser.CefKeyboardHandler -= cefBrowserKeyboardHandler;
            cefBrowser.CefKeyboardHandler += cefBrowserKeyboardHandler;

            // Queued at Loaded priority so activation and focus happen after layout; Browser may
            // still be null then, hence the null-conditional calls.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action)(() =>
            {
                Activate();
                cefBrowser.Browser?.GetHost()?.SetFocus(true);
            }));
        }

        /// <summary>
        /// 初始化样式
        /// </summary>
        private void InitStyle()
        {
            // Embedded players start without close buttons; SDKBaseWindow_StateChanged toggles
            // them later as the window maximizes or restores.
            if (!_isEmbededPlay)
            {
                leftClose.Visibility = Visibility.Visible;
                rightClose.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 按键接收匹配
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cefBrowserKeyboardHandler(object sender, CefKeyboradEvent e)
        {
            // Escape goes through the same path as the close button, so in an embedded, maximized
            // window it restores the size instead of closing.
            if (e.CefKeyEvent.WindowsKeyCode == VK_ESCAPE)
            {
                BtnClose_Click(null, null);
            }
        }

        private void Instance_OnMessageReceived(object sender, WinMessageArgs e)
        {
            if (e.Message.Msg == WM_COPYDATA)
            {
                // lParam of WM_COPYDATA points to a COPYDATASTRUCT; lpData carries the whole
                // command string from the page.
                var cds = (WinApi.CopyDataStruct)Marshal.PtrToStructure(e.Message.LParam, typeof(WinApi.CopyDataStruct));
                string msg = cds.lpData;
                SwitchMessages(msg);
            }
        }

        private void SwitchMessages(string msg)
        {
            var arySpliters = new string[] { mSepFunc };
            var arySpliters2 = new string[] { mSepParam };
            // With StringSplitOptions.None empty pieces are kept, and only the first two pieces
            // are used. For example, "GushiStratRecord??<*>()??{json}" gives funcName
            // "GushiStratRecord" and parms ["{json}"], while "GushiEndRecord" alone leaves parms
            // null.
            string[] arys = msg.Split(arySpliters, StringSplitOptions.None);

            var funcName = arys[0];
            string[] parms = null;
            if (arys.Length > 1)
            {
                parms = arys[1].Split(arySpliters2, StringSplitOptions.None);
            }

            switch (funcName)
            {
                case "GushiStratRecord":
                    var content = parms[0];
                    GushiEvaluator(content);
                    break;
                case "GetAccesstoken":
                    // The token is placed inside a single-quoted JavaScript string argument of
                    // getaccesstoken.
                    cefBrowser.ExecuteJavaScript("javascript:getaccesstoken('" + CommonParamter.Instance.AccToken.Token + "');", cefBrowser.Address, 0);
                    break;
                case "GushiEndRecord":
                    EndGusiRecord();
                    break;
                // Unknown function names are ignored.
                default:
                    break;
            }
        }

        private void HoookTouchToMouse(string strUrl)
        {
            try
            {
                strUrl = strUrl ?? string.Empty;
                if (string.IsNullOrWhiteSpace(strUrl))
                {
                    return;
                }

                bool touchToMouseFlg = false;
                // http和https地址不用判断
                if (!strUrl.StartsWith("http://", StringComparison.CurrentCultureIgnoreCase) &&
                    !strUrl.StartsWith("https://", StringComparison.CurrentCultureIgnoreCase) &&
                    !strUrl.StartsWith("file:///", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Looks for both files in the folder of the local path; touch mapping is
                    // forced on only when both exist.
                    string pathHtml = Path.Combine(Path.GetDirectoryName(strUrl), "story.html");
                    string pathSWF = Path.Combine(Path.GetDirectoryName(strUrl), "story.swf");
                    // 新的点读机本地content中有这两个文件, 新的点读机要加载js
                    if (File.Exists(pathHtml) && File.Exists(pathSWF))
                    {
                        touchToMouseFlg = true;
                    }
                }

                // The browser calls this predicate with a URL. It returns true for any URL ending
                // in story.html or story_html5.html, and for every URL when touchToMouseFlg was
                // set. For example, "a/index.html" maps touch only if the local start folder held
                // both story files.
                cefBrowser.MapTouchToMouse = (url) =>
                {
                    if (!string.IsNullOrEmpty(url))
                    {
                        if (url.EndsWith("story.html", StringComparison.CurrentCultureIgnoreCase) ||
                            url.EndsWith("story_html5.html", StringComparison.CurrentCultureIgnoreCase))
                        {
                            return true;
                        }
                    }

                    if (touchToMouseFlg)
                    {
                        return true;
                    }
                    return false;
                };
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("H5播放器触摸转换鼠标事件失败。" + ex);
                return;
            }
        }

        private void CefBrowser_LoadingStateChange(object sender, LoadingStateChangeEventArgs e)
        {
            LogHelper.Instance.Debug("H5加载状态变化");
        }

        private void CefBrowser_LoadStarted(object sender, LoadStartEventArgs e)
        {
            LogHelper.Instance.Debug("H5开始加载.");
        }

        private void CefBrowser_LoadError(object sender, LoadErrorEventArgs e)
        {
            try
            {
                LogHelper.Instance.Error((string.Format("H5加载失败.[{0}][{1}][{2}]", e.ErrorCode, e.ErrorText, e.FailedUrl)));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
                return;
            }
        }

        private void CefBrowser_LoadEnd(object sender, LoadEndEventArgs e)
        {
            try
            {
                // Each load can recreate the browser's child window, so the old subclass is
                // removed before the window is looked up and hooked again.
                if (_isEmbededPlay)
                {
                    //需要复位
                    UnHookBrowserWndProc();
                    HookBrowserWndProc();
                }

                LogHelper.Instance.Debug((string.Format("H5加载完成.[{0}]", e.HttpStatusCode)));
                // Runs on the UI thread and notifies the host only when the browser is created,
                // enabled and has a Browser object.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (this.cefBrowser != null && this.cefBrowser.Created && this.cefBrowser.Enabled && this.cefBrowser.Browser != null)
                    {
                        this.cefBrowser.Browser.GetHost().NotifyMoveOrResizeStarted();
                    }
                }));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
                return;
            }
        }

        private void CefBrowser_Disposed(object sender, EventArgs e)
        {
            // Disposal can be signalled more than once; isDel keeps the cleanup to a single run.
            if (isDel) return;
            isDel = true;
            TaskEx.Run(new Action(() =>
            {
                try
                {
                    Thread.Sleep(50);
                    // Only plain local paths lead to deletion. For "C:\content\x\story.html", the
                    // folder "C:\content\x" is removed when _deleteLocalFolder is set.
                    // Directory.Delete without the recursive flag throws on a non-empty folder,
                    // and such errors are only logged.
                    if (mStarturl.StartsWith("file:///", StringComparison.CurrentCultureIgnoreCase) ||
                        mStarturl.StartsWith("http://", StringComparison.CurrentCultureIgnoreCase) ||
                        mStarturl.StartsWith("https://", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return;
                    }
                    string dir = Path.GetDirectoryName(mStarturl);
                    if (_deleteLocalFolder && Directory.Exists(dir))
                    {
                        UtilityHelper.DelDirFiles(dir);
                        Directory.Delete(dir);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error((ex + ""));
                }
            }));
        }

        bool OnBeforeBrowse(string strUrl)
        {
            //如果是包含calvenix.html，则说明是调用评测接口，否则是直接加载文件.
            LogHelper.Instance.Debug("[OnBeforeBrowse]:" + strUrl);
            // Returns true only for URLs containing calvenix.html; every other navigation returns
            // false.
            if (strUrl.Contains("calvenix.html"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The default argument passes an empty string to the browser control.
        /// </summary>
        public void NavigateTo(string url = "")
        {
            cefBrowser.NavigateTo(url);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            ClosedMethod();
        }

        /// <summary>
        /// The lock covers only the scheduling. The background task waits 500 ms and then disposes
        /// the browser on the UI thread, skipping the disposal when the browser or its Browser
        /// object is already gone.
        /// </summary>
        private void ClosedMethod()
        {
            lock (locker)
            {
                TaskEx.Run(new Action(() =>
                {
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
                            LogHelper.Instance.Error(ex);
                            return;
                        }
                    }));
                }));
            }
        }

        /// <summary>
        /// The subclassed window procedure is removed first, while the browser window still exists,
        /// and the hide timer is stopped before the window hides.
        /// </summary>
        private void ClosingMethod()
        {
            UnHookBrowserWndProc();
            Stop_HideTitleBarTimer();

            lock (locker)
            {
                try
                {
                    // Pauses page media before the window is hidden; the message handler is then
                    // detached so no further page commands reach this instance.
                    cefBrowser.ExecuteJavaScript("javascript:lantevanPause();", cefBrowser.Address, 0);
                    this.Hide();
                    WndProcHelper.Instance.OnMessageReceived -= Instance_OnMessageReceived;
                    if (win7Helper != null)
                    {
                        win7Helper.SetEnableWPFTabletSupportOrNo(false);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error(ex + "");
                }
            }
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // Created in SourceInitialized because the window handle exists from this point on;
            // ClosingMethod turns tablet support off again.
            win7Helper = new Win7Helper(this);
            win7Helper.SetEnableWPFTabletSupportOrNo(true);
        }

        /// <summary>
        /// When called off the UI thread, the method re-enters itself through Dispatcher.Invoke and
        /// returns. An embedded, maximized player is restored to normal size instead of closing.
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            //避免外部不在主线程里面调用导致异常
			if (!this.CheckAccess())
			{
				this.Dispatcher.Invoke(new Action(() =>
				{
					BtnClose_Click(sender, e);
				}));
				return;
			}
			if (_isEmbededPlay)
			{
				if (this.WindowState == WindowState.Maximized)
				{
					this.WindowState = WindowState.Normal;
					return;
				}
			}
			Close();
        }

        /// <summary>
        /// 开始调用讯飞API 进行评测
        /// </summary>
        /// <param name="content"></param>
        internal void GushiEvaluator(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            // The parameter is JSON for a RecordObject; a null object or empty text aborts without
            // touching the current engine.
            RecordObject rc = JsonHelper.Instance.JsonsDeserialize<RecordObject>(content);

            if (rc == null || string.IsNullOrEmpty(rc.text))
            {
                return;
            }

            // The old engine is kept so the new recording can wait until its session has ended.
            XfEngineHelper tmpEngine = mXfEngine;

            // Stops the previous recording without firing its completion event, so the page
            // receives no result for it.
            StopXfSpeechTest(mXfEngine);

            Sentence sentence = new Sentence();
            sentence.Content = rc.text;
            sentence.Id = rc.resourceId;

            // The wav file is named after resourceId inside the recording directory; for example,
            // resourceId "r1" gives "<dir>/r1.wav".
            string filePath = EvaluatorContext.CreateRecordingDir("");
            sentence.Voice = Path.Combine(filePath, sentence.Id + ".wav");
            voiceFilePath = sentence.Voice;
            mXfEngine = new XfEngineHelper(sentence);
            mXfSentence = sentence;
            // Both values are strings in milliseconds, matching the inline notes: 5000 for the
            // no-speech timeout and 5000 for trailing silence.
            mXfEngine.vad_timeout = "5000";//无说话超时时限，单位ms
            mXfEngine.vad_speech_tail = "5000";//尾端静音检测时长，单位ms
            mXfEngine.WhenResultReturnHandler = XfSpeechTestCompleted;

            // Polls every 100 ms on a background task until the previous session ends, then starts
            // recording with the request's category and ent.
            TaskEx.Run(() =>
            {
                while (tmpEngine != null && !tmpEngine.isSessionEnd)
                {
                    Thread.Sleep(100);
                }
                mXfEngine.StartRecording("ise", rc.category, rc.ent, false);
            });
        }

        private void EndGusiRecord()
        {
            // Passes true, so stopping fires the completion handler and the page receives a score.
            StopXfSpeechTest(mXfEngine, true);
        }

        /// <summary>
        /// 停止录音
        /// </summary>
        /// <param name="engine"></param>
        /// <param name="fireCompletedEvent"></param>
        private void StopXfSpeechTest(XfEngineHelper engine, bool fireCompletedEvent = false)
        {
            if (engine == null) return;
            engine.StopRecording(fireCompletedEvent);
        }

        private void XfSpeechTestCompleted(Sentence sentence, bool isSuccess, string xfXml)
        {
            if (!isSuccess)
            {
                LogHelper.Instance.Error("评测失败，返回结果" + xfXml);
            }
            LogHelper.Instance.Info("评测结果.[" + xfXml + "]");
            var urlFilePath = string.Empty;
            double totalScore = 0;
            try
            {
                RecPaper recPaper = EvaluatorContext.ConvertXmlToObject2(xfXml);
                bool isRejected = true;
                List<XSentence> sentences = null;
                // A chapter result takes precedence over a sentence result; if neither is present,
                // the result counts as rejected.
                if (recPaper.ReadChapter != null)
                {
                    isRejected = recPaper.ReadChapter.IsRejected;
                    sentences = recPaper.ReadChapter.Sentences;
                }
                else if (recPaper.ReadSentence != null)
                {
                    isRejected = recPaper.ReadSentence.IsRejected;
                    sentences = recPaper.ReadSentence.Sentences;
                }
                sentences = sentences ?? new List<XSentence>();
                if (isRejected || sentences.Count == 0)
                {
                    totalScore = 0;
                }
                else
                {
                    // The score is the mean sentence TotalScore; for example, scores 80 and 90
                    // give 85. Rejected or empty results give 0.
                    totalScore = sentences.Sum(item => item.TotalScore) / sentences.Count;
                }
                if (File.Exists(voiceFilePath))
                {
                    // The upload target combines the organization path and user id. On success
                    // urlFilePath becomes the server's returned value; on failure it keeps this
                    // folder path, and if no wav file exists it stays empty.
                    urlFilePath = string.Format("/my_cloud/{0}/{1}/sys/resuser",
                     CommonParamter.Instance.OrgsPath,
                     CommonParamter.Instance.LoginUserId);
                    var uphelper = new UpLoadHelper();
                    var fileToServer = uphelper.UploadFile3(voiceFilePath, urlFilePath);
                    if (!fileToServer.Item1)
                    {
                        LogHelper.Instance.Error("上传录音文件" + voiceFilePath + "失败");
                    }
                    else
                    {
                        urlFilePath = fileToServer.Item2;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("解析评测结果" + xfXml + "失败" + ex.Message);
            }
            this.Dispatcher.Invoke((Action)(() =>
            {
                // The engine is cleared only when this result belongs to the current sentence, so
                // a recording started meanwhile keeps its engine.
                if (mXfEngine != null && ReferenceEquals(sentence, mXfSentence))
                {
                    mXfEngine.WhenResultReturnHandler = null;
                    mXfEngine = null;
                }
                try
                {
                    // string.Format uses the current culture, so the score text follows its
                    // decimal separator.
                    var js = string.Format("javascript:lantevanStop('{0}','{1}');",
                        totalScore, urlFilePath);
                    cefBrowser.ExecuteJavaScript(js, "", 0);
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error(ex + "");
                }
            }));
        }

        /// <summary>
        /// Toggles between maximized and normal; the state change then drives the close buttons and
        /// controller visibility.
        /// </summary>
        private void btnMaxWindow_Click(object sender, RoutedEventArgs e)
        {
            if (this.WindowState != WindowState.Maximized)
            {
                this.WindowState = WindowState.Maximized;
            }
            else
            {
                this.WindowState = WindowState.Normal;
            }
        }

        #region Mouse move to show controller

        /// <summary>
        /// Handle of the browser's child window, its previous window procedure (used for chaining
        /// and restoring), and the last cursor position used for the move threshold.
        /// </summary>
        private IntPtr mBrowserWnd = IntPtr.Zero;
        private IntPtr mOldWndProc = IntPtr.Zero;
        private System.Drawing.Point mLastPoint = System.Drawing.Point.Empty;

        /// <summary>
        /// Restores the previous procedure only if one was saved, ignores errors, and resets the
        /// fields so a second call does nothing.
        /// </summary>
        private void UnHookBrowserWndProc()
        {
            if (mOldWndProc != IntPtr.Zero)
            {
                try
                {
                    WinApi.SetWindowLong(mBrowserWnd, GWL_WNDPROC, mOldWndProc);
                }
                catch
                {
                }
            }

            mOldWndProc = IntPtr.Zero;
            mNewWndProc = null;
        }

        /// <summary>
        /// Kept in a field so the garbage collector does not reclaim the delegate while native code
        /// still holds its function pointer.
        /// </summary>
        private WinApi.WndProc mNewWndProc;
        private void HookBrowserWndProc()
        {
            WinApi.FindWindowInfo wi = new WinApi.FindWindowInfo();
            //Chrome WidgetWin_0
            mBrowserWnd = wi.GetChildWinByTitle(this.cefBrowser.Handle, "Chrome Legacy Window").Handle;
            if (mBrowserWnd != IntPtr.Zero)
            {
                mNewWndProc = OwnerWndProc;
                mOldWndProc = WinApi.SetWindowLong(mBrowserWnd, GWL_WNDPROC, mNewWndProc);
            }
        }

        /// <summary>
        /// Runs on the browser window's thread. Mouse moves are posted to the WPF dispatcher
        /// asynchronously, and every message is passed on to the saved procedure through
        /// CallWindowProc. If an exception occurs, the message returns zero.
        /// </summary>
        private IntPtr OwnerWndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            try
            {
                int returnID = 0;
                if (msg == WM_MOUSEMOVE)
                {
                    this.Dispatcher.BeginInvoke((Action)HandleMouseMove);
                }

                if (returnID != 0)
                {
                    return IntPtr.Zero;
                }
                return WinApi.CallWindowProc(mOldWndProc, hWnd, msg, wParam, lParam);
            }
            catch
            {
            }

            return IntPtr.Zero;
        }

        private void HandleMouseMove()
        {
            // The controller exists only in embedded, non-maximized mode.
            if (!_isEmbededPlay || WindowState == WindowState.Maximized) return;

            var pt = System.Windows.Forms.Cursor.Position;
            if (mLastPoint == System.Drawing.Point.Empty)
            {
                mLastPoint = pt;
            }
            // Moves under 4 pixels on both axes are ignored. For example, with the last point at
            // (100,100), a move to (103,102) does nothing, while a move to (104,100) shows the
            // controller. The first call only records the position.
            if (Math.Abs(mLastPoint.X - pt.X) < 4 && Math.Abs(mLastPoint.Y - pt.Y) < 4)
            {
                return;
            }
            mLastPoint = pt;

            ShowController();

            Start_HideTitleBarTimer();
        }

        private void Stop_HideTitleBarTimer()
        {
            if (_dtHideTitleBarTimer != null)
                _dtHideTitleBarTimer.Stop();
        }

        /// <summary>
        /// Stopping and restarting resets the countdown, so each qualifying move keeps the
        /// controller visible for another 1.5 s.
        /// </summary>
        private void Start_HideTitleBarTimer()
        {
            if (_dtHideTitleBarTimer == null)
            {
                _dtHideTitleBarTimer = new DispatcherTimer();
                _dtHideTitleBarTimer.Interval = TimeSpan.FromSeconds(1.5);
                _dtHideTitleBarTimer.Tick += _controllerTimer_Tick;
            }

            _dtHideTitleBarTimer.Stop();
            _dtHideTitleBarTimer.Start();
        }

        /// <summary>
        /// Acts as a one-shot: the timer stops itself before hiding the controller.
        /// </summary>
        private void _controllerTimer_Tick(object sender, EventArgs e)
        {
            Stop_HideTitleBarTimer();
            HideController();
        }

        private void ShowController()
        {
            if (!_isEmbededPlay) return;

            if (_titlebarIsShown)
                return;

            _titlebarIsShown = true;
            ((Storyboard)FindResource("ShowController")).Begin();
        }

        private void HideController()
        {
            if (!_titlebarIsShown)
                return;

            _titlebarIsShown = false;
            ((Storyboard)FindResource("HideController")).Begin();
        }

        #endregion

        #region WindowState StateChanged

        /// <summary>
        /// Maximizing hides the controller and shows both close buttons. Any other state hides the
        /// buttons, including in non-embedded windows where InitStyle had made them visible.
        /// </summary>
        private void SDKBaseWindow_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                HideController();
                this.leftClose.Visibility = Visibility.Visible;
                this.rightClose.Visibility = Visibility.Visible;
            }
            else
            {
                this.leftClose.Visibility = Visibility.Hidden;
                this.rightClose.Visibility = Visibility.Hidden;
            }
        }
        #endregion

    }

    /// <summary>
    /// A CefClient subclass with no overrides.
    /// </summary>
    public class DevToolsWebClient : CefClient
    {
        public DevToolsWebClient()
        {
        }
    }

    /// <summary>
    /// JSON payload of a record-start request from the page; GushiEvaluator reads text, resourceId,
    /// category and ent.
    /// </summary>
    public class RecordObject
    {
        public string userId { get; set; }
        public string resourceId { get; set; }
        public string ent { get; set; }
        public string text { get; set; }
        public string check_type { get; set; }
        public string category { get; set; }
        public int state { get; set; }
    }
}
