/*
 * Hosts the task page in the embedded browser and serves its tagged requests. It supplies user and
 * task data to the page, opens the book reader at a requested page, loads the user's textbook
 * lists asynchronously, and stores task detail and subtask JSON sent by the page. Values stored by
 * settaskdetail and setsubtasklist are echoed back in later getCefData replies. Book opening is
 * debounced. The open-book subtask is reported complete in the background, either when the reader
 * window is found right after opening or when the SDK hides its owner window.
 */
using DigiBook.Entity;
using DigiBook.SDK.Context;
using GalaSoft.MvvmLight.Command;
using Microsoft.Practices.ServiceLocation;
using NLog;
using Student.Entity;
using MyMessageHub;
using Student.Util;
using Student.Util.HttpEngine;
using System;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using Util;
using Newtonsoft.Json;

namespace Student
{
    public class MissionModule : CefModuleBase
    {
        public delegate void FocusingCallBack(params object[] paramObjs);

        private static Logger logger = LogManager.GetLogger(typeof(PersonalCenterModule).FullName);

        private Action personalCenterCallback;

        private FocusingCallBack focusingCallBack;

        /// <summary>
        /// 当前阅读窗口的句柄
        /// </summary>
        private int OpenedLantevanReadeIntPtr = 0;
        /// <summary>
        /// True only while an open-book request is being processed; the finally block clears it, so
        /// a failed open does not block later requests.
        /// </summary>
        private bool IsOpenBook = false;
        /// <summary>
        /// Static, so the count is shared by every MissionModule instance. It counts openbook
        /// messages since a 500 ms timer tick last reset it to zero.
        /// </summary>
        private static int ClickTimes = 0;
        /// <summary>
        /// Book and task identifiers from the most recent open request; the owner-visibility hook
        /// reads it later to report completion.
        /// </summary>
        private TeachInfoModel teachInfo = null;

        public MissionModule(string startUpSite,
            Action personalCenterCallback)
            : base(startUpSite)
        {
            focusingCallBack = new FocusingCallBack(FocusingFinish);
            // Assigns a static SDK hook, so the most recently constructed MissionModule replaces
            // any earlier handler. Only the Hidden state is acted on.
            DigiSDKContext.dlgSetOwnerVisibility = (state, window) =>
            {
                if (state == Visibility.Hidden)
                {
                    Task.Run(() =>
                    {
                        // When the owner is hidden and the last request carried a task id,
                        // completion of the open-book subtask is sent from a background task; the
                        // result and errmsg are not inspected.
                        if (teachInfo != null && !string.IsNullOrEmpty(teachInfo.taskId))
                        {
                            Task.Run(() =>
                            {
                                string errmsg = "";
                                ClassApi.CompleteOpenBookTask(new OpenBookCompletedModel()
                                {
                                    classId = teachInfo.classId,
                                    taskChildId = teachInfo.taskChildId,
                                    taskId = teachInfo.taskId
                                }, out errmsg);
                            });

                        }
                    });

                }
            };
        }

        /// <summary>
        /// Win32 FindWindow returns the handle of a top-level window with the given title, or 0
        /// when none exists; a null class name matches any class.
        /// </summary>
        [DllImport("User32.dll")]
        static extern int FindWindow(
            string lpClassName, // pointer to class name 
            string lpWindowName // pointer to window name
        );

