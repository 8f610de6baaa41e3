/*
 * Answers script messages from the page, and this handler never calls the base one. The getCefData
 * tag sends the current user's uuid, token and current role id back into the page. closeWindow
 * closes the parent window, and InfoModified with content "2" or "1" starts the re-login or
 * forgot-password flow. When the window gains focus once cefFrame is set, the page's
 * reloadWindow() runs. Exceptions are logged and zero is returned.
 */
using WeldeRo;
using NLog;
using Rostrum.Controls;
using Rostrum.Entity;
using MyMessageHub;
using Rostrum.Util;
using Rostrum.Util.HttpEngine;
using Xilium.CefGlue.WindowsForms;

using System;
using System.Windows;

namespace DesktopTool
{
    public partial class GenralModule:CefModuleBase
    {
        private static Logger logger = LogManager.GetLogger(typeof(GenralModule).FullName);
        public GenralModule(String startUpSite) : base(startUpSite)
        {
        }


        public override IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                if (msg == Constant.WM_JSTOCSHARP)
                {
                    TagContent jo;
                    CustomMsg msgSTR = new CustomMsg();
                    CustomMsg cmsg = (CustomMsg)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, msgSTR.GetType());
                    jo = Newtonsoft.Json.JsonConvert.DeserializeObject<TagContent>(cmsg.lpData);
                    if (string.IsNullOrEmpty(jo.tag))
                        return IntPtr.Zero;
                    jo.tag = jo.tag.Trim().ToLower();
                    if (jo.tag == "getCefData".ToLower()) //网页向客户端请求数据
                    {
                        // E.g. uuid "u1", token "t1" and role "r1" give
                        // getCefData('u1','t1','r1'). Find returns the first auth flagged current;
                        // if none is, RoleId throws and the catch logs it.
                        string fun = string.Format(@"getCefData('{0}','{1}','{2}')",
                            GlobalData.User.Uuid,
                            GlobalData.User.Token,
                            GlobalData.User.UserAuths.Find(ua => ua.IsCurrentRole).RoleId);
                        if(browser.Browser!=null){
                            // Runs in the currently focused frame, named by its URL, with a line
                            // number of 0.
                            browser.ExecuteJavaScript(fun,browser.Browser.GetFocusedFrame().Url,0);
                            logger.Info("执行js方法："+browser.Browser.GetFocusedFrame().Url+"-方法：getCefData");
                        }
                    }
                    else if (jo.tag == "closeWindow".ToLower())//网页向客户端发送关闭窗口的消息
                    {
                        ParetnWin.Close();
                    }
                    else if (jo.tag == "InfoModified".ToLower())//用户信息更改
                    {
                        // Content is compared as exact text; any value other than "2" or "1" does
                        // nothing.
                        if (jo.content == "2")//token失效
                        {
                            logger.Info("统一授权token失效");
                            // Relogin is sent only if the user confirms with OK.
                            if (DialogResultEx.OK == MessageBoxWindow.DgShow("用户身份信息已过期", "请重新登录"))
                            {
                                MyMessageHub.MessageHub.Execute("Relogin",false);
                            }
                        }
                        else if (jo.content == "1")//忘记密码
                        {
                            MyMessageHub.MessageHub.Execute("AterForgetPWD");
                        }
                    }
                }
                else if(msg==Constant.WM_SETFOCUS&&cefFrame!=null)
                {
                    // Runs on every focus message, so the page reloads each time this window
                    // regains focus.
                    string fun = "reloadWindow()";
                    if(browser.Browser!=null){
                        browser.ExecuteJavaScript(fun,browser.Browser.GetFocusedFrame().Url,0);
                        logger.Info("执行js方法："+browser.Browser.GetFocusedFrame().Url+"-方法："+fun);
                    }
                }
            }
            catch (System.Exception ex)
            {
                logger.Error(ex);
            }

            return IntPtr.Zero;
        }


    }
}
