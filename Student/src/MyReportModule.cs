/*
 * Hosts the report page in the embedded browser and answers its tagged requests. It returns the
 * user's uuid, token and current role id, reacts to an expired token, refreshes the avatar after a
 * profile change, and shows service-outage messages. A focus message asks the page to reload
 * itself.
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
using System.Windows;
using Util;
using Newtonsoft.Json;

namespace Student
{
    public class MyReportModule : CefModuleBase
    {
        public delegate void FocusingCallBack(params object[] paramObjs);

        private static Logger logger = LogManager.GetLogger(typeof(PersonalCenterModule).FullName);

        private Action personalCenterCallback;

        private FocusingCallBack focusingCallBack;

        public MyReportModule(string startUpSite,          Action personalCenterCallback)
            : base(startUpSite)
        {
            // FocusingFinish has an empty body in this class, so the delayed callback scheduled
            // after a profile refresh has no visible effect.
            focusingCallBack = new FocusingCallBack(FocusingFinish);
        }

        public override IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                base.MainWindowProc(hwnd, msg, wParam, lParam, ref handled);
                // Only JS-to-C# messages whose wParam equals this module's ModeuleIdentity are
                // parsed; the tag is trimmed and lowercased before the literal comparisons.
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
                        // Sends three unescaped arguments: uuid, token, and the id of the auth
                        // marked as the current role.
                        string Cmd = string.Format(@"getCefData('{0}','{1}','{2}')", GlobalData.User.Uuid, GlobalData.User.Token
                            , GlobalData.User.UserAuths.Find(ua => ua.IsCurrentRole).RoleId);
                        if (browser.Browser != null)
                        {
                            browser.ExecuteJavaScript(Cmd, browser.Browser.GetFocusedFrame().Url, 0);
                            logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：getCefData");
                        }
                    }
                    #region 功能方法
                    else if (data.tag == "InfoModified".ToLower())
                    {
                        // Content "2" opens the expired-session window wired to
                        // AppViewModel.restart, and "0" re-queries the profile.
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
                            // On success the avatar URL is updated and HeaderImg is raised so the
                            // header image rebinds, and a callback is queued to run after one
                            // second.
                            if (authApi.QueryUserInfo(GlobalData.User.Uuid, out studentAccount, out queryMessage))
                            {
                                GlobalData.User.AvatarUrl = studentAccount.AvatarUrl;
                                ServiceLocator.Current.GetInstance<MainViewModel>().RaisePropertyChanged("HeaderImg");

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
                    // The null-conditional operators guard only the URL lookup; ExecuteJavaScript
                    // is still called on browser.
                    browser.ExecuteJavaScript(script, browser?.Browser?.GetFocusedFrame().Url, 0);
                    logger.Info("执行js方法：" + browser?.Browser?.GetFocusedFrame().Url + "-方法：" + script);
                }
            }
            catch (Exception ex)
            {
                // Failures from parsing or any branch are logged, and the procedure still returns
                // IntPtr.Zero.
                logger.Error(ex);
            }
            return IntPtr.Zero;
        }



        /// <summary>
        /// Empty body; this is what focusingCallBack invokes after a profile refresh.
        /// </summary>
        public void FocusingFinish(params object[] paramObjs)
        {

        }
    }
}
