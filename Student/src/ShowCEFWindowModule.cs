/*
 * Handles requests that pages in the embedded CEF browser send to the host as WM_JSTOCSHARP window
 * messages addressed to this module's identity. Loaded and Unloaded attach and detach the
 * window-procedure hook. Each message carries JSON whose lower-cased tag selects an action:
 * pushing user and task data into the page, opening a book through DigiSDKContext, returning the
 * user's book list, or closing, minimizing or guarding the current CEF window. teachInfo from the
 * last opened book is shared with the owner-visibility callback, which reports the task as
 * completed. CanNotClose makes Closing cancel and hand the decision to the page.
 */
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using Student.Entity;
using MyMessageHub;
using Student.Util;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using DigiBook.Entity;
using DigiBook.SDK.Context;
using Xilium.CefGlue.WindowsForms;
using NLog;

namespace Student
{
    public class ShowCEFWindowModule : CefModuleBase
    {
        private static Logger logger = LogManager.GetLogger(typeof(ShowCEFWindowModule).FullName);

        public ShowCEFWindowModule(string startUpSite) : base(startUpSite)
        {
            // MyWindow_MainWindowProc compares this identity with wParam, so only messages tagged
            // ClassPrepare reach the tag handlers.
            ModeuleIdentity = enumModule.ClassPrepare;
            // The delegate goes into a static SDK slot, so the most recently constructed module
            // replaces any earlier handler. When the state is Hidden and the last opened book
            // carries a task id, completion is posted on a thread-pool task and its out message is
            // discarded.
            DigiSDKContext.dlgSetOwnerVisibility = (state, window) => {
                if (state == Visibility.Hidden && teachInfo != null && !string.IsNullOrEmpty(teachInfo.taskId))
                {
                    System.Threading.Tasks.Task.Run(()=>{
						string msg;
						Util.HttpEngine.ClassApi.CompleteOpenBookTask(new Student.Entity.OpenBookCompletedModel
						{
						    classId = teachInfo.classId,
						    taskChildId = teachInfo.taskChildId,
						    taskId = teachInfo.taskId
						}, out msg);
					});
                }
			};

            this.Loaded += ShowCEFWindowModule_Loaded;
            this.Unloaded += ShowCEFWindowModule_Unloaded;
        }

        private void ShowCEFWindowModule_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches the hook from the base class's hWndSource, so tag handling stops while the
            // module is unloaded.
            hWndSource.RemoveHook(this.MyWindow_MainWindowProc);
        }

        private void ShowCEFWindowModule_Loaded(object sender, RoutedEventArgs e)
        {
            // Attaches the hook on load, so the page's messages are handled only while the module
            // is in the visual tree.
            hWndSource.AddHook(this.MyWindow_MainWindowProc);
        }

        /// <summary>
        /// Converts the value to text and escapes it for use inside a single-quoted JavaScript
        /// literal. Convert.ToString turns null into an empty string.
        /// </summary>
        private static string JsEncode(object value)
        {
            return HttpUtility.JavaScriptStringEncode(Convert.ToString(value));
        }

