using NLog;
using Rostrum.Controls;
using Rostrum.Entity;
using MyMessageHub;
using Rostrum.Util;
using System;
using System.Windows.Controls;
using Newtonsoft.Json;
using System.Runtime.InteropServices;

namespace DesktopTool
{
    //专门用于点名作业
    public class RollCallModule : CefModuleBase
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        public RollCallModule(string startUpSite) : base(startUpSite)
        { 
        }
        public override IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                if (msg == Constant.WM_JSTOCSHARP)
                {

                    CustomMsg msgData = (CustomMsg)Marshal.PtrToStructure(lParam, typeof(CustomMsg));
                    TagContent clientMsgObj = JsonConvert.DeserializeObject<MyMessageHub.TagContent>(msgData.lpData);
                    if (string.IsNullOrEmpty(clientMsgObj.tag)) { return IntPtr.Zero; }
                    clientMsgObj.tag = clientMsgObj.tag.Trim().ToLower();
                    if (CefMethod.IsMatch(CefMethod.CefMethods.GoToAddIpaStudent, clientMsgObj.tag))
                    {
                        MessageHub.Execute("TriggerPersonalCtr", clientMsgObj.content);
                        return IntPtr.Zero;
                    }

                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            return base.MainWindowProc(hwnd, msg, wParam, lParam, ref handled);
        }
    }
}
