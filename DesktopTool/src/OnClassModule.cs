/*
 * Handles messages from the embedded page used to take a class. When a class is taken, it runs the
 * callback supplied by its creator and records the current grade and class on the business context
 * user. When the class is cancelled, it closes the parent window and clears those values.
 * Navigation and courseware tags become message-hub calls. Requests to open a book are debounced.
 * Matched tags return at once, and every other message goes to base.MainWindowProc.
 */
using Rostrum.Entity;
using Rostrum.Entity.HrefLink;
using MyMessageHub;
using Rostrum.Util;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows;
using Xilium.CefGlue;
using Newtonsoft.Json;
using Util.DB.Entity;
using Rostrum.Entity.Account;
using Rostrum.Entity.DataTrack;
using DigiBook.DataTrack;
using Rostrum.Controls;
using Rostrum.BusinessContext;
using System.Windows.Threading;
using DGBusinessContext;

namespace DesktopTool
{
    public class OnClassModule : CefModuleBase
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger(typeof(OnClassModule).FullName);
        /// <summary>
        /// 领课码回调函数,由NavigatoryBrowner给出
        /// </summary>
        Action onClassCallback;
        /// <summary>
        /// 显示卡顿情况下多次接受行为数据
        /// </summary>
        int ClickTimes { get; set; } = 0;
        /// <summary>
        /// onClassCallback may be null. It is stored and invoked each time a class_On message
        /// arrives.
        /// </summary>
        public OnClassModule(string startUpSite, Action onClassCallback)
            : base(startUpSite)
        {
            this.onClassCallback = onClassCallback;

        }
        public override IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                if (msg == Constant.WM_JSTOCSHARP)
                {
                    CustomMsg cm = Marshal.PtrToStructure<CustomMsg>(lParam);
                    TagContent tagContent = JsonConvert.DeserializeObject<TagContent>(cm.lpData);
                    if (String.IsNullOrEmpty(tagContent.tag))
                        return IntPtr.Zero;
                    // Tags are trimmed and lowercased before matching, so tag case does not
                    // matter.
                    tagContent.tag = tagContent.tag.Trim().ToLower();
                    //a1.1:领课成功
                    if (tagContent.tag == "class_On".ToLower())
                    {
                        // The callback runs before the content is parsed, so it fires even when
                        // the content has no '-'. If the content is null, Contains throws after
                        // the callback; the error is logged and the grade and class are not set.
                        if (onClassCallback != null)
                            onClassCallback();
                        if (tagContent.content.Contains("-"))
                        {
                            // For content "3-2", CurrentGrade becomes "3" and CurrentClass becomes
                            // "2". Parts after a second hyphen are ignored.
                            BusinessContext.CurrentUser.CurrentGrade = tagContent.content.Split('-')[0];
                            BusinessContext.CurrentUser.CurrentClass = tagContent.content.Split('-')[1];
                        }
                        return IntPtr.Zero;
                    }
                    //课程取消
                    else if (tagContent.tag == "class_Cancel".ToLower())
                    {
                        // Cancelling closes ParetnWin before clearing the grade and class, so the
                        // user's grade and class are null afterwards.
                        ParetnWin.Close();
                        BusinessContext.CurrentUser.CurrentGrade = null;
                        BusinessContext.CurrentUser.CurrentClass = null;
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "lesson_center".ToLower() || tagContent.tag == "lesson_display".ToLower())
                    {
                        //领课成功通知
                        MyMessageHub.MessageHub.Execute("LessonCenterNav", tagContent.content, "forceReloadWindow");
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "task_center".ToLower() || tagContent.tag == "task_display".ToLower())
                    {
                        // Each center/display tag pair and resource_center forward the content
                        // with the "forceReloadWindow" argument to the matching navigation hub
                        // message.
                        MyMessageHub.MessageHub.Execute("TaskCentreNav", tagContent.content, "forceReloadWindow");
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "resource_center".ToLower())
                    {
                        MyMessageHub.MessageHub.Execute("ResCenterNav", tagContent.content, "forceReloadWindow");
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "OpenCase".ToLower())
                    {
                        MyMessageHub.MessageHub.Execute("OpenInteractiveTool", tagContent.content, true);
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "EditCase".ToLower())
                    {
                        //打开课件编辑工具：timeFlag标识行为课件
                        MyMessageHub.MessageHub.Execute("OpenEditWin", tagContent.content);
                        return IntPtr.Zero;
                    }
                    else if (tagContent.tag == "OpenBook".ToLower() || tagContent.tag == "openGepBook".ToLower())
                    {
                        // Each message increments ClickTimes and starts its own one-second timer
                        // that resets it to 0. A second message inside that second sees a count of
                        // 2 and is dropped.
                        ClickTimes++;
                        DispatcherTimer Timer = new DispatcherTimer();
                        Timer.Interval = new TimeSpan(0, 0, 0, 1);
                        Timer.Tick += (s, e1) =>
                        {
                            Timer.IsEnabled = false;
                            ClickTimes = 0;
                        };
                        Timer.IsEnabled = true;
                        if (ClickTimes > 1)
                            return IntPtr.Zero;
                        logger.Info("打开教材：" + tagContent.content);
                        var model = JsonConvert.DeserializeObject<TeachInfoModel>(tagContent.content);
                        // default(OpenWay) is the enum's zero value; no open way is named here.
                        MyMessageHub.MessageHub.Execute("SwitchBookShelf", model, default(DigiBook.Entity.OpenWay));

                        return IntPtr.Zero;

                    }
                }
                // Only non-WM_JSTOCSHARP messages and unmatched tags reach the base
                // implementation.
                base.MainWindowProc(hwnd, msg, wParam, lParam, ref handled);
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
            return IntPtr.Zero;
        }
    }
}
