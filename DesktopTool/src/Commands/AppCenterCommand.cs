/*
 * Shows the app center page in one framed window hosting a CefModuleBase built from
 * BusinessUrl.AppCenter, after asking the hub to open the background canvas.
 */
using Rostrum.BusinessContext;
using Rostrum.Controls;
using MyMessageHub;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DesktopTool.Commands
{
    public class AppCenterCommand : ICommand
    {
        private FrameWindow frameWindow;

        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            MyMessageHub.MessageHub.Execute("OpenBackGroundCanvas");
            // A window that has been closed is no longer loaded, so a fresh module and window are
            // built; otherwise the existing one is restored and focused.
            if (frameWindow == null || !frameWindow.IsLoaded)
            {
               
                UserControl module = new CefModuleBase(BusinessUrl.AppCenter);

                frameWindow = new FrameWindow(module, "应用中心");
                frameWindow.Show();
            }
            else
            {
                frameWindow.ShowRestore();
                frameWindow.Activate();
                frameWindow.Focus();
            }
        }
    }
}
