/*
 * Passes each window message to the base handler first. For script messages it then copies the
 * payload out of lParam, parses its JSON and trims and lowercases the tag. Any failure is logged,
 * and zero is always returned.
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
    public partial class HomeworkModule:CefModuleBase
    {
        private static Logger logger = LogManager.GetLogger(typeof(HomeworkModule).FullName);
        public HomeworkModule(String startUpSite) : base(startUpSite)
        {
            
        }

       

        public override IntPtr MainWindowProc(System.IntPtr hwnd, int msg, System.IntPtr wParam, System.IntPtr lParam, ref bool handled)

        {
            try
            {
                // Base handling happens for every message, whatever follows.
                base.MainWindowProc(hwnd, msg, wParam, lParam, ref handled);
                if (msg == Constant.WM_JSTOCSHARP)
                {
                    TagContent jo;
                    CustomMsg msgSTR = new CustomMsg();
                    CustomMsg cmsg = (CustomMsg)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, msgSTR.GetType());
                    jo = Newtonsoft.Json.JsonConvert.DeserializeObject<TagContent>(cmsg.lpData);
                    // A payload without a tag returns at once.
                    if (string.IsNullOrEmpty(jo.tag))
                        return IntPtr.Zero;
                    jo.tag = jo.tag.Trim().ToLower();
                }
            }
            catch (System.Exception ex)
            {
                // Malformed JSON or a bad payload ends up here and is only logged.
                logger.Error(ex);
            }

            return IntPtr.Zero;
        }




    }
}
