/*
 * Relays requests from the embedded page's script to the host window. The base handler runs first,
 * then a WM_JSTOCSHARP message's payload is copied out of lParam and its JSON read into a tag and
 * content. The lowercased tag picks a named MessageHub command, and most of these navigate to
 * another centre. A mind-map tag with http content opens a second browser window on first use;
 * later requests reuse that window and its module, navigating with the saved window handle
 * appended. Errors are logged, and every path returns zero.
 */
using
 WeldeRo;
using NLog;
using Rostrum.Controls;
using Rostrum.Entity;
using MyMessageHub;
using Rostrum.Util;
using Rostrum.Util.HttpEngine;
using Xilium.CefGlue.WindowsForms;

using System;
using System.Runtime.InteropServices;

namespace DesktopTool
{
    public partial class EducationalResearchModule:CefModuleBase
    {
        private static Logger logger = LogManager.GetLogger(typeof(EducationalResearchModule).FullName);
        /// <summary>
        /// Holds the mind-map window; it is replaced whenever it is null or no longer loaded.
        /// </summary>
        private FrameWindow frameWindow;
        /// <summary>
        /// Browser module shown inside frameWindow, kept so later requests can navigate it without
        /// a new window.
        /// </summary>
        private CefModuleBase module;
        /// <summary>
        /// Text of the mind-map window's handle, captured when the window is created and appended
        /// to later URLs.
        /// </summary>
        private string CurrentWinHnd;
        public EducationalResearchModule(String startUpSite) : base(startUpSite)
        {
            this.ModeuleIdentity = enumModule.None;
        }


        #region 与js通信的方式
        public override IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                // Runs for every message before any tag is handled, so base processing is never
                // skipped here.
                base.MainWindowProc(hwnd, msg, wParam, lParam, ref handled);
                if (msg == Constant.WM_JSTOCSHARP)
                {
                    TagContent jo;
                    CustomMsg msgSTR = new CustomMsg();
                    // lParam must point to a CustomMsg structure; its lpData string carries the
                    // JSON.
                    CustomMsg cmsg = (CustomMsg)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, msgSTR.GetType());
                    // A JSON null gives a null object, so the tag check below throws and the catch
                    // logs it.
                    jo = Newtonsoft.Json.JsonConvert.DeserializeObject<TagContent>(cmsg.lpData);
                    if (string.IsNullOrEmpty(jo.tag))
                        return IntPtr.Zero;
                    // Normalising lets e.g. " OpenCase " match the lowercased literal "opencase"
                    // below.
                    jo.tag = jo.tag.Trim().ToLower();
                    if (jo.tag == "user_center".ToLower())
                    {
                        MyMessageHub.MessageHub.Execute("PersonalCenterNav", jo.content);
                    }
                    else if (jo.tag == "txc".ToLower())
                    {
                        MyMessageHub.MessageHub.Execute("InteractivecommunityNav", jo.content);
                    }else if(jo.tag== "OpenCase".ToLower())
                    {
                        MessageHub.Execute("OpenInteractiveTool",jo.content,true);
                    }
                    else if (jo.tag == "resource_center".ToLower())
                    {
                        MyMessageHub.MessageHub.Execute("ResCenterNav", jo.content,"forceReloadWindow");
                    }else if(jo.tag== "lesson_center".ToLower()||jo.tag== "lesson_display".ToLower()){
                        MessageHub.Execute("LessonCenterNav",jo.content,"forceReloadWindow");
                    }
                    else if(CefMethod.IsMatch(CefMethod.CefMethods.JStoCS_OpenMindMap,jo.tag)&&jo.content!=null&&jo.content.ToLower().StartsWith("http"))
                    {
                        // Only the first open, or one after the window is gone, uses the URL
                        // unchanged.
                        if (frameWindow == null || !frameWindow.IsLoaded)
                        {
                            module = new CefModuleBase(jo.content);
                            frameWindow = new FrameWindow(this.module, "思维导图", "");
                            frameWindow.Show();
                            // Read after Show so the window already has a handle to capture.
                            CurrentWinHnd = CommonHelper.GetCurrenthWnd(frameWindow).ToString();
                        }
                        else
                        {
                            jo.content = jo.content +
                                "&state=" + CurrentWinHnd;
                            module.NavigateTo(jo.content);

                            // Restores, activates and focuses the reused window so the new page is
                            // brought into view.
                            frameWindow.ShowRestore();
                            frameWindow.Activate();
                            frameWindow.Focus();

                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                logger.Error(ex);
            }

            return IntPtr.Zero;
        }

        public void Refresh()
        {
            // Reloads only once the underlying browser exists; before that, the call does nothing.
            if (browser.Browser != null)
            {
                this.ReFresh();
            }
        }
        #endregion


    }
}
