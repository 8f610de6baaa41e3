/*
 * Bridges a hosted web page and the desktop app in both directions. The page posts WM_JSTOCSHARP
 * window messages carrying a JSON tag and content pair, and the module routes each recognised tag
 * to an app action. In the other direction, SDK book status changes are pushed into the page's
 * focused frame as a JavaScript call, and Refresh lets other code pass launch data to the page.
 * Messages with a recognised tag return before the base procedure runs; other messages, an
 * unmatched tag and the OpenR4Home tag fall through to it.
 */
using MyMessageHub;
using NLog; using System;
using System.Runtime.InteropServices;
using Rostrum.Controls;
using Rostrum.Util;
using Rostrum.Entity;
using System.Windows;
using DigiBook.SDK.Context;
using DGBusinessContext;
using Rostrum.Entity.DataTrack;
using DigiBook.DataTrack;
using Newtonsoft.Json;
using DesktopTool;
using DigiBook.Entity;
using System.Windows.Threading;
using System.Timers;
using System.Windows.Interop;

namespace DesktopTool
{
    public class AIpreparationModule : CefModuleBase
    {
        private static Logger logger = LogManager.GetLogger(typeof(AIpreparationModule).FullName);
        /// <summary>
        /// Counts OpenBook requests since the last timer reset, so repeated clicks within about a
        /// second are dropped.
        /// </summary>
        private int ClickTimes = 0;
        public AIpreparationModule(string startUpSite)
            : base(startUpSite)
        {
            // The handler is attached to a static SDK event, so it runs for status changes of any
            // book, not just one tied to this page.
            DigiSDKContext.SDKUpdateStatusEvent += DigiSDKContext_SDKUpdateStatusEvent;
        }
        /// <summary>
        /// 教材状态改变的时候，通知课堂和续课的网页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DigiSDKContext_SDKUpdateStatusEvent(object sender, EventArgs e)
        {
            // Without a created browser there is no frame to call into, so the status update is
            // dropped.
            if (browser.Browser != null)
            {
                try
                {
                    string Status = "";
                    // Three states are collapsed into "1", and any other status string is passed
                    // through as is; for example Status "finished" gives
                    // SetFinishedBook('<uuid>','1').
                    if ((sender as Util.DB.Entity.Book).Status == "part_finished" || (sender as Util.DB.Entity.Book).Status == "finished" || (sender as Util.DB.Entity.Book).Status == "updated")
                    {
                        Status = "1";
                    }
                    else
                    {
                        Status = (sender as Util.DB.Entity.Book).Status;
                    }
                    string jsFun = string.Format("SetFinishedBook('{0}','{1}')", (sender as Util.DB.Entity.Book).Uuid, Status );
                    // The focused frame is stored in the inherited field, and its URL selects
                    // where the script runs.
                    focusedCefFrame = browser.Browser.GetFocusedFrame();
                    browser.ExecuteJavaScript(jsFun, focusedCefFrame.Url, 0);
                    logger.Info("执行js方法：" + focusedCefFrame.Url + "-方法：" + jsFun);
                }
                catch(Exception)
                {
                }
            }
        }



