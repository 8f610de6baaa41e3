/*
 * Bridges the new-student profile page to the rest of the app. Tagged messages from the page are
 * forwarded through the message hub as CompleteUserInfoNewS, carrying either the page's content or
 * "0" on goBack. Unlike the modules that check ModeuleIdentity, it parses every JS-to-C# message
 * it receives.
 */
using DigiBook.SDK.Context;
using GalaSoft.MvvmLight.Command;
using Microsoft.Practices.ServiceLocation;
using NLog;
using Student.Entity;
using MyMessageHub;
using Student.Util;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using Util;
using Newtonsoft.Json;

namespace Student
{
    public class NewStudentModule : CefModuleBase
    {
        private static Logger logger = LogManager.GetLogger(typeof(ShowWindowModule).FullName);


        public NewStudentModule(string startUpSite)
            : base(startUpSite)
        {
        }

        public override IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                base.MainWindowProc(hwnd, msg, wParam, lParam, ref handled);
                // No module-identity check is made here, so any WM_JSTOCSHARP message is parsed.
                if (msg == Constant.WM_JSTOCSHARP)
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
                        // Runs an empty script in the focused frame. If no browser exists, the
                        // resulting exception is logged by the outer catch.
                        string Cmd = string.Format(@"");
                        browser.ExecuteJavaScript(Cmd, browser.Browser.GetFocusedFrame().Url, 0);
                        logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + Cmd);
                    }

                    // This starts a new if-chain, separate from the getCefData check. Because the
                    // tags differ, at most one branch runs per message.
                    if (data.tag.ToLower() == "infomodified")
                    {
                        // Forwards the page's content to handlers registered for
                        // CompleteUserInfoNewS; goBack below sends the same key with "0".
                        MyMessageHub.MessageHub.Execute("CompleteUserInfoNewS", new object[] { data.content });
                        logger.Info("CompleteUserInfo:" + data.content);
                    }
                    else if (data.tag == "goBack".ToLower())
                    {
                        MyMessageHub.MessageHub.Execute("CompleteUserInfoNewS", new object[] { "0" });
                    }
                    else if (data.tag == "OutofService".ToLower())
                    {
                        CommonHelper.MsgBoxCreate(data.content);
                    }
                }
                else if (msg == Constant.WM_SETFOCUS && cefFrame != null)
                {
                    // When a frame exists, focus makes the page reload itself through
                    // reloadWindow() in the focused frame.
                    string script = "reloadWindow()";
                    browser.ExecuteJavaScript(script, browser.Browser.GetFocusedFrame().Url, 0);
                    logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + script);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            return IntPtr.Zero;
        }


    }
}
