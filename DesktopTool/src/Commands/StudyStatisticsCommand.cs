/*
 * Opens the learning-analysis web page in a single FrameWindow, reusing and bringing the window
 * forward while it is loaded, then sends OpenBackGroundCanvas.
 */
using DesktopTool.Controls;
using Rostrum.Controls;
using System;
using System.Windows.Input;
using MyMessageHub;
using Rostrum.BusinessContext;

namespace DesktopTool.Commands
{
    public class StudyStatisticsCommand : ICommand
    {
        private FrameWindow frameWindow;

        #region ICommand 成员

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // A null or not-loaded window is replaced with a new one built on the statistics
            // address.
            if (frameWindow == null || !frameWindow.IsLoaded)
            {
                frameWindow = new FrameWindow(new ClassPrepareModule(BusinessUrl.StudyStatistics), "学情分析", "");
                frameWindow.Show();
            }
            else
            {
                frameWindow.ShowRestore();
                frameWindow.Activate();
                frameWindow.Focus();
            }
            MessageHub.Execute("OpenBackGroundCanvas");
        


        }

        #endregion
    }
}
