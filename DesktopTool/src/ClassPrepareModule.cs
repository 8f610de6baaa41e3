/*
 * Relays calls in both directions between an embedded Chromium page used for class preparation and
 * the desktop app. The constructor's message-hub handlers and the book-status event handler call
 * JavaScript functions in the page's focused frame. MainWindowProc decodes WM_JSTOCSHARP window
 * messages sent from the page into a tag and content. It forwards each known tag to a hub message,
 * the book SDK, the clipboard or a toolbar window. Refresh lets other code push lesson data into
 * the page. Every path uses the browser inherited from CefModuleBase, so calls into the page only
 * take effect once a CEF browser exists.
 */
using System;
using Xilium.CefGlue;
using System.Runtime.InteropServices;
using System.Windows;
using Rostrum.Entity;
using MyMessageHub;
using Newtonsoft.Json;
using Rostrum.Controls;
using Rostrum.Entity.Account;
using System.Windows.Controls;
using Util.DB;
using DigiBook.Entity;
using DigiBook.SDK.Context;
using Rostrum.Util;
using Util.DB.Entity;
using Rostrum.Entity.DataTrack;
using DigiBook.DataTrack;
using Rostrum.BusinessContext;
using System.Windows.Threading;

namespace DesktopTool
{
    /// <summary>
    /// Each construction subscribes again to the static DigiSDKContext.SDKUpdateStatusEvent, and
    /// the subscription holds a reference to this instance.
    /// </summary>
    public class ClassPrepareModule : CefModuleBase
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger(typeof(ClassPrepareModule).FullName);
        /// <summary>
        /// 显示卡顿情况下多次接受行为数据
        /// </summary>
        int ClickTimes { get; set; } = 0;

