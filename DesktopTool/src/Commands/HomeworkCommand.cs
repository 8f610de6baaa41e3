/*
 * Opens the homework web window. It first fetches a token on a worker thread while a loading
 * window is shown, then appends that token to the homework address. A window that is already
 * loaded is restored and focused instead.
 */
using DesktopTool.Controls;
using System;
using SystemPlugin;
using System.Threading.Tasks;
using Rostrum.Base;
using MyMessageHub;
using Rostrum.Controls;
using Rostrum.Util;
using System.Windows;
using System.Windows.Threading;
using DesktopTool.Controls.TeaRes;
using Rostrum.BusinessContext;

namespace DesktopTool.Commands
{
    class HomeworkCommand : BaseImageRadioButtonCommand
    {
        private Action ClassAction;
        private HomeworkModule module;
        private FrameWindow frameWindow;
        string CurrentWinHnd;
        public string site;
        public new event EventHandler CanExecuteChanged;
        public HomeworkCommand()
        {
        }

        public override void Execute(object parameter)
        {
            Open();
        }


        /// <summary>
        /// Runs without being awaited, so Execute returns as soon as the loading window has been
        /// shown.
        /// </summary>
        async void Open()
        {
            if (frameWindow == null || !frameWindow.IsLoaded)
            {
                var loadingWin = new LoadingWin();
                loadingWin.Show();
                QPHomeworkApi qpApi = new QPHomeworkApi();
                string _token = "";
                // The token query blocks, so it runs through Task.Run to keep the UI thread free;
                // the returned user code is not used.
                bool _result = await Task.Run(() =>
                {
                    string userCode;
                    return qpApi.QueryQPToken(out _token, out userCode);
                });

                // Example: a successful query returning token T opens the address
                // BusinessUrl.QPHomworkWeb followed directly by T.
                if (_result)
                {
                    frameWindow = new FrameWindow(new HomeworkModule(BusinessUrl.QPHomworkWeb + _token), "作业", "");
                    frameWindow.Show();
                }
                else
                {
                    // On failure no window is created and a message is shown instead.
                    CommonHelper.CreateMessage("获取Token失败", frameWindow );
                }
                // The loading window closes on both outcomes.
                loadingWin.Close();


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
