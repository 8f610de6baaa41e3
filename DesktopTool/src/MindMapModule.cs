/*
 * Opens a mind map page in its own window when the hosted page asks for it. The base window
 * procedure runs first for every message. Then a WM_JSTOCSHARP message whose tag matches
 * OpenMindMap and whose content starts with "http" either builds a new FrameWindow around a fresh
 * CefModuleBase or navigates the existing one. While that window is open the parent window stays
 * hidden, and it is shown and activated again when the window closes.
 */
using NLog;
using Rostrum.Controls;
using Rostrum.Entity;
using MyMessageHub;
using Rostrum.Util;
using System;
using System.Windows.Controls;
using Newtonsoft.Json;
using DigiBook.DataTrack;
using System.Runtime.InteropServices;

namespace DesktopTool
{
    public class MindMapModule : CefModuleBase
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Kept across messages so later requests reuse the open window instead of creating
        /// another.
        /// </summary>
        public FrameWindow frameWindow;
        CefModuleBase module;
        /// <summary>
        /// String form of the frame window's handle, captured right after the window is shown.
        /// </summary>
        private string CurrentWinHnd;
        public MindMapModule(string startUpSite) : base(startUpSite)
        {
        }
        public override IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                base.MainWindowProc(hwnd, msg, wParam, lParam, ref handled);
                if (msg == Constant.WM_JSTOCSHARP)
                {
                    CustomMsg msgData = (CustomMsg)Marshal.PtrToStructure(lParam, typeof(CustomMsg));
                    TagContent clientMsgObj = JsonConvert.DeserializeObject<MyMessageHub.TagContent>(msgData.lpData);
                    if (string.IsNullOrEmpty(clientMsgObj.tag)) { return IntPtr.Zero; }
                    clientMsgObj.tag = clientMsgObj.tag.Trim().ToLower();
                    if (CefMethod.IsMatch(CefMethod.CefMethods.OpenMindMap, clientMsgObj.tag) && clientMsgObj.content != null && clientMsgObj.content.ToLower().StartsWith("http"))
                    {
                        // A window that was closed reports IsLoaded false, so a new module and
                        // window replace it.
                        if (frameWindow == null || !frameWindow.IsLoaded)
                        {
                            module = new CefModuleBase(clientMsgObj.content);
                            frameWindow = new FrameWindow(module, "思维导图");
                            ParetnWin.Hide();
                            frameWindow.Closed += (s, e) =>
                            {
                                ParetnWin.Show();
                                ParetnWin.Activate();
                                ParetnWin.Focus();
                            };
                            frameWindow.Show();
                            CurrentWinHnd = CommonHelper. GetCurrenthWnd(frameWindow).ToString();
                        }
                        else
                        {
                            // Reusing the window navigates the existing module and brings the
                            // window back from minimised to the front.
                            module.NavigateTo(clientMsgObj.content);
                            frameWindow.ShowRestore();
                            frameWindow.Activate();
                            frameWindow.Focus();
                        }
                    }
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