        public ClassPrepareModule(string startUpSite)
            : base(startUpSite)
        {
            // Calls the page's removeLessonSession() in the focused frame. Any hub arguments are
            // ignored and the handler always reports true.
            MyMessageHub.MessageHub.Register("RemoveLessonSession", o =>
            {
                browser.ExecuteJavaScript("removeLessonSession()", browser?.Browser?.GetFocusedFrame().Url, 0);

                return true;
            });
            MyMessageHub.MessageHub.Register("SaveParentWin", o =>
            {
                // With no argument the page gets SaveParentWin(). With one, the first argument
                // goes through ToString and then JSON serialization, so it arrives as a quoted,
                // escaped JavaScript string; for example C:\a becomes SaveParentWin("C:\\a").
                string js = string.Format("SaveParentWin()");
                if (o.Length > 0)
                {
                    var path = o[0].ToString();
                    js = string.Format("SaveParentWin({0})", JsonConvert.SerializeObject(path));
                }
                // If no CEF browser exists yet, the script is not run, but the handler still
                // returns true.
                if (browser.Browser != null)
                {
                    browser.ExecuteJavaScript(js, browser.Browser.GetFocusedFrame().Url, 0);
                    logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + js);
                }
                return true;
            });
            MyMessageHub.MessageHub.Register("SetAIpreparation", o =>
            {
                // The URL from GlobalData is placed between single quotes as the function's only
                // argument.
                string js = string.Format("SetAIpreparation('{0}')", GlobalData.AIpreparationURL);
                browser.ExecuteJavaScript(js, browser?.Browser?.GetFocusedFrame().Url, 0);
                // Clearing the flag makes MainWindowProc ignore EndAIpreparation messages until
                // the flag is set true again.
                GlobalData.IsOpenAIpreparation = false;
                return true;
            });
            //售点教材下载进度刷新回调
            DigiSDKContext.SDKUpdateStatusEvent += DigiSDKContext_SDKUpdateStatusEvent;
        }

        /// <summary>
        /// Called by the book SDK with the Book as sender. It reports that book's status to the
        /// page through SetFinishedBook(uuid, value).
        /// </summary>
        private void DigiSDKContext_SDKUpdateStatusEvent(object sender, EventArgs e)
        {
            if (browser.Browser != null)
            {
                try
                {
                    //已更新、已下载值为1
                    string value = "";
                    // The statuses part_finished, finished and updated collapse to "1". For
                    // example, a Book with Status "updated" produces
                    // SetFinishedBook('<uuid>','1'). Any other status string is passed through
                    // unchanged.
                    if ((sender as Book).Status == "part_finished" || (sender as Book).Status == "finished" || (sender as Book).Status == "updated")
                    {
                        value = "1";

                    }
                    else
                    {
                        value = (sender as Book).Status;
                    }
                    string js = string.Format("SetFinishedBook('{0}','{1}')", (sender as Book).Uuid, value);

                    // The focused frame is stored in the inherited focusedCefFrame field before
                    // its URL is used as the script URL.
                    focusedCefFrame = browser.Browser.GetFocusedFrame();
                    browser.ExecuteJavaScript(js, focusedCefFrame.Url, 0);
                    logger.Info("执行js方法：" + focusedCefFrame.Url + "-方法：" + js);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// A matched tag returns IntPtr.Zero at once, which skips base.MainWindowProc. The two
        /// AI-preparation tags, unmatched tags and all other messages fall through to the base. Any
        /// exception, such as malformed JSON or null content, is logged, and the method returns
        /// zero.
        /// </summary>
        public override IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                if (msg == Constant.WM_JSTOCSHARP)
                {                    
                    // lParam must point to a CustomMsg whose lpData holds JSON with a tag and a
                    // content field.
                    CustomMsg cm = Marshal.PtrToStructure<CustomMsg>(lParam);
                    TagContent tagContent = JsonConvert.DeserializeObject<TagContent>(cm.lpData);
                    if (String.IsNullOrEmpty(tagContent.tag))
                        return IntPtr.Zero;
                    // The tag is trimmed and lowercased, and every literal is lowercased too, so
                    // matching ignores case and surrounding spaces. For example, " On_Class "
                    // matches.
                    tagContent.tag = tagContent.tag.Trim().ToLower();
                    if (tagContent.tag == "On_Class".ToLower())
                    {
                        //a1.1:传领课码
                        MyMessageHub.MessageHub.Execute("OnClassNav", tagContent.content);
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "extractlessonplan")
                    {
                        // Holding the instance lock keeps concurrent callers that lock this object
                        // from opening the share-plan window at the same time.
                        lock (this)
                        {
                            VerticalToolBar.ShowSharePlanWin("", "1", false);
                        }
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "ToCreate".ToLower())
                    {
                        MyMessageHub.MessageHub.Execute("ToCreateInteractiveTool", tagContent.content);
                        return IntPtr.Zero;
                    }
                    else if (CefMethod.IsMatch(CefMethod.CefMethods.OpenWordsStudyWin, tagContent.tag))
                    {
                        MyMessageHub.MessageHub.Execute("OpenWordsStudyWindow", tagContent.content);
                        return IntPtr.Zero;
                    }
                    else if (CefMethod.IsMatch(CefMethod.CefMethods.DownloadBook, tagContent.tag))
                    {
                        DigiSDKContext.DownloadRecommandBook(tagContent.content);
                        logger.Info("DownloadBook：" + tagContent.content);
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "OpenPreview".ToLower())
                    {
                        MyMessageHub.MessageHub.Execute("OpenPreview", tagContent.content);
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "ClosePreview".ToLower())
                    {
                        MyMessageHub.MessageHub.Execute("ClosePreview");
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "OpenCase".ToLower())
                    {
                        MyMessageHub.MessageHub.Execute("OpenInteractiveTool", tagContent.content, true);
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "EditCase".ToLower())
                    {
                        //打开课件编辑工具：timeFlag标识唯一课件
                        MyMessageHub.MessageHub.Execute("OpenEditWin", tagContent.content);
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag.ToLower() == "SetClipboard".ToLower() || tagContent.tag.ToLower() == "SetClipboardV1".ToLower())
                    {
                        //复制到剪贴板
                        Clipboard.SetDataObject(tagContent.content);
                        logger.Info("剪贴板复制：" + tagContent.content);
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "OpenBook".ToLower() || tagContent.tag == "openGepBook".ToLower())
                    {
                        // This simple debounce drops a repeated open request. Each message
                        // increments ClickTimes and starts its own one-second DispatcherTimer,
                        // whose tick resets the counter to 0. For example, two messages 300 ms
                        // apart give counts 1 and 2, so only the first opens a book. A message
                        // sent after the first timer fires starts again at 1.
                        ClickTimes++;
                        DispatcherTimer Timer = new DispatcherTimer();
                        Timer.Interval = new TimeSpan(0, 0, 0, 1);
                        Timer.Tick += (s, e1) =>
                        {
                            Timer.IsEnabled = false;
                            ClickTimes = 0;
                        };
                        Timer.IsEnabled = true;
                        if (ClickTimes > 1)
                            return IntPtr.Zero;
                        logger.Info("打开教材：" + tagContent.content);
                        // The content must be TeachInfoModel JSON. The book shelf is opened with
                        // OpenWay.TeachPrepare.
                        var model = JsonConvert.DeserializeObject<TeachInfoModel>(tagContent.content);
                        //候课
                        MyMessageHub.MessageHub.Execute("SwitchBookShelf", model, DigiBook.Entity.OpenWay.TeachPrepare);

                        return IntPtr.Zero;
                    }
                    else if (CefMethod.IsMatch(CefMethod.CefMethods.StartAIpreparation, tagContent.tag))
                    {
                        // This branch does not return, so the message continues on to
                        // base.MainWindowProc.
                        MyMessageHub.MessageHub.Execute("openAIpreparation");
                    }
                    else if (CefMethod.IsMatch(CefMethod.CefMethods.EndAIpreparation, tagContent.tag) && GlobalData.IsOpenAIpreparation)
                    {
                        // This runs only while IsOpenAIpreparation is true. The hub message
                        // reaches the SetAIpreparation handler registered in the constructor,
                        // which also clears the flag.
                        MyMessageHub.MessageHub.Execute("SetAIpreparation");
                    }
                }
                base.MainWindowProc(hwnd, msg, wParam, lParam, ref handled);
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// Passes data to the page's window.lessonUpdate as a JSON string literal; null becomes an
        /// empty string, giving window.lessonUpdate("").
        /// </summary>
        public void Refresh(string data)
        {
            if (browser.Browser != null)
            {
                string js = $"window.lessonUpdate({JsonConvert.SerializeObject(data ?? "")})";
                if (browser.Browser != null)
                {
                    browser.ExecuteJavaScript(js, browser.Browser.GetFocusedFrame().Url, 0);
                    logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + js);
                }
            }
        }      
    }
}
