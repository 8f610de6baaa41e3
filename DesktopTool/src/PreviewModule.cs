/*
 * Preview module that links page scripts to application windows in both directions. At
 * construction it registers a "SaveParentWin" MessageHub handler that calls the same-named
 * function in the page. MainWindowProc maps script tags to MessageHub commands that open or close
 * previews, navigate, open a case, textbook, word study or edit window, or create a course. Each
 * matched tag returns at once. Other messages go to the base handler, whose result is dropped, and
 * zero is always returned.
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

namespace DesktopTool
{
    /// <summary>
    /// 预习模块
    /// </summary>
    public partial class PreviewModule : CefModuleBase
    {
        private static Logger logger = LogManager.GetLogger(typeof(PreviewModule).FullName);

        public PreviewModule(String startUpSite) : base(startUpSite)
        {
            // The handler captures startUpSite and browser, and it reports true even when no
            // script is run.
            MessageHub.Register("SaveParentWin", delegate(object[] o)//保存课程信息到课程中心
            {
                // With no arguments the page function is called with none.
                string fun = string.Format("SaveParentWin()");
                if (o.Length > 0)
                {
                    string argu = o[0].ToString();
                    // Serialising the string produces a quoted, escaped literal: an argument of 42
                    // gives SaveParentWin("42").
                    fun = string.Format("SaveParentWin({0})", Newtonsoft.Json.JsonConvert.SerializeObject(argu));
                }
                if (browser.Browser != null)
                {
                    // Targets the startup site's URL, not whichever frame has focus.
                    browser.ExecuteJavaScript(fun, startUpSite, 0);
                    logger.Info("执行js方法：" + startUpSite + "-方法：" + fun);
                }

                return true;
            });
        }


        public override IntPtr MainWindowProc(System.IntPtr hwnd, int msg, System.IntPtr wParam, System.IntPtr lParam, ref bool handled)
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
                    if (jo.tag == "OpenPreview".ToLower())//发送预习任务
                    {
                        MessageHub.Execute("OpenPreview", jo.content);//打开预览窗口
                        return IntPtr.Zero;
                    }
                    else if (jo.tag == "resource_center_share".ToLower())
                    {
                        // The extra "forceReloadWindow" argument travels with the navigation
                        // request.
                        MyMessageHub.MessageHub.Execute("ResCenterNav", jo.content,"forceReloadWindow");
                        return IntPtr.Zero;
                    }
                    else if (jo.tag == "ClosePreview".ToLower())//关闭预览窗口
                    {
                        MessageHub.Execute("ClosePreview");//关闭预览窗口
                        return IntPtr.Zero;
                    }
                    else if (jo.tag == "OpenCase".ToLower())//开始上课
                    {
                        MessageHub.Execute("OpenInteractiveTool", jo.content,true);//打开互动课堂窗口
                        return IntPtr.Zero;
                    }
                    else if (jo.tag == "OpenBook".ToLower() || jo.tag == "openGepBook".ToLower())//课程中心-点击教材封面打开教材
                    {
                        string context = jo.content;
                        logger.Info("打开教材：" + context);
                        // Content must be JSON for a TeachInfoModel; malformed text throws and is
                        // logged by the catch.
                        TeachInfoModel model = Newtonsoft.Json.JsonConvert.DeserializeObject<TeachInfoModel>(context);
                        // The book is always opened the NewClass way, whichever of the two tags
                        // matched.
                        MessageHub.Execute("SwitchBookShelf", model, DigiBook.Entity.OpenWay.NewClass);
                        return IntPtr.Zero;
                    }
                    else if (jo.tag == "ToCreate".ToLower())//在模板中心创建课程
                    {
                        MessageHub.Execute("ToCreateInteractiveTool", jo.content);
                        return IntPtr.Zero;
                    }
                    else if (CefMethod.IsMatch(CefMethod.CefMethods.JStoCS_OpenWordStudy, jo.tag))//打开单次学司窗口
                    {
                        MessageHub.Execute("OpenWordsStudyWindow", jo.content);
                        return IntPtr.Zero;
                    }
                    else if (jo.tag == "EditCase".ToLower())
                    {
                        MessageHub.Execute("OpenEditWin", jo.content);
                        return IntPtr.Zero;
                    }
                }
                // Reached only by unmatched tags and non-script messages; the base return value is
                // ignored.
                base.MainWindowProc(hwnd, msg, wParam, lParam, ref handled);
            }
            catch (System.Exception ex)
            {
                logger.Error(ex);
            }

            return IntPtr.Zero;
        }




    }
}
