/*
 * Handles the resource-center page. The constructor sets the module identity, registers a
 * SaveParentWin hub handler and subscribes to book-status updates that are pushed to the page as
 * SetFinishedBook calls. MainWindowProc acts only on WM_JSTOCSHARP messages whose wParam carries
 * this module's identity. It routes their tags to hub messages, book downloads, the clipboard,
 * simulated key presses, a share-plan window or a reused mind-map window. Refresh asks the page to
 * reload its counters.
 */
using Rostrum.Entity;
using Rostrum.Entity.HrefLink;
using MyMessageHub;
using Rostrum.Util;
using System;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows;
using System.Windows.Interop;
using Xilium.CefGlue;
using Newtonsoft.Json;
using System.Timers;
using Rostrum.Controls;
using Util.DB.Entity;
using DigiBook.Entity;
using DigiBook.SDK.Context;
using System.Windows.Controls;

namespace DesktopTool
{
    public class ResourceCenterModule : CefModuleBase
    {
        /// <summary>
        /// frameWindow, module and CurrentWinHnd describe the one mind-map window this instance
        /// reuses. They stay null until the first OpenMindMap message with an http URL.
        /// </summary>
        Rostrum.Controls.FrameWindow frameWindow;
        CefModuleBase module;
        string CurrentWinHnd;
        private static NLog.Logger logger = NLog.LogManager.GetLogger(typeof(ResourceCenterModule).FullName);
        public ResourceCenterModule(string startUpSite)
            : base(startUpSite)
        {
            // MainWindowProc compares wParam with this identity, so it must be set before messages
            // arrive.
            ModeuleIdentity = enumModule.ResourceCenter;
            MyMessageHub.MessageHub.Register("SaveParentWin", o =>
            {
                // With no argument, the page gets SaveParentWin(). Otherwise the first argument is
                // sent as a JSON-escaped string, and the script runs only when a CEF browser
                // exists.
                string js = string.Format("SaveParentWin()");
                if (o.Length > 0)
                {
                    var path = o[0].ToString();
                    js = string.Format("SaveParentWin({0})", JsonConvert.SerializeObject(path));
                }
                if (browser.Browser != null)
                {
                    browser.ExecuteJavaScript(js, browser.Browser.GetFocusedFrame().Url, 0);
                    logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + js);
                }
                return true;
            });
            //售点教材下载进度刷新回调
            DigiSDKContext.SDKUpdateStatusEvent += DigiSDKContext_SDKUpdateStatusEvent;
        }

        /// <summary>
        /// Statuses part_finished, finished and updated are sent to the page as "1", and other
        /// statuses are sent as they are. Any exception inside the try block, including one from a
        /// sender that is not a Book, is discarded.
        /// </summary>
        private void DigiSDKContext_SDKUpdateStatusEvent(object sender, EventArgs e)
        {
            if (browser.Browser != null)
            {
                try
                {
                    //已更新、已下载值
                    string value = "";
                    if ((sender as Book).Status == "part_finished" || (sender as Book).Status == "finished" || (sender as Book).Status == "updated")
                    {
                        value = "1";

                    }
                    else
                    {
                        value = (sender as Book).Status;
                    }
                    string js = string.Format("SetFinishedBook('{0}','{1}')", (sender as Book).Uuid, value);

                    focusedCefFrame = browser.Browser.GetFocusedFrame();
                    browser.ExecuteJavaScript(js, focusedCefFrame.Url, 0);
                    logger.Info("执行js方法：" + focusedCefFrame.Url + "-方法：" + js);
                }
                catch (Exception)
                { }
            }
        }

