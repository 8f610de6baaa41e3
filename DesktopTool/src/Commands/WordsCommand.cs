/*
 * Opens or brings forward a single words-study window hosting a CefModuleBase browser module. It
 * can be called from the toolbar or from an "OpenWordsStudyWindow" message. The module, window and
 * window handle stay in fields, so the window is reused while it is loaded and rebuilt once it has
 * been closed.
 */
using System;
using System.Linq;
using System.Windows.Media;
using DigiBook.DataTrack;
using Rostrum.BusinessContext;
using Rostrum.Controls;
using Rostrum.Entity;
using Rostrum.Entity.DataTrack;
using MyMessageHub;
using Rostrum.Util;

namespace DesktopTool.Commands
{
    class WordsCommand : BaseImageRadioButtonCommand
    {
        private CefModuleBase module;
        private WordsStudyWindow frameWindow;
        private string CurrentWinHnd;
        public event EventHandler CanExecuteChanged;

        public WordsCommand()
        {
            MyMessageHub.MessageHub.Register("OpenWordsStudyWindow", Navigate);
        }

        public override void Execute(object parameter)
        {
            // Called with no arguments, Navigate uses BusinessUrl.WordsStudy. Afterwards a new
            // whiteboard page is opened and the click is tracked with a timestamp string.
            Navigate();
            // 打开新的白板页
            MyMessageHub.MessageHub.Execute("OpenBackGroundCanvas");
            DigiBook.DataTrack.TrackService.SingleTon.TrackDataOnce<RecClikwordlearning>(new RecClikwordlearning(), DateTime.Now.ToString("yyyyMMddHHmmssff"));
        }

        /// <summary>
        /// A string first argument replaces the default URL; any other argument, or none, keeps it.
        /// Unlike HomeCommand's Navigate, this always returns true.
        /// </summary>
        private bool Navigate(params object[] p)
        {
            
            bool needToUpdateUrl = false;
            string navUrl = BusinessUrl.WordsStudy;
            if (string.IsNullOrEmpty(navUrl))
            {
                navUrl = BusinessUrl.WordsStudy;
            }

            if (p.Count() > 0 && p[0] is string)
            {
                navUrl = p[0].ToString();
            }
            if (frameWindow == null || !frameWindow.IsLoaded)
            {
                module = new CefModuleBase(navUrl);
                module.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#EDF1FF"));
                frameWindow = new WordsStudyWindow(module, navUrl);
                frameWindow.Show();
                CurrentWinHnd = CommonHelper.GetCurrenthWnd(frameWindow).ToString();
            }
            else
            {
                if (needToUpdateUrl)
                {
                    navUrl = navUrl + "&state=" + CurrentWinHnd;
                    module.NavigateTo(navUrl);
                }
                // A window that is already loaded is shown, set back to normal from minimized or
                // maximized, and focused.
                frameWindow.Show();
                frameWindow.WindowState = System.Windows.WindowState.Normal;
                frameWindow.Activate();
                frameWindow.Focus();
            }

            return true;
        }
    }
}
