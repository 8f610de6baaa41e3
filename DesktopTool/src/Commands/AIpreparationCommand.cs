/*
 * Opens or brings forward one framed window that hosts the AI preparation module, either from the
 * message hub's "openAIpreparation" message or from Execute. The command keeps the window, its
 * module and the last URL loaded, so later calls reuse the window while it is loaded and only
 * navigate the module when the URL changes. Execute never creates the window itself: when none is
 * loaded it sets a global flag and sends "LessonCenterNav" instead. Both paths then ask the hub to
 * open the background canvas.
 */
using Rostrum.BusinessContext;
using Rostrum.Controls;
using Rostrum.Entity;
using MyMessageHub;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace DesktopTool.Commands
{
    public class AIpreparationCommand : ICommand
    {

        public new event EventHandler CanExecuteChanged;
        public string MsgNavParam = string.Empty;
        FrameWindow frameWindow;
        string CurrentSite = string.Empty;
        AIpreparationModule module;
        public AIpreparationCommand()
        {
            // The handler ignores its arguments and always navigates to the configured AI
            // preparation URL. The close handler is registered here, on each open message, rather
            // than in the constructor.
            MyMessageHub.MessageHub.Register("openAIpreparation", a =>
            {
                MyMessageHub.MessageHub.Register("CloseThisFrameWindow",CloseThisFrameWindow);
                Navigate(GlobalData.AIpreparationURL);
                MyMessageHub.MessageHub.Execute("OpenBackGroundCanvas");
                return true;
            });
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            parameter = parameter == null ? GlobalData.AIpreparationURL : parameter;
            // Navigatec returns false when no loaded window exists; only then is the lesson-centre
            // route taken.
            if (!Navigatec())
            {
                GlobalData.IsOpenAIpreparation = true;
                MyMessageHub.MessageHub.Execute("LessonCenterNav", "");
            }
            MyMessageHub.MessageHub.Execute("OpenBackGroundCanvas");
            DigiBook.DataTrack.TrackService.SingleTon.TrackDataOnce(new Rostrum.Entity.DataTrack.RecClikAIpreparation(), DateTime.Now.ToString("yyyyMMddHHmmssff"));

        }

        /// <summary>
        /// 模块导航,供MessageHub使用
        /// </summary>
        /// <param name="p">arg0:FullURL</param>
        /// <returns></returns>
        private bool Navigate(params object[] p)
        {
            bool bNav = false;

            // Only a string first argument is used as the URL; Navigate() with no arguments falls
            // back to the configured default.
            string strUrl = p.Count() > 0 && p[0] is string ? (string)p[0] : GlobalData.AIpreparationURL;
            // A navigation is needed only for a non-empty URL that differs from the last one, so
            // two calls with the same URL just restore the window.
            if (!string.IsNullOrEmpty(strUrl) && CurrentSite != strUrl)
            {
                bNav = true;
                CurrentSite = strUrl;
            }

            // A closed window reports IsLoaded false, so it is replaced; the new module is built
            // with the URL and needs no NavigateTo.
            if (frameWindow == null || !frameWindow.IsLoaded)
            {

                module = new AIpreparationModule(strUrl);

                frameWindow = new FrameWindow(module, "万卷要义AI备课助手");
                frameWindow.Show();
            }
            else
            {
                if (bNav)
                {
                    module.NavigateTo(strUrl);
                }
                frameWindow.ShowRestore();
                frameWindow.Activate();
                frameWindow.Focus();
            }
            return true;
        }
        private bool Navigatec()
        {
            if (frameWindow == null || !frameWindow.IsLoaded)
            {
                return false;
            }
            else
            {

                frameWindow.ShowRestore();
                frameWindow.Activate();
                frameWindow.Focus();
            }
            return true;
        }

        private bool CloseThisFrameWindow(params object[] p)
        {
            // Any exception from Close is swallowed, including the one raised when no window has
            // been created yet, and the handler still returns true.
            try
            {
                frameWindow.Close();
            }
            catch (Exception)
            {
            }
           
            return true;
        }

    }
}