        public override IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                // Only JS-to-C# messages are parsed here; every other message goes straight to the
                // base procedure.
                if (msg == Constant.WM_JSTOCSHARP)
                {
                    // lParam points to a CustomMsg structure whose lpData holds the JSON text sent
                    // by the page.
                    CustomMsg msgData = (CustomMsg)Marshal.PtrToStructure(lParam, typeof(CustomMsg));
                    TagContent clientMsgObj = JsonConvert.DeserializeObject<MyMessageHub.TagContent>(msgData.lpData);
                    // A message with an empty tag is swallowed and never reaches the base
                    // procedure.
                    if (string.IsNullOrEmpty(clientMsgObj.tag)) { return IntPtr.Zero; }
                    // After this the tag is lower-case and trimmed, which is why each comparison
                    // lowers its literal, e.g. "OpenPreview" becomes "openpreview".
                    clientMsgObj.tag = clientMsgObj.tag.Trim().ToLower();
                    if (clientMsgObj.tag == "On_Class".ToLower())
                    {
                        MessageHub.Execute("OnClassNav", clientMsgObj.content);
                        //直接打开上课，因为网页跳转太慢了
                        return IntPtr.Zero;
                    }
                    if (clientMsgObj.tag == "extractlessonplan")
                    {
                        // Locking on this instance serialises opening the share plan window with
                        // any other code that locks the same module.
                        lock (this)
                        {
                            VerticalToolBar.ShowSharePlanWin("", "1");
                        }
                        return IntPtr.Zero;
                    }
                    if (clientMsgObj.tag == "ToCreate".ToLower())
                    {
                        MessageHub.Execute("ToCreateInteractiveTool", clientMsgObj.content);
                        return IntPtr.Zero;
                    }
                    if (CefMethod.IsMatch(CefMethod.CefMethods.WordChinese, clientMsgObj.tag))
                    {
                        MessageHub.Execute("OpenWordsStudyWindow", clientMsgObj.content);
                        return IntPtr.Zero;
                    }
                    if (CefMethod.IsMatch(CefMethod.CefMethods.DownTextBook, clientMsgObj.tag))
                    {
                        DigiSDKContext.DownloadRecommandBook(clientMsgObj.content);
                        logger.Info("DownloadBook：" + clientMsgObj.content);
                        return IntPtr.Zero;
                    }
                    if (clientMsgObj.tag == "OpenPreview".ToLower())
                    {
                        MessageHub.Execute("OpenPreview", clientMsgObj.content);
                        return IntPtr.Zero;
                    }
                    if (clientMsgObj.tag == "ClosePreview".ToLower())
                    {
                        MessageHub.Execute("ClosePreview");
                        return IntPtr.Zero;
                    }
                    if (clientMsgObj.tag == "OpenCase".ToLower())
                    {
                        MessageHub.Execute("OpenInteractiveTool", clientMsgObj.content,true);
                        return IntPtr.Zero;
                    }

                    if (clientMsgObj.tag == "EditCase".ToLower())
                    {
                        MessageHub.Execute("OpenEditWin", clientMsgObj.content);
                        return IntPtr.Zero;
                    }
                    if (clientMsgObj.tag.ToLower() == "SetClipboard".ToLower() || clientMsgObj.tag.ToLower() == "SetClipboardV1".ToLower())
                    {
                        Clipboard.SetDataObject(clientMsgObj.content);
                        logger.Info("剪贴板复制：" + clientMsgObj.content);
                        return IntPtr.Zero;
                    }
                    // Two tag spellings take the same path into the bookshelf switch.
                    if (clientMsgObj.tag == "OpenBook".ToLower() || clientMsgObj.tag == "openGepBook".ToLower())
                    {
                        // Each request starts its own one-second timer, whose first tick stops it
                        // and resets the count; with two clicks 0.5 s apart, the first (count 1)
                        // opens the book and the second (count 2) returns early.
                        ClickTimes++;
                        DispatcherTimer timer = new DispatcherTimer();
                        timer.Interval = new TimeSpan(0, 0, 0, 1);
                        timer.Tick += (s, e1) =>
                        {
                            timer.IsEnabled = false;
                            ClickTimes = 0;
                        };
                        timer.IsEnabled = true;
                        if (ClickTimes > 1)
                        {
                            return IntPtr.Zero;
                        }
                        logger.Info("打开教材：" + clientMsgObj.content);
                        // content must be JSON matching TeachInfoModel, otherwise deserialising
                        // throws into the catch below.
                        TeachInfoModel teachInfoModel = JsonConvert.DeserializeObject<TeachInfoModel>(clientMsgObj.content);
                        MessageHub.Execute("SwitchBookShelf", teachInfoModel, OpenWay.IsCourseCenter);
                        return IntPtr.Zero;
                    }
                    // This branch does not return, so the message still reaches the base procedure
                    // afterwards.
                    if (CefMethod.IsMatch(CefMethod.CefMethods.OpenR4Home, clientMsgObj.tag))
                    {
                        MessageHub.Execute("LessonCenterNav", clientMsgObj.content);
                    }
                }
                base.MainWindowProc(hwnd, msg, wParam, lParam, ref handled);
            }
            catch (Exception ex)
            {
                // Any failure in parsing or dispatch is logged, and the message is still answered
                // with Zero.
                logger.Error(ex);
            }

            return IntPtr.Zero;
        }
        /// <summary>
        /// 启动传参刷新
        /// </summary>
        /// <param name="data"></param>
        public void Refresh(string data)
        {
            if (browser.Browser != null)
            {
                // Serialising the string gives a quoted, escaped JavaScript literal, e.g. data abc
                // gives window.lessonUpdate("abc"), and null becomes "".
                string jsFun = string.Format("window.lessonUpdate({0})", JsonConvert.SerializeObject(data ?? ""));
                if (browser.Browser != null)
                {
                    browser.ExecuteJavaScript(jsFun, browser.Browser.GetFocusedFrame().Url, 0);
                    logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + jsFun);
                }
            }
        }
    }
}
