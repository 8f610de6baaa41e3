/*
 * Handles window messages for the login page's embedded browser. MainWindowProc always hands a
 * message to the base implementation first. It then maps WM_JSTOCSHARP tags to message-hub calls.
 * On WM_SETFOCUS it asks the page to reload through reloadWindow(). Exceptions are logged, and
 * zero is returned.
 */
using Newtonsoft.Json;
using Rostrum.Entity;
using Rostrum.Entity.Account;
using MyMessageHub;
using Rostrum.Util;
using System;
using System.Runtime.InteropServices;
using Xilium.CefGlue;
using System.Windows.Threading;

namespace DesktopTool
{
    public class LoginModule : CefModuleBase
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger(typeof(ClassPrepareModule).FullName);
        public LoginModule(string startUpSite)
            : base(startUpSite)
        {

        }
        public override IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                // Because the base runs before any tag handling, it sees every message, including
                // empty-tag messages that return early.
                base.MainWindowProc(hwnd, msg, wParam, lParam, ref handled);
                if (msg == Constant.WM_JSTOCSHARP)
                {
                    CustomMsg cm = Marshal.PtrToStructure<CustomMsg>(lParam);
                    TagContent tagContent = JsonConvert.DeserializeObject<TagContent>(cm.lpData);
                    if (String.IsNullOrEmpty(tagContent.tag))
                        return IntPtr.Zero;
                    // Tags are trimmed and lowercased, so the lowercase literals below match in
                    // any case.
                    tagContent.tag = tagContent.tag.Trim().ToLower();
                    if (tagContent.tag.ToLower() == "infomodified")
                    {
                        MyMessageHub.MessageHub.Execute("CompleteUserInfo", tagContent.content);
                    }
                    else if (tagContent.tag == "reopenapp".ToLower())
                    { }
                    else if (tagContent.tag == "reopenpep".ToLower())
                    {
                        // For reopenpep, the fixed string "1" is sent as the content instead of
                        // the page's content.
                        MyMessageHub.MessageHub.Execute("CompleteUserInfo", "1");
                    }
                    else if (tagContent.tag == "Login".ToLower())
                    {
                        MyMessageHub.MessageHub.Execute("3rdPartyLogin", tagContent.content);
                    }
                    else if (tagContent.tag.ToLower() == "openurl")
                    {
                        MyMessageHub.MessageHub.Execute("openurl", tagContent.content);
                    }
                    else if (tagContent.tag == "userChangePwd".ToLower())
                    {
                        MyMessageHub.MessageHub.Execute("ClearPWDMethods");
                    }
                }
                //取得焦点
                else if (msg == Constant.WM_SETFOCUS)
                {
                    // The page reload is requested only once the inherited cefFrame is set and a
                    // CEF browser exists. Then reloadWindow() runs in the focused frame.
                    if (cefFrame != null)
                    {
                        string reload = "reloadWindow()";
                        if (browser.Browser != null)
                        {
                            browser.ExecuteJavaScript(reload, browser.Browser.GetFocusedFrame().Url, 0);
                            logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + reload);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
            return IntPtr.Zero;
        }
    }
}