        /// <summary>
        /// Base handling runs first; every path returns IntPtr.Zero, and exceptions raised
        /// synchronously are logged by the catch below.
        /// </summary>
        public override IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                base.MainWindowProc(hwnd, msg, wParam, lParam, ref handled);
                // Only JS-to-C# messages whose wParam equals this module's ModeuleIdentity are
                // parsed; the tag is then trimmed and lowercased before matching.
                if (msg == Constant.WM_JSTOCSHARP && (int)wParam == (int)this.ModeuleIdentity)
                {
                    CustomMsg customMsg = (CustomMsg)Marshal.PtrToStructure(lParam, typeof(CustomMsg));
                    TagContent data = JsonConvert.DeserializeObject<TagContent>(customMsg.lpData);
                    if (string.IsNullOrEmpty(data.tag))//标识检测
                    {
                        return IntPtr.Zero;
                    }
                    data.tag = data.tag.Trim().ToLower();

                    if (data.tag == "getCefData".ToLower())
                    {
                        // Sends seven arguments: uuid, token, the current role's id and org id,
                        // plus the escaped real name, subtask list and task detail stored by the
                        // branches near the end. Until those arrive, the last two carry whatever
                        // GlobalData already held.
                        string Cmd = string.Format(@"getCefData('{0}','{1}','{2}','{3}','{4}','{5}','{6}')", GlobalData.User.Uuid, GlobalData.User.Token
                            , GlobalData.User.UserAuths.Find(ua => ua.IsCurrentRole).RoleId
                            , GlobalData.User.UserAuths.Find(ua => ua.IsCurrentRole).OrgId
                            , HttpUtility.JavaScriptStringEncode(GlobalData.User.RealName)
                            , HttpUtility.JavaScriptStringEncode(GlobalData.SubtaskList)
                            , HttpUtility.JavaScriptStringEncode(GlobalData.TaskDetail));
                        if (browser.Browser != null)
                        {
                            browser.ExecuteJavaScript(Cmd, browser.Browser.GetFocusedFrame().Url, 0);
                            logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：getCefData");
                        }
                    }
                    #region 功能方法
                    else if (data.tag == "InfoModified".ToLower())
                    {
                        // Only content "2" is handled here; other values are ignored.
                        if (data.content == "2")//token失效
                        {
                            logger.Info("统一授权token失效");
                            AppViewModel.ShowInfomationWindow("用户身份信息已过期", AppViewModel.restart, "请重新登录", "pack://application:,,,/Student;component/Resources/Images/MainPage/img_duanwang@2x.png");
                        }
                    }
                    else if (data.tag == "opencefwindow".ToLower())
                    {
                        // Content is passed unchanged to a new browser window that gets a fixed
                        // caption.
                        AppViewModel.ShowCEFWindow(data.content, "任务");
                    }
                    else if (data.tag == "opengepbook" || data.tag == "openbook")
                    {
                        // Each message increments ClickTimes and starts its own 500 ms timer whose
                        // tick resets the count to 0. For example, messages at 0 ms and 200 ms
                        // give counts 1 and 2, so only the first opens a book; one at 600 ms,
                        // after the first tick, sees 1 again.
                        ClickTimes++;
                        System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
                        timer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                        // The tick disables its timer so it fires only once; it runs on the
                        // dispatcher of the thread that created the timer.
                        timer.Tick += (s, e1) =>
                        {
                            timer.IsEnabled = false;
                            ClickTimes = 0;
                        };
                        timer.IsEnabled = true;

                        if (ClickTimes <= 1 && !IsOpenBook)
                        {
                            IsOpenBook = true;
                            try
                            {
                            teachInfo = JsonConvert.DeserializeObject<TeachInfoModel>(data.content);
                            Window window;
                            // Opens the book at the requested page through the contents-page
                            // route. A Page value that cannot be converted to int throws, and the
                            // exception passes through the finally to the outer catch.
                            DigiSDKContext.OpenBook(teachInfo.BookID, null, out window, OpenWay.CallBookContentsPage, Convert.ToInt32(teachInfo.Page));
                            OpenedLantevanReadeIntPtr = 0;
                            // Looks up the reader window by its exact title right after the open
                            // call. A result of 0 means no window was found, and then only the
                            // owner-visibility hook can report completion.
                            OpenedLantevanReadeIntPtr = MissionModule.FindWindow(null, "人教阅读");
                            if (OpenedLantevanReadeIntPtr != 0 && teachInfo != null && !string.IsNullOrEmpty(teachInfo.taskId))
                            {
                                Task.Run(() =>
                                {
                                    string errmsg = "";
                                    ClassApi.CompleteOpenBookTask(new OpenBookCompletedModel()
                                    {
                                        classId = teachInfo.classId,
                                        taskChildId = teachInfo.taskChildId,
                                        taskId = teachInfo.taskId
                                    }, out errmsg);
                                });
                            }
                            }
                            finally
                            {
                            // Cleared even when opening fails, so IsOpenBook is true only while
                            // this block runs.
                            IsOpenBook = false;
                            }
                        }
                    }
                    else if (data.tag == "getUserBooks".ToLower())
                    {
                        // The callback runs later on the async operation's thread, outside the
                        // outer try. The AsyncResult gives back the Func<int, string> that was
                        // started, and EndInvoke yields the book list text, which is escaped and
                        // passed to setUserBooks.
                        DigiSDKContext.GetMyTextBookListAsync((ar) =>
                        {
                            Func<int, string> fun = (ar as AsyncResult).AsyncDelegate as Func<int, string>;
                            string text = fun.EndInvoke(ar);
                            string script = string.Format("setUserBooks('{0}')", HttpUtility.JavaScriptStringEncode(text));
                            if (browser.Browser != null)
                            {
                                browser.ExecuteJavaScript(script, browser.Browser.GetFocusedFrame().Url, 0);
                                logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + script);
                            }
                        });
                    }
                    else if (data.tag == "OutofService".ToLower())
                    {
                        CommonHelper.MsgBoxCreate(data.content);
                    }
                    else if (data.tag == "getUserAllBooks".ToLower())
                    {
                        // Same pattern as getUserBooks, but calls GetMyTextBookListAsyncR and
                        // replies through setUserAllBooks.
                        DigiSDKContext.GetMyTextBookListAsyncR((ar) =>
                        {
                            Func<int, string> fun = (ar as AsyncResult).AsyncDelegate as Func<int, string>;
                            string text = fun.EndInvoke(ar);
                            string script = string.Format("setUserAllBooks('{0}')", HttpUtility.JavaScriptStringEncode(text));
                            if (browser.Browser != null)
                            {
                                browser.ExecuteJavaScript(script, browser.Browser.GetFocusedFrame().Url, 0);
                                logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + script);
                            }
                        });
                    }
                    else if (data.tag.ToLower() == "settaskdetail")
                    {
                        // Stored raw; getCefData escapes it later when building its script. The
                        // same applies to the subtask list below.
                        GlobalData.TaskDetail = data.content;
                    }
                    else if (data.tag.ToLower() == "setsubtasklist")
                    {
                        GlobalData.SubtaskList = data.content;
                    }
                    #endregion
                }
                else if (msg == Constant.WM_SETFOCUS && cefFrame != null)
                {
                    string script = "reloadWindow()";
                    // The null-conditional operators guard only the URL lookup; ExecuteJavaScript
                    // is still called on browser.
                    browser.ExecuteJavaScript(script, browser?.Browser?.GetFocusedFrame().Url, 0);
                    logger.Info("执行js方法：" + browser?.Browser?.GetFocusedFrame().Url + "-方法：" + script);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            return IntPtr.Zero;
        }



        public void FocusingFinish(params object[] paramObjs)
        {
            // Invoked through the dispatcher so that the page reset and menu switch to "Main" run
            // on the UI thread whatever thread calls this.
            Application.Current.Dispatcher.Invoke(() =>
            {
                AppViewModel.Main.CurrentMyCenterPage = MyCenterPage.None;
                AppViewModel.Main.SwitchMenu("Main");
            });

        }
    }
}