        public override IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                // A WM_JSTOCSHARP message meant for another module fails this test and goes
                // straight to base.MainWindowProc without being decoded.
                if (msg == Constant.WM_JSTOCSHARP && (int)wParam == (int)ModeuleIdentity)
                {
                    CustomMsg cm = Marshal.PtrToStructure<CustomMsg>(lParam);
                    TagContent tagContent = JsonConvert.DeserializeObject<TagContent>(cm.lpData);
                    if (String.IsNullOrEmpty(tagContent.tag))
                        return IntPtr.Zero;
                    // Tags are trimmed and lowercased, so matching against the lowercase literals
                    // ignores case.
                    tagContent.tag = tagContent.tag.Trim().ToLower();
                    if (tagContent.tag == "On_Class".ToLower())
                    {
                        //传领课码
                        MyMessageHub.MessageHub.Execute("OnClassNav", tagContent.content);
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "OpenCase".ToLower())
                    {
                        MyMessageHub.MessageHub.Execute("OpenInteractiveTool", tagContent.content, true);
                        return IntPtr.Zero;
                    }                    
                    else if (CefMethod.IsMatch(CefMethod.CefMethods.DownloadBook, tagContent.tag))
                    {
                        DigiSDKContext.DownloadRecommandBook(tagContent.content);
                        logger.Info("DownloadBook：" + tagContent.content);
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "EditCase".ToLower())
                    {
                        //打开课件编辑工具：timeFlag表示资源课件
                        MyMessageHub.MessageHub.Execute("OpenEditWin", tagContent.content);
                        return IntPtr.Zero;
                    }
                    else if (CefMethod.IsMatch(CefMethod.CefMethods.OpenMindMap, tagContent.tag))
                    {
                        // Only content starting with "http" in any case, which includes https,
                        // opens a window. Other content is ignored, but the message still counts
                        // as handled.
                        if (tagContent.content != null && tagContent.content.ToLower().StartsWith("http"))
                        {
                            // A new window is built when there is none or the previous one is not
                            // loaded. Its window handle, read after Show, is kept as a string.
                            if (frameWindow == null || !frameWindow.IsLoaded)
                            {
                                module = new CefModuleBase(tagContent.content);
                                frameWindow = new Rostrum.Controls.FrameWindow(module, "思维导图", "");
                                frameWindow.Show();
                                CurrentWinHnd = CommonHelper.GetCurrenthWnd(frameWindow).ToString();
                            }
                            else
                            {
                                // An open window is reused: its module navigates to the new URL,
                                // and the window is restored, activated and focused.
                                module.NavigateTo(tagContent.content);
                                frameWindow.ShowRestore();
                                frameWindow.Activate();
                                frameWindow.Focus();
                            }
                        }
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag.ToLower() == "SetClipboard".ToLower() || tagContent.tag.ToLower() == "SetClipboardV1".ToLower())
                    {
                        //复制到剪贴板
                        System.Windows.Forms.Clipboard.SetDataObject(tagContent.content);
                        logger.Info("剪贴板复制：" + tagContent.content);
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "pressKey".ToLower())
                    {
                        // The content must be an integer virtual-key code. Flag 0 sends the key
                        // down and flag 0x0002 (KEYEVENTF_KEYUP) releases it, so "13" presses and
                        // releases Enter. Non-numeric content throws, and the outer catch logs it.
                        Win32Helper.keybd_event((System.Windows.Forms.Keys)Int32.Parse(tagContent.content), 0, 0, 0);
                        Win32Helper.keybd_event((System.Windows.Forms.Keys)Int32.Parse(tagContent.content), 0, 0x0002, 0);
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
                    } else if (tagContent.tag == "extractlessonplan")
                    {
                        // The instance lock keeps callers that lock this object from opening the
                        // share-plan window at the same time. "2" is passed where
                        // ClassPrepareModule passes "1".
                        lock (this)
                        {
                            VerticalToolBar.ShowSharePlanWin("", "2", false);
                        }
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "OpenBook".ToLower() || tagContent.tag == "openGepBook".ToLower())
                    {
                        // Here OpenBook has no click debounce, so every message opens the book
                        // shelf, with OpenWay.ResourceCenter.
                        logger.Info("打开教材：" + tagContent.content);
                        var model = JsonConvert.DeserializeObject<TeachInfoModel>(tagContent.content);
                        //资源中心
                        MyMessageHub.MessageHub.Execute("SwitchBookShelf", model, DigiBook.Entity.OpenWay.ResourceCenter);
                        return IntPtr.Zero;
                    }
                }
                // Messages for other modules, other window messages and unmatched tags all reach
                // the base implementation.
                base.MainWindowProc(hwnd, msg, wParam, lParam, ref handled);
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// Calls the page's window.resourceUpdate() in the focused frame. It does nothing while no
        /// CEF browser exists.
        /// </summary>
        public void Refresh()
        {
            if (browser.Browser != null)
            {
                //刷新资源中心左侧每个模块的查看数量以及未看过的红点
                string js = "window.resourceUpdate()";
                browser.ExecuteJavaScript(js, browser.Browser.GetFocusedFrame().Url, 0);
                logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + js);
            }
        }
    }
}
