/*
 * Hosts the homework page in the embedded browser and answers the requests it sends. Each JS-to-C#
 * window message for this module carries a JSON payload, and its tag selects the action: pushing
 * the signed-in user's identity into the page as a script call, reacting to an expired token, or
 * refreshing the avatar. After a successful profile refresh, a delayed callback returns the main
 * window to its main menu on the UI thread. Focus messages make the page reload itself through a
 * script call.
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
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using Util;
using Newtonsoft.Json;

namespace Student
{
    public class HomeworkModule : CefModuleBase
    {
        public delegate void FocusingCallBack(params object[] paramObjs);

        private static Logger logger = LogManager.GetLogger(typeof(PersonalCenterModule).FullName);

        private Action personalCenterCallback;

        private FocusingCallBack focusingCallBack;

        public HomeworkModule(string startUpSite,      Action personalCenterCallback)
            : base(startUpSite)
        {
            // FocusingFinish is bound once here so the delayed task after a profile refresh can
            // call it through the delegate.
            focusingCallBack = new FocusingCallBack(FocusingFinish);
        }

        /// <summary>
        /// Runs the base handling first, then acts on this module's messages. Every path, including
        /// a caught exception, returns IntPtr.Zero, and this override never sets handled itself.
        /// </summary>
        public override IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                base.MainWindowProc(hwnd, msg, wParam, lParam, ref handled);
                // Only JS-to-C# messages whose wParam equals this module's ModeuleIdentity are
                // parsed; messages carrying another identity fall through untouched.
                if (msg == Constant.WM_JSTOCSHARP && (int)wParam == (int)this.ModeuleIdentity)
                {
                    // lParam points to a CustomMsg whose lpData is JSON that deserializes into a
                    // tag and a content value.
                    CustomMsg customMsg = (CustomMsg)Marshal.PtrToStructure(lParam, typeof(CustomMsg));
                    TagContent data = JsonConvert.DeserializeObject<TagContent>(customMsg.lpData);
                    if (string.IsNullOrEmpty(data.tag))//标识检测
                    {
                        return IntPtr.Zero;
                    }
                    // The tag is trimmed and lowercased, so each comparison below lowercases its
                    // literal; for example " GetCefData " becomes "getcefdata" and matches the
                    // first branch.
                    data.tag = data.tag.Trim().ToLower();

                    if (data.tag == "getCefData".ToLower())
                    {
                        // Builds getCefData('uuid','token','roleId','orgId','name'), taking role
                        // and org from the auth marked as the current role. Only the real name is
                        // JavaScript-escaped, so a quote in it cannot end its single-quoted
                        // argument early.
                        string Cmd = string.Format(@"getCefData('{0}','{1}','{2}','{3}','{4}')", GlobalData.User.Uuid, GlobalData.User.Token
                            , GlobalData.User.UserAuths.Find(ua => ua.IsCurrentRole).RoleId
                            , GlobalData.User.UserAuths.Find(ua => ua.IsCurrentRole).OrgId
                            , HttpUtility.JavaScriptStringEncode(GlobalData.User.RealName));
                        if (browser.Browser != null)
                        {
                            // The script targets the URL of the currently focused frame and is
                            // skipped while no browser exists.
                            browser.ExecuteJavaScript(Cmd, browser.Browser.GetFocusedFrame().Url, 0);
                            logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：getCefData");
                        }
                    }
                    #region 功能方法
                    else if (data.tag == "InfoModified".ToLower())
                    {
                        // Content "2" shows the session-expired window wired to
                        // AppViewModel.restart, "0" re-queries the profile, and any other value
                        // does nothing.
                        if (data.content == "2")//token失效
                        {
                            logger.Info("统一授权token失效");
                            AppViewModel.ShowInfomationWindow("用户身份信息已过期", AppViewModel.restart, "请重新登录", "pack://application:,,,/Student;component/Resources/Images/MainPage/img_duanwang@2x.png");
                        }
                        else if (data.content == "0")
                        {
                            StudentAccount studentAccount = null;
                            string queryMessage = "";
                            var authApi = new AuthApi();
                            // On success the new avatar URL is stored and HeaderImg is raised on
                            // the main view model so the bound header image refreshes. A failed
                            // query changes nothing.
                            if (authApi.QueryUserInfo(GlobalData.User.Uuid, out studentAccount, out queryMessage))
                            {
                                GlobalData.User.AvatarUrl = studentAccount.AvatarUrl;
                                ServiceLocator.Current.GetInstance<MainViewModel>().RaisePropertyChanged("HeaderImg");

                                // After a one-second pause on a thread-pool thread, the callback
                                // runs FocusingFinish, which marshals back to the UI thread
                                // itself.
                                Task.Run(async () =>
                                {
                                    await Task.Delay(1000);
                                    focusingCallBack.Invoke();
                                });
                            }
                        }
                    }
                    else if (data.tag == "OutofService".ToLower())
                    {
                        CommonHelper.MsgBoxCreate(data.content);
                    }
                    #endregion
                }
                else if (msg == Constant.WM_SETFOCUS && cefFrame != null)
                {
                    string script = "reloadWindow()";
                    browser.ExecuteJavaScript(script, browser.Browser.GetFocusedFrame().Url, 0);
                    logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：" + script);
                }
            }
            catch (Exception ex)
            {
                // Any failure in parsing or handling, such as malformed JSON, is logged here
                // instead of escaping the window procedure.
                logger.Error(ex);
            }
            return IntPtr.Zero;
        }

        public void FocusingFinish(params object[] paramObjs)
        {
            // Dispatcher.Invoke is needed because this is called from a background task. It blocks
            // that task until the personal-center page is cleared and the menu is switched to
            // "Main".
            Application.Current.Dispatcher.Invoke(() =>
            {
                AppViewModel.Main.CurrentMyCenterPage = MyCenterPage.None;
                AppViewModel.Main.SwitchMenu("Main");
            });

        }
    }
}
