/*
 * Opens or brings forward a single class window that hosts an OnClassModule. It can be called from
 * the toolbar, which also opens a new whiteboard page, or from an "OnClassNav" message whose first
 * argument is a URL. Navigate keeps the module, window and window handle in fields, so later calls
 * reuse the same window while it is loaded. OffClass closes that window.
 */
using System;
using System.Linq;
using DigiBook.DataTrack;
using Rostrum.BusinessContext;
using Rostrum.Controls;
using Rostrum.Entity;
using Rostrum.Entity.DataTrack;
using MyMessageHub;
using Rostrum.Util;

namespace DesktopTool.Commands
{
    public class HomeCommand : BaseImageRadioButtonCommand
    {
        private Action ClassAction;
        public event EventHandler CanExecuteChanged;
        public HomeCommand(Action classAction) {
            ClassAction = classAction;
            MyMessageHub.MessageHub.Register("OnClassNav", Navigate);
        }
        public override void Execute(object parameter)
        {
            Navigate("");
            // 打开新的白板页
            MyMessageHub.MessageHub.Execute("OpenBackGroundCanvas");
        }

        private OnClassModule module;
        private FrameWindow frameWindow;
        private string CurrentWinHnd;
        /// <summary>
        /// Returns false and does nothing unless the first argument is a string. An empty string
        /// means the default BusinessUrl.OnClass address, and any other string is taken as the
        /// target URL.
        /// </summary>
        private bool Navigate(params object[] p)
        {
            if (p.Count() > 0 && p[0] is string)
            {
                bool needToUpdateUrl = false;
                string navUrl = BusinessUrl.OnClass;
                if (!string.IsNullOrEmpty(p[0].ToString()))
                {
                    needToUpdateUrl = true;
                    navUrl = p[0].ToString();
                }
                if (frameWindow == null || !frameWindow.IsLoaded)
                {
                    module = new OnClassModule(navUrl, ClassAction);

                    frameWindow = new FrameWindow(module, "上课");

                    frameWindow.Show();
                    CurrentWinHnd = CommonHelper.GetCurrenthWnd(frameWindow).ToString();
                }
                else
                {
                    if (needToUpdateUrl)
                    {
                        // The handle is appended only when navigating a window that is already
                        // loaded. The '&' expects navUrl to already carry a query string.
                        navUrl = navUrl + "&state=" + CurrentWinHnd;
                        module.NavigateTo(navUrl);
                    }
                    frameWindow.ShowRestore();
                    frameWindow.Activate();
                    frameWindow.Focus();
                }
                return true;
            }
            return false;
        }

        public void OffClass()
        {
            frameWindow.Close();
        }
    }
}
