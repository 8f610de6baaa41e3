/*
 * Opens the task centre page in one FrameWindow, from Execute or from the hub messages
 * "TaskCentreNav" and "OpenTask_center". Navigate reads its first argument as "url" or "url;flag":
 * the part before the semicolon picks the page, and the flag "forceReloadWindow" closes the window
 * and rebuilds it at the default task centre URL. When an existing window is navigated, the stored
 * window handle is appended as a state query parameter. Execute also clears the user's task banner
 * setting the first time, saves it and hides the banner on the clicked button's model.
 */
using DigiBook.DataTrack;
using Rostrum.Controls;
using Rostrum.Entity;
using Rostrum.Entity.DataTrack;
using MyMessageHub;
using Rostrum.Util;
using System;
using System.Linq;
using System.Windows;

namespace DesktopTool.Commands
{
    public class TaskCentreCommand : BaseImageRadioButtonCommand
    {
        public new event EventHandler CanExecuteChanged;
        private Action ClassAction;
        private TaskCentreModule module;
        private FrameWindow frameWindow;
        private string CurrentWinHnd;
        public TaskCentreCommand()
        {
            MyMessageHub.MessageHub.Register("TaskCentreNav", Navigate);
            MyMessageHub.MessageHub.Register("OpenTask_center", o =>
            {
                Navigate(o);
                return true;
            });
        }

        private void FrameWindow_Closed(object sender, EventArgs e)
        {
        }

        public override void Execute(object parameter)
        {
            // An empty string keeps the default URL, and with an open window it only restores it.
            Navigate("");
            ClassAction?.Invoke();
            MyMessageHub.MessageHub.Execute("OpenBackGroundCanvas");
            TrackService.SingleTon.TrackDataOnce(new RecClikTaskCentre(), DateTime.Now.ToString("yyyyMMddHHmmssff"));
            // The flag is saved for the current user, so the banner stays hidden on later runs.
            if (GlobalData.CurrentUserSettings.Setting.ShowNewBanner_Task)
            {
                GlobalData.CurrentUserSettings.Setting.ShowNewBanner_Task = false;
                UserSettingHelper.Instance.MakeSetting(GlobalData.User.Uuid, GlobalData.CurrentUserSettings.Setting, true);
                // Only when the button is an ImgRbtWithoutText is its bound FunctionModel updated
                // to hide the banner at once.
                if (parameter is ImgRbtWithoutText)
                {
                    (((FrameworkElement)parameter).DataContext as FunctionModel).IsShowBanner_Task = false;
                }
            
            }
        }

        private bool Navigate(params object[] p)
        {
            string strUrl = Rostrum.BusinessContext.BusinessUrl.TaskCentre;
            // Navigate needs at least one non-null argument, since p[0].ToString() is called
            // without checks.
            if (!string.IsNullOrEmpty(p[0].ToString()))
            {
                if (p[0].ToString().Contains(";"))
                {
                    // "<url>;forceReloadWindow" keeps only "<url>".
                    strUrl = p[0].ToString().Split(';')[0];
                }
                else
                {
                    strUrl = p[0].ToString();
                }
            }

            if (frameWindow == null || !frameWindow.IsLoaded)
            {
                module = new TaskCentreModule(strUrl);
                frameWindow = new FrameWindow(module, "任务中心");
                frameWindow.Show();
                CurrentWinHnd = Rostrum.Util.CommonHelper.GetCurrenthWnd(frameWindow).ToString();
            }
            else
            {
                // The separator depends on whether the URL already has a query: "<url>" becomes
                // "<url>?state=<h>" and "<url>?x=1" becomes "<url>?x=1&state=<h>".
                if (strUrl.Contains("?"))
                {
                    strUrl = strUrl + "&state=" + CurrentWinHnd;
                }
                else
                {
                    strUrl = strUrl + "?state=" + CurrentWinHnd;
                }
                if (!string.IsNullOrEmpty(p[0].ToString()))
                {
                    if (p[0].ToString().Contains(";"))
                    {
                        // Only the text after the first semicolon is checked; any other flag falls
                        // through to a normal navigation.
                        if (p[0].ToString().Split(';')[1] == "forceReloadWindow")
                        {
                            // The rebuilt window opens the default task centre URL, not the
                            // requested one, and the method returns before the restore calls
                            // because the new window is already shown.
                            frameWindow.Close();
                            module = new TaskCentreModule(Rostrum.BusinessContext.BusinessUrl.TaskCentre);
                            frameWindow = new FrameWindow(module, "任务中心");
                            frameWindow.Show();
                            CurrentWinHnd = Rostrum.Util.CommonHelper.GetCurrenthWnd(frameWindow).ToString();
                            return true;
                        }
                        module.NavigateTo(strUrl);
                    }
                    else
                    {
                        module.NavigateTo(strUrl);
                    }
                }
                frameWindow.ShowRestore();
                frameWindow.Activate();
                frameWindow.Focus();
            }
            return true;
        }
    }
}
