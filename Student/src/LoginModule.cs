using System;
using System.Runtime.InteropServices;
using MyMessageHub;
using Newtonsoft.Json;
using NLog;

namespace Student
{
    /// <summary>
    /// The sign-in pages (completing the profile, binding a scanned account): tells the sign-in
    /// what the page reports through the hub (CompleteUserInfo, 3rdPartyLogin, openurl).
    /// </summary>
    public class LoginModule : CefModuleBase
    {
        private static Logger logger = LogManager.GetLogger(typeof(LoginModule).FullName);

        public LoginModule(string startUpSite)
            : base(startUpSite)
        {
        }

        public override IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                // The base handles every message first. Its result is discarded, and this always
                // returns IntPtr.Zero.
                base.MainWindowProc(hwnd, msg, wParam, lParam, ref handled);
                if (msg == Constant.WM_JSTOCSHARP)
                {
                    CustomMsg customMsg = (CustomMsg)Marshal.PtrToStructure(lParam, typeof(CustomMsg));
                    TagContent data = JsonConvert.DeserializeObject<TagContent>(customMsg.lpData);
                    // A payload of "null" throws here and is only logged.
                    if (string.IsNullOrEmpty(data.tag))
                        return IntPtr.Zero;
                    // Tags match after trimming and lower-casing, so " Login " counts as "login".
                    // Unknown tags are ignored.
                    data.tag = data.tag.Trim().ToLower();
                    if (data.tag == "infomodified")
                        MyMessageHub.MessageHub.Execute("CompleteUserInfo", data.content);
                    else if (data.tag == "reopenpep")
                        MyMessageHub.MessageHub.Execute("CompleteUserInfo", "1");
                    else if (data.tag == "login")
                        MyMessageHub.MessageHub.Execute("3rdPartyLogin", data.content);
                    else if (data.tag == "openurl")
                        MyMessageHub.MessageHub.Execute("openurl", data.content);
                }
                else if (msg == Constant.WM_SETFOCUS && cefFrame != null && browser.Browser != null)
                {
                    // On focus the page's reloadWindow() runs, only once the browser exists.
                    browser.ExecuteJavaScript("reloadWindow()", browser.Browser.GetFocusedFrame().Url, 0);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so the window procedure keeps running.
                logger.Error(ex);
            }
            return IntPtr.Zero;
        }
    }
}