        /// <summary>
        /// Every path returns IntPtr.Zero and leaves handled unchanged. Any exception is logged
        /// instead of propagating into the message loop.
        /// </summary>
        public new IntPtr MyWindow_MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                //如果是自己的消息，且是发给自己的
                if (msg == Constant.WM_JSTOCSHARP && (int)wParam == (int)base.ModeuleIdentity)
                {
                    if (AppViewModel.cefWindowNow != null)
                    {
                        // Removing the handler before adding it keeps a single Closing
                        // subscription from this module, even though this runs for every matching
                        // message.
                        AppViewModel.cefWindowNow.Closing -= CefWindowNow_Closing;
                        AppViewModel.cefWindowNow.Closing += CefWindowNow_Closing;
                    }
                    // lParam points to a CustomMsg structure whose lpData holds the JSON text of a
                    // TagContent.
                    CustomMsg customMsg = (CustomMsg)Marshal.PtrToStructure(lParam, typeof(CustomMsg));

                    TagContent tagContent = JsonConvert.DeserializeObject<TagContent>(customMsg.lpData);

                    if (string.IsNullOrEmpty(tagContent.tag)) return IntPtr.Zero;

                    // Tags are trimmed and lower-cased, and each branch compares against a
                    // lower-cased literal, so " GetCEFData " matches getCefData.
                    tagContent.tag = tagContent.tag.Trim().ToLower();

                    if (tagContent.tag == "getCefData".ToLower())
                    {
                        // Builds seven single-quoted arguments. Find takes the first auth marked
                        // IsCurrentRole; if none is marked, reading RoleId throws and the catch
                        // below logs it.
                        var jsStr = string.Format(@"getCefData('{0}','{1}','{2}','{3}','{4}','{5}','{6}')", JsEncode(GlobalData.User.Uuid), JsEncode(GlobalData.User.Token),
                           JsEncode(GlobalData.User.UserAuths.Find(ua => ua.IsCurrentRole).RoleId), JsEncode(GlobalData.User.UserAuths.Find(ua => ua.IsCurrentRole).OrgId), JsEncode(GlobalData.User.RealName), JsEncode(GlobalData.SubtaskList), JsEncode(GlobalData.TaskDetail));

                        if (browser.Browser != null)
                        {
                            // The script runs against the URL of the browser's focused frame.
                            browser.ExecuteJavaScript(jsStr, browser.Browser.GetFocusedFrame().Url, 0);
                            logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：getCefData");
                        }
                    }
                    else if (tagContent.tag == "opengepbook" || tagContent.tag == "openbook")
                    {
                        // ClickTimes counts open requests and each request starts a one-shot 500
                        // ms timer that resets it to 0. For example, a second request arriving 200
                        // ms after the first sees ClickTimes 2 and is dropped.
                        ClickTimes += 1;
                        var timer = new DispatcherTimer();
                        timer.Interval = new TimeSpan(0, 0, 0, 0, 500);//实例化Timer类，设置间隔时间为500毫秒；
                        
                        timer.Tick += (s, e1) =>
                        {
                            timer.IsEnabled = false;
                            ClickTimes = 0;
                        };//到达时间的时候执行事件
                        timer.IsEnabled = true;//开启Timer计时模块 

                        // IsOpenBook is set for the duration of the try block and cleared in
                        // finally, so a request arriving while it is set returns without opening
                        // anything.
                        if (ClickTimes > 1 || IsOpenBook)
                        {
                            return IntPtr.Zero;
                        }
                        IsOpenBook = true;
                        try
                        {
                        teachInfo = JsonConvert.DeserializeObject<TeachInfoModel>(tagContent.content);
                       
                        Window bookHasOpened;
                        // The page number comes from teachInfo.Page through Convert.ToInt32, and
                        // the out window is not used afterwards.
                        DigiSDKContext.OpenBook(teachInfo.BookID, null, out bookHasOpened, OpenWay.Normal, Convert.ToInt32(teachInfo.Page));
                        OpenedLantevanReadeIntPtr = 0;

                        // After OpenBook returns, a top-level window with this title is looked up
                        // by name. Task completion is reported only when such a window exists.
                        OpenedLantevanReadeIntPtr = FindWindow(null, "人教阅读");

                        if (OpenedLantevanReadeIntPtr != 0) {
                             if (teachInfo != null && !string.IsNullOrEmpty(teachInfo.taskId))
                             {
                               System.Threading.Tasks.Task.Run(()=>{
					            		string msg;
                                        Util.HttpEngine.ClassApi.CompleteOpenBookTask(new Student.Entity.OpenBookCompletedModel
                                        {
					                        classId = teachInfo.classId,
					                        taskChildId = teachInfo.taskChildId,
					                        taskId = teachInfo.taskId
					                    }, out msg);
					                });
                             }
                        }
                        }
                        finally
                        {
                        IsOpenBook = false;
                        }
                    }
                    else if (tagContent.tag == "getUserBooks".ToLower())
                    {
                        // The callback receives an IAsyncResult whose AsyncDelegate is a Func<int,
                        // string>. EndInvoke on it yields the book list, which is passed to
                        // setUserBooks in the page.
                        DigiSDKContext.GetMyTextBookListAsync((ar) =>
                        {
                            string list = ((Func<int, string>)(ar as System.Runtime.Remoting.Messaging.AsyncResult).AsyncDelegate).EndInvoke(ar);
                            var jsStr = string.Format(@"setUserBooks('{0}')", JsEncode(list));

                            if (browser.Browser != null)
                            {
                                browser.ExecuteJavaScript(jsStr, browser.Browser.GetFocusedFrame().Url, 0);
                                logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + jsStr);
                            }
                        }, 0);
                    }
                    else if (tagContent.tag == "closeWindow".ToLower())
                    {
                        if (AppViewModel.cefWindowNow != null)
                        {
                            AppViewModel.cefWindowNow.Close();
                        }
                    }
                    else if (tagContent.tag == "InfoModified".ToLower())
                    {
                        // Content "2" shows an expired-identity information window with
                        // AppViewModel.restart as its action, and "1" raises the AterForgetPWD hub
                        // message. Any other content does nothing.
                        if (tagContent.content == "2") {
                            //统一授权token失效
                            logger.Info("统一授权token失效");
                            AppViewModel.ShowInfomationWindow("用户身份信息已过期", AppViewModel.restart, "请重新登录","pack://application:,,,/Student;component/Resources/Images/MainPage/img_duanwang@2x.png", null);
                        } else if (tagContent.content == "1") {
                            MyMessageHub.MessageHub.Execute("AterForgetPWD");
                        }
                    }
                    else if (tagContent.tag == "OutofService".ToLower())
                    {
                        CommonHelper.MsgBoxCreate(tagContent.content);
                    }
                    else if (CefMethod.IsMatch(CefMethod.CefMethods.helpPageClose, tagContent.tag))
                    {
                        this.ToString();
                        // Content "Minimize" minimizes the current CEF window, and any other
                        // content closes it.
                        if (tagContent.content == "Minimize")
                        {
                            AppViewModel.cefWindowNow.WindowState = WindowState.Minimized;
                        }
                        else
                        {
                            AppViewModel.cefWindowNow.Close();
                        }
                    }
                    else if (tagContent.tag == "IsNeedToClose".ToLower())
                    {
                        // The page asks for confirmation before closing, so CefWindowNow_Closing
                        // cancels every close until ConfirmClosingWindow arrives.
                        CanNotClose = true;
                    }
                    else if (tagContent.tag == "ConfirmClosingWindow".ToLower())
                    {
                        // The guard is cleared first so the Close call below is not cancelled.
                        // Content other than "1" only clears the guard.
                        CanNotClose = false;
                        if (tagContent.content == "1")
                        {
                            if (AppViewModel.cefWindowNow != null) { 
                                AppViewModel.cefWindowNow.Close();
                            }
                        }
                    }
                }
                else if (msg == Constant.WM_SETFOCUS && cefFrame != null)
                {
                    var jsStr = @"reloadWindow()";
                    browser.ExecuteJavaScript(jsStr, browser.Browser?.GetFocusedFrame().Url, 0);
                    logger.Info("执行js方法：" + browser.Browser?.GetFocusedFrame().Url + "-方法：" + jsStr);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            return IntPtr.Zero;
        }

        private bool IsOpenBook = false;

        private TeachInfoModel teachInfo;

        private bool CanNotClose = false;
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        private static extern int FindWindow(string lpClassName, string lpWindowName);

        private int OpenedLantevanReadeIntPtr;

        /// <summary>
        /// This is static, so the 500 ms duplicate-request window is shared by all module
        /// instances.
        /// </summary>
        private static int ClickTimes = 0;

        /// <summary>
        /// While CanNotClose is set, closing is cancelled and the page's UserClosingWindow() is
        /// called. The page can then send ConfirmClosingWindow with content "1" to clear the flag
        /// and close the window.
        /// </summary>
        private void CefWindowNow_Closing(object sender, CancelEventArgs e)
        {
            if (CanNotClose) {
                e.Cancel = true;
                var jsStr = @"UserClosingWindow()";
                if (browser.Browser != null)
                {
                    browser.ExecuteJavaScript(jsStr, browser.Browser.GetFocusedFrame().Url, 0);
                    logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + jsStr);
                }
            }
        }
    }
}
