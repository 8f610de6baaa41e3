using System;
using System.Runtime.InteropServices;
using System.Windows;
using MyMessageHub;
using Newtonsoft.Json;
using NLog;

namespace Student
{
    /// <summary>
    /// A web page in a window of its own (agreements, password reset): the page may close its
    /// window, and a finished password reset (InfoModified "1") is told through "AterForgetPWD".
    /// </summary>
    public class ShowWindowModule : CefModuleBase
    {
        /// <summary>
        /// Errors inside the message procedure are logged here rather than thrown out of it.
        /// </summary>
        private static Logger logger = LogManager.GetLogger(typeof(ShowWindowModule).FullName);

        public ShowWindowModule(string startUpSite)
            : base(startUpSite)
        {
        }

        public override IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                // The base handler runs first on every message and decides `handled`; this method
                // only adds the tag handling on top.
                base.MainWindowProc(hwnd, msg, wParam, lParam, ref handled);
                if (msg == Constant.WM_JSTOCSHARP)
                {
                    CustomMsg customMsg = (CustomMsg)Marshal.PtrToStructure(lParam, typeof(CustomMsg));
                    // lpData is JSON with a tag and a content.
                    TagContent data = JsonConvert.DeserializeObject<TagContent>(customMsg.lpData);
                    // A message without a tag is ignored.
                    if (string.IsNullOrEmpty(data.tag))
                        return IntPtr.Zero;
                    // Tags are trimmed and lower-cased, so " CloseWindow" still matches. Content
                    // is not, so only an exact "1" counts for infomodified.
                    data.tag = data.tag.Trim().ToLower();
                    if (data.tag == "infomodified" && data.content == "1")
                        MyMessageHub.MessageHub.Execute("AterForgetPWD");
                    else if (data.tag == "closewindow")
                        Window.GetWindow(this)?.Close();
                    else if (data.tag == "outofservice")
                        CommonHelper.MsgBoxCreate(data.content);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            // Always zero, whether or not a tag matched or an exception was logged.
            return IntPtr.Zero;
        }
    }
}
