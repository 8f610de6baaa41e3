using WeldeRo;
using NLog;
using Rostrum.Controls;
using Rostrum.Entity;
using MyMessageHub;
using Rostrum.Util;
using Rostrum.Util.HttpEngine;
using Xilium.CefGlue.WindowsForms;

using System;
using System.Threading.Tasks;
using System.Windows;

namespace DesktopTool
{
    public partial class TaskCentreModule:CefModuleBase
    {
        private static Logger logger = LogManager.GetLogger(typeof(TaskCentreModule).FullName);
        public TaskCentreModule(String startUpSite) : base(startUpSite)
        {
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
                    if (jo.tag == "SetClipboard".ToLower()||jo.tag.ToLower()== "SetClipboardV1".ToLower())//任务中心复制功能
                    {
                        System.Windows.Clipboard.SetDataObject(jo.content);
                        logger.Info("任务中心复制：" + jo.content);
                        return IntPtr.Zero;
                    }
                    else if (jo.tag == "OpenBook".ToLower()||jo.tag== "openGepBook".ToLower())//任务中心-点击教材封面打开教材任务
                    {
                        string context = jo.content;
                        logger.Info("打开教材：" + context);
                        TeachInfoModel model = Newtonsoft.Json.JsonConvert.DeserializeObject<TeachInfoModel>(context);
                        MessageHub.Execute("SwitchBookShelf", model, DigiBook.Entity.OpenWay.Task);
                        return IntPtr.Zero;
                    }
                    else if (jo.tag == "ToCreate".ToLower())//返回教师端创建自建课程任务
                    {
                        MessageHub.Execute("ToCreateInteractiveTool",jo.content);
                        return IntPtr.Zero;
                    }
                    else if(CefMethod.IsMatch(CefMethod.CefMethods.JStoCS_OpenWordStudy,jo.tag)){//打开单次学司窗口
                        MessageHub.Execute("OpenWordsStudyWindow", jo.content);
                        return IntPtr.Zero;
                    }
                    else if (jo.tag == "EditCase".ToLower())//任务列表中修改课程
                    {
                        MessageHub.Execute("OpenEditWin", jo.content);//打开编辑课程窗口
                        return IntPtr.Zero;
                    }
                    else if (jo.tag == "OpenPreview".ToLower())//发送预习任务
                    {
                        MessageHub.Execute("OpenPreview", jo.content);//打开预览窗口
                        return IntPtr.Zero;
                    }
                    else if (jo.tag == "ClosePreview".ToLower())//关闭预览窗口,保存课程信息到课程中心
                    {
                        MessageHub.Execute("ClosePreview");//关闭预览窗口
                        return IntPtr.Zero;
                    }
                }
                //消息中路由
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
