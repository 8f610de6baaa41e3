/*
 * Opens the mind-map page in a MindMapOverviewWindow, reusing it while it is loaded and visible.
 * Execute always passes an empty string, so the default BusinessUrl.MindMap is used and an
 * existing window is only restored; a non-empty string would instead be loaded into the existing
 * module with the window handle added as a state parameter. When the overview window is gone, a
 * window held by the module is restored if it is loaded; otherwise a new module and overview
 * window are built and their handle stored.
 */
using System;
using System.Linq;
using System.Windows;
using DesktopTool;
using MyMessageHub;
using Rostrum.Entity;
using Rostrum.Controls;
using Rostrum.BusinessContext;
using System.Windows.Threading;
using Rostrum.Util;
using Rostrum.Entity.DataTrack;
using DigiBook.DataTrack;
using System.Windows.Controls;
using VirtualWhiteboard;

namespace DesktopTool.Commands
{
    class MinadMapCommand : BaseImageRadioButtonCommand
    {
        private MindMapModule module;
        private MindMapOverviewWindow frameWindow;
        private string CurrentWinHnd;

        public new event EventHandler CanExecuteChanged;

        public override void Execute(object parameter)
        {
            Navigate("");
            MyMessageHub.MessageHub.Execute("OpenBackGroundCanvas");
            TrackService.SingleTon.TrackDataOnce(new RecMindMapEntry(), DateTime.Now.ToString("yyyyMMddHHmmssff"));

        }

        private bool Navigate(params object[] p)
        {
            // Navigate does nothing and returns false unless the first argument is a string.
            if( p.Count() > 0 && (p[0] is string || p.Count() == 0))
            {
                bool bNav = false;

                string strUrl = BusinessUrl.MindMap;
                // An empty string keeps the default URL and leaves bNav false, so an open window
                // is not navigated.
                if (!string.IsNullOrEmpty(p[0].ToString()))
                {
                    bNav = true;
                    strUrl = (string)p[0];
                }

                if (frameWindow == null || !frameWindow.IsLoaded || !frameWindow.IsVisible)
                {
                    if(module!=null && module.frameWindow!=null && module.frameWindow.IsLoaded)
                    {
                        module.frameWindow.ShowRestore();
                        module.frameWindow.Activate();
                        module.frameWindow.Focus();
                    }
                    else
                    {
                        module = new MindMapModule(strUrl);
                        frameWindow = new MindMapOverviewWindow(module, "思维导图");
                        frameWindow.Show();
                        CurrentWinHnd = CommonHelper.GetCurrenthWnd(frameWindow).ToString();
                    }
                }
                else
                {
                    if (bNav)
                    {
                        // The handle is joined with "&", so the given URL must already hold a
                        // query: "<url>?a=1" with handle 1234 becomes "<url>?a=1&state=1234".
                        strUrl = strUrl + "&state=" + CurrentWinHnd;
                        module.NavigateTo(strUrl);
                    }
                    frameWindow.ShowRestore();
                    frameWindow.Activate();
                    frameWindow.Focus();
                }
                return true;
            }

            return false;
        }
    }
}
