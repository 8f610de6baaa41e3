/*
 * Hosts the personal-center page and answers its tagged requests. It returns the user's uuid and
 * token, reacts to an expired token, refreshes the avatar after a profile change, shows outage
 * messages, and updates the stored account after a password change. Unlike the other modules, it
 * does not call base.MainWindowProc, and its focus handling checks for a focused frame before
 * running any script.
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
    public class PersonalCenterModule : CefModuleBase
    {
        public delegate void FocusingCallBack(params object[] paramObjs);

        private static Logger logger = LogManager.GetLogger(typeof(PersonalCenterModule).FullName);

        private Action personalCenterCallback;

        private FocusingCallBack focusingCallBack;

        public PersonalCenterModule(string startUpSite,          Action personalCenterCallback)
            : base(startUpSite)
        {
            focusingCallBack = new FocusingCallBack(FocusingFinish);
        }

        /// <summary>
        /// The base window procedure is not called, so only the messages checked here get any
        /// handling from this module.
        /// </summary>
        public override IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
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
                        // Only uuid and token are sent, and the script runs only when a focused
                        // frame exists.
                        string Cmd = string.Format(@"getCefData('{0}','{1}')", GlobalData.User.Uuid, GlobalData.User.Token);
                        if (browser.Browser?.GetFocusedFrame() != null)
                        {
                            browser.ExecuteJavaScript(Cmd, browser.Browser.GetFocusedFrame().Url, 0);
                            logger.Info("执行js方法：" + browser.Browser.GetFocusedFrame().Url + "-方法：getCefData");
                        }
                    }
                    #region 功能方法
                    else if (data.tag == "InfoModified".ToLower())
                    {
                        // Content "2" opens the expired-session window, and "0" refreshes the
                        // avatar but, unlike the other modules, schedules no focusing callback.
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
                            if (authApi.QueryUserInfo(GlobalData.User.Uuid, out studentAccount, out queryMessage))
                            {
                                GlobalData.User.AvatarUrl = studentAccount.AvatarUrl;
                                // Raising HeaderImg makes the main view model's bound header image
                                // pick up the new avatar URL.
                                ServiceLocator.Current.GetInstance<MainViewModel>().RaisePropertyChanged("HeaderImg");
                            }
                        }
                    }
                    else if (data.tag == "OutofService".ToLower())
                    {
                        CommonHelper.MsgBoxCreate(data.content);
                    }
                    else if (data.tag == "userChangePwd".ToLower() && !String.IsNullOrEmpty(GlobalData.UserID))
                    {
                        // Updates the account entry under the trimmed UserID with the current
                        // token, passing an empty second argument.
                        AccountUtils.Update(GlobalData.UserID.Trim(), "", GlobalData.User.Token);
                    }
                    #endregion
                }
                else if (msg == Constant.WM_SETFOCUS && cefFrame != null)
                {
                    // Exceptions from the reload are swallowed here without logging, so the outer
                    // catch never sees them.
                    try
                    {
                        string script = "reloadWindow()";
                        if (browser?.Browser?.GetFocusedFrame() != null)
                        {
                            browser.ExecuteJavaScript(script, browser?.Browser?.GetFocusedFrame()?.Url, 0);
                            logger.Info("执行js方法：" + browser?.Browser?.GetFocusedFrame().Url + "-方法：" + script);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from parsing or from any tag branch are logged, and the procedure
                // returns IntPtr.Zero.
                logger.Error(ex);
            }
            return IntPtr.Zero;
        }



        /// <summary>
        /// Empty body; it is bound to focusingCallBack in the constructor.
        /// </summary>
        public void FocusingFinish(params object[] paramObjs)
        {

        }
    }
}
