/*
 * Manages three web windows, each a FrameWindow around a web module: the research window, a
 * personal-center window and a preview window. They are opened by Execute or by the hub messages
 * registered in the constructor. Navigate reuses a loaded research window and rebuilds it only
 * when given a non-empty site; a "Refresh" request reloads the current page instead. Navigatec and
 * CloseThisFrameWindowP open and close the personal-center window in step with the messages
 * exchanged with PersonalCenterCommand. ShowPreviewToolWin replaces any earlier preview window,
 * and the optional class action runs after the research and personal-center windows are shown.
 */
using DesktopTool.Controls;
using System;
using System.Linq;
using Rostrum.Base;
using Rostrum.Controls;
using Rostrum.Util;
using System.Windows;
using MyMessageHub;

namespace DesktopTool.Commands
{
    public class EducationalResearchCommand : BaseImageRadioButtonCommand
    {
        private Action ClassAction;
        private FrameWindow frameWindow;
        private FrameWindow frameWindowc;//个人中心FrameWindow
        string CurrentWinHnd;
        EducationalResearchModule module;
        PersonalCenterModule personalCenterModule;
        private FrameWindow InteractivecommunityWindow;
        private PreviewModule previewModule;
        public new event EventHandler CanExecuteChanged;
        public EducationalResearchCommand(Action classAction = null)
        {
            this.ClassAction = classAction;
            MessageHub.Register("EducationalResearchNav", Navigate);
            MessageHub.Register("PersonalCenterNav", Navigatec);
            MessageHub.Register("CloseThisFrameWindowP", CloseThisFrameWindowP);
            // The handler opens a preview for its first argument and does nothing on an empty
            // argument list; it reports true either way.
            MessageHub.Register("InteractivecommunityNav", o =>
            {
                if (o.Count() > 0)
                {
                    ShowPreviewToolWin(o[0].ToString());
                }
                return true;
            });
        }
        public override void Execute(object parameter)
        {
            // An empty string makes Navigate use the default research address, or just bring a
            // loaded window forward.
            Navigate("");
            if (ClassAction != null)
            {
                ClassAction();
            }
            MessageHub.Execute("OpenBackGroundCanvas");
            //埋数据
            DigiBook.DataTrack.TrackService.SingleTon.TrackDataOnce(new Rostrum.Entity.DataTrack.RecEduResearch(), DateTime.Now.ToString("yyyyMMddHHmmssff"));
        }
        /// <summary>
        /// Returns false only when the first argument is missing or not a string. A non-empty first
        /// argument is a site to load, and an optional second argument of "Refresh" reloads the
        /// page instead of showing the window. Example: ("", "Refresh") does nothing when no window
        /// is loaded; with a loaded window it calls module.Refresh and returns without activating
        /// it.
        /// </summary>
        private bool Navigate(params object[] p)
        {
            if (p.Count() > 0 && p[0] is string)
            {
                bool isSit = false;
                string site = Rostrum.BusinessContext.BusinessUrl.EducationalResearch;
                if (!string.IsNullOrEmpty(p[0].ToString()))
                {
                    isSit = true;
                    site = p[0].ToString();
                }
                if (frameWindow == null || !frameWindow.IsLoaded)
                {
                    // A refresh request must not create a window, so it returns before anything is
                    // built.
                    if (p.Count() > 1 && p[1].ToString() == "Refresh")
                    {
                       
                        return true;
                    }
                    module = new EducationalResearchModule(site);
                    frameWindow = new FrameWindow(module, "教研天地", "");
               
                    frameWindow.Show();
                    CurrentWinHnd = CommonHelper.GetCurrenthWnd(frameWindow).ToString();
                }
                else
                {
                    // A specific site replaces the window outright rather than navigating inside
                    // it, so the module, the window and the recorded handle are all rebuilt.
                    if (isSit)
                    {
                        frameWindow.Close();
                        module = new EducationalResearchModule(site);
                        frameWindow = new FrameWindow(module, "教研天地", "");
                        frameWindow.Show();
                        CurrentWinHnd = CommonHelper.GetCurrenthWnd(frameWindow).ToString();
                    }
                    // Any second argument ends the call here and skips the restore and focus
                    // below; only "Refresh" also reloads.
                    if (p.Count() > 1)
                    {
                        if (p[1].ToString() == "Refresh")
                        {
                            module.Refresh();
                        }
                        return true;
                    }
                    frameWindow.ShowRestore();
                    frameWindow.Activate();
                    frameWindow.Focus();
                   
                }
                return true;
            }

            return false;
        }
        private bool Navigatec(params object[] p)
        {
            if (p.Count() > 0 && p[0] is string)
            {
                // Closes the personal-center window held by PersonalCenterCommand first, so the
                // two do not stay open side by side.
                MessageHub.Execute("CloseThisFrameWindow");
                if (frameWindowc == null || !frameWindowc.IsLoaded)
                {
                    personalCenterModule = new PersonalCenterModule(p[0].ToString());
                    frameWindowc = new FrameWindow(personalCenterModule, "个人中心", "");
                    frameWindowc.Show();
                    
                }
                else
                {
                    
                    // A loaded window is kept and pointed at the new address instead of being
                    // recreated.
                    personalCenterModule.NavigateTo(p[0].ToString());
                    frameWindowc.ShowRestore();
                    frameWindowc.Activate();
                    frameWindowc.Focus();
                   
                }
            }
            // Runs even when the argument was not a string, in which case no window is touched.
            MessageHub.Execute("OpenBackGroundCanvas");
            if (ClassAction != null)
            {
                ClassAction();
            }
            return true;

        }
        /// <summary>
        /// 关闭第三级FrameWindow
        /// </summary>
        private bool CloseThisFrameWindowP(params object[] p)
        {
            if (frameWindowc != null)
            {
                frameWindowc.Close();
            }
            return true;
        }
        /// <summary>
        /// Builds a fresh PreviewModule for the URL on every call and closes any previous preview
        /// window before showing the new one, so at most one preview window from this command stays
        /// open.
        /// </summary>
        public void ShowPreviewToolWin(string url)
        {
            MessageHub.Execute("OpenBackGroundCanvas");
            if (previewModule != null)
            {
                previewModule = null;
                previewModule = new PreviewModule(url);
            }
            else
            {
                previewModule = new PreviewModule(url);
            }
            if (InteractivecommunityWindow == null)
            {
                InteractivecommunityWindow = new FrameWindow(previewModule, "互动交流", "");
            }
            else
            {
                InteractivecommunityWindow.Close();
                InteractivecommunityWindow = new FrameWindow(previewModule, "互动交流", "");
            }
            InteractivecommunityWindow.Show();
        }
    }
}
