/*
 * Turns page script tags into interactive-classroom window commands sent through MessageHub. Each
 * matched tag returns zero at once and skips the base handler. Unmatched tags and other messages
 * fall through to the base handler, and its result is returned. Opening a case picks the edit or
 * normal variant from a static field on TeachToolCommand, then hides the toolbar; closing shows
 * both toolbars again. ReturnToHome sends the browser back to its base URL.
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
using DesktopTool.Commands;
using DesktopTool.Controls;

namespace DesktopTool
{
    public partial class InteractiveModule:CefModuleBase
    {
        private static Logger logger = LogManager.GetLogger(typeof(OnClassModule).FullName);
        public InteractiveModule(String startUpSite) : base(startUpSite)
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
                    if (jo.tag == "ToCases".ToLower())
                    {
                        // The type test keeps other parents and null from receiving the title
                        // image.
                        if (ParetnWin is InteractiveToolFrameWindow)
                        {
                            (ParetnWin as InteractiveToolFrameWindow).TitleImgSource = jo.content;
                        }
                        return IntPtr.Zero;
                    }
                    else if (jo.tag == "OpenCase".ToLower())//上课
                    {
                        // A non-null static edit window means a case is opened from edit mode, so
                        // the edit variant is used.
                        if (TeachToolCommand.interactiveFrameWindowForEdit != null)
                        {
                            MessageHub.Execute("OpenInteractiveToolFromEdit", jo.content);
                        }
                        else
                        {
                            MessageHub.Execute("OpenInteractiveTool", jo.content);//打开互动课堂窗口
                        }
                        MessageHub.Execute("HideToolBar");//隐藏工具栏
                        return IntPtr.Zero;
                    }
                    else if(CefMethod.IsMatch(CefMethod.CefMethods.JStoCS_CloseInteractiveTool,jo.tag))
                    {
                        // The close is followed by showing both toolbars, undoing the hide done
                        // when a case opens.
                        MessageHub.Execute("CloseInteractiveToolFrameWindow");
                        MessageHub.Execute("ShowToolBarH");
                        MessageHub.Execute("ShowToolBarV");
                        return IntPtr.Zero;
                    }
                    else if (jo.tag == "MinimizeCase".ToLower())//上课的最小化
                    {
                        MessageHub.Execute("MinimizeInteractiveToolFrameWindow");
                        return IntPtr.Zero;
                    }
                    else if (jo.tag == "ToCreate".ToLower())//在模板中心创建课程
                    {
                        MessageHub.Execute("ToCreateInteractiveTool");
                        return IntPtr.Zero;
                    }else if(jo.tag== "CloseEdit".ToLower())//编辑关闭
                    {
                        MessageHub.Execute("CloseEditWin");
                        return IntPtr.Zero;
                    }
                }
                // Only messages no branch above handled reach here, including unknown tags; the
                // base result is returned as is.
                return base.MainWindowProc(hwnd, msg, wParam, lParam, ref handled);
            }catch(System.Exception ex)
            {
                logger.Error(ex);
                // On any exception the base handler is skipped and zero is returned.
                return IntPtr.Zero;
            }
            
        }

        /// <summary>
        /// Expects the parent window to be an InteractiveFrameWindow; otherwise the cast gives null
        /// and the title line throws.
        /// </summary>
        public void ReturnToHome()//返回课程中心
        {
            // baseUrl comes from the base class; navigating to it restores the starting page.
            NavigateTo(baseUrl);
            (this.ParetnWin as InteractiveFrameWindow).CenterTitleVisible=false;
        }
    }
}
