/*
 * Opens the roll-call page in a RollCallWindow, from Execute or from the hub message
 * "RollCallNav", whose single string argument is a class id. A first open, or one after the window
 * unloads, builds a new module with a fixed light background and records the window handle. Later
 * calls reuse the window and, when a class id was given, navigate the module to the URL with that
 * id and the stored handle.
 */
using DigiBook.DataTrack;
using Rostrum.Controls;
using Rostrum.Entity.DataTrack;
using MyMessageHub;
using Rostrum.Util;
using System;
using System.Linq;
using System.Windows;

namespace DesktopTool.Commands
{
    class RollCallComand : BaseImageRadioButtonCommand
    {
        private RollCallModule module;
        private RollCallWindow frameWindow;
        private string CurrentWinHnd;
        public new event EventHandler CanExecuteChanged;

        public RollCallComand()
        {
            MyMessageHub.MessageHub.Register("RollCallNav", Navigate);
        }

        public override void Execute(object parameter)
        {
            Navigate();
            MyMessageHub.MessageHub.Execute("OpenBackGroundCanvas");
            TrackService.SingleTon.TrackDataOnce(new RecCallClick(), DateTime.Now.ToString("yyyyMMddHHmmssff"));

        }

        private bool Navigate(params object[] p)
        {
            bool bNav = false;

            string strUrl = Rostrum.BusinessContext.BusinessUrl.RollCall;
            // Exactly one string argument is needed: "5" gives the roll-call URL plus
            // "?classId=5"; any other call uses the plain URL and does not navigate an open
            // window.
            if (p.Count() == 1 && p[0] is string)
            {
                bNav = true;
                strUrl += string.Format("?classId={0}", p[0]);
            }

            if (frameWindow == null || !frameWindow.IsLoaded)
            {
                module = new RollCallModule(strUrl);
                module.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#EDF1FF"));
                frameWindow = new RollCallWindow(module, "点名");
                frameWindow.Show();
                CurrentWinHnd = CommonHelper.GetCurrenthWnd(frameWindow).ToString();
            }
            else
            {
                if (bNav)
                {
                    // "&" follows the existing "?classId=" query, giving
                    // "?classId=5&state=<handle>".
                    strUrl = strUrl + "&state=" + CurrentWinHnd;
                    module.NavigateTo(strUrl);
                }
                // Show plus WindowState.Normal brings back a hidden or minimised window before it
                // is activated.
                frameWindow.Show();
                frameWindow.WindowState = WindowState.Normal;
                frameWindow.Activate();
                frameWindow.Focus();
            }
            return true;
        }
    }
}
