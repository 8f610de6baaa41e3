/*
 * Opens or reuses a single personal-center web window, using the personal-info address when no
 * parameter is given. Before navigating, it sends the CloseThisFrameWindowP message so that
 * EducationalResearchCommand closes its own personal-center window. In the constructor it
 * registers CloseThisFrameWindow so that class can close this one in return. A repeated address
 * does not re-navigate a window that is already loaded.
 */
using DesktopTool.Controls;
using Rostrum.Controls;
using System;
using System.Linq;
using System.Windows.Input;
using MyMessageHub;
using Rostrum.BusinessContext;

namespace DesktopTool.Commands
{
    public class PersonalCenterCommand : ICommand
    {
        private FrameWindow frameWindow;
        private PersonalCenterModule module;
        public PersonalCenterCommand()
        {
            //激活第三级弹窗关闭方法
            MessageHub.Register("CloseThisFrameWindow", CloseThisFrameWindow);
        }
        public event EventHandler CanExecuteChanged;
        public string MsgNavParam = string.Empty;
        /// <summary>
        /// 当前站点地址
        /// </summary>
        private string CurrentSite = string.Empty;
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            MessageHub.Execute("CloseThisFrameWindowP");
            // The parameter is passed as one argument, so Navigate sees it as p[0]; a non-string
            // value falls back to the personal-info address there.
            parameter = parameter==null ? BusinessUrl.PersonalInfo : parameter;
            Navigate(parameter);
            MessageHub.Execute("OpenBackGroundCanvas");
            
        }
        private bool Navigate(params object[] p)
        {
            bool isSit = false;
            // Example: if CurrentSite already equals site, isSit stays false and a loaded window
            // is only brought forward.
            string site = p.Count() > 0 && p[0] is string ? p[0].ToString() : BusinessUrl.PersonalInfo;
            if (!string.IsNullOrEmpty(site)&& CurrentSite!=site)
            { 
                isSit = true;
                CurrentSite = site; 
            }
            if (frameWindow == null || !frameWindow.IsLoaded)
            {
                // A new window always opens at site, whether or not the address changed.
                module = new PersonalCenterModule(site);
                frameWindow = new FrameWindow(module, "个人中心", "");
                frameWindow.Show();
            }
            else
            {
                if (isSit)
                {
                    module.NavigateTo(site); 
                }
                frameWindow.ShowRestore();
                frameWindow.Activate();
                frameWindow.Focus();
            }
            return true;
        }
        private bool CloseThisFrameWindow(params object[] p)
        {
            // Any exception from Close is caught and ignored, including the one raised when no
            // window has been created yet.
            try
            {
                frameWindow.Close();
            }
            catch (Exception ex)
            {
            }
            return true;
        }
    }
}
