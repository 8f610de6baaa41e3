/*
 * Launches an external timer program from the application's Plugins folder, or relaunches it when
 * its process is running but no window with the timer title exists. On a fresh launch a loading
 * window is shown, and a background task polls for the timer window, closes the loading window on
 * the UI thread once it appears, then records a tracking event. Right after starting the process
 * the hub is asked to set the topmost states.
 */
using DigiBook.DataTrack;
using Rostrum.Controls;
using Rostrum.Entity.DataTrack;
using MyMessageHub;
using Rostrum.Util;
using System;
using SystemPlugin;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace DesktopTool.Commands
{
    class ClockCommand : BaseImageRadioButtonCommand
    {
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        private static extern int FindWindow(string lpClassName, string lpWindowName);
        private int iParentWnd = 0;
        private LoadingWin loadingWin;
        public new event EventHandler CanExecuteChanged;

        public override void Execute(object parameter)
        {
            Process[] processes = Process.GetProcessesByName("ObroRo");
            // No process with that name means the program is not running, so the loading window is
            // shown before launching.
            if (processes.Count() == 0)
            {
                loadingWin = new LoadingWin();
                loadingWin.Show();
                StartWatch();
            }
            else
            {
                iParentWnd = FindWindow(null, "计时器");
                // FindWindow returns 0 when no top-level window has that title, so the running
                // processes are killed and the program is started again without a new loading
                // window.
                if (iParentWnd == 0)
                {
                    //清除原进程
                    foreach (Process ps in processes) ps.Kill();
                    StartWatch();
                }
            }
        }

        private void StartWatch()
        {
            // The path is built from the application base directory, and "OpenObroRo" is
            // passed as the argument.
            Process.Start(AppDomain.CurrentDomain.BaseDirectory + @"/Plugins/ObroRo.exe", "OpenObroRo");
            Task.Run(() => {
                bool judge = true;
                // The loop polls without a pause until the title is found; the tracking call runs
                // only after that.
                while (judge)
                {
                    if (FindWindow(null, "计时器") != 0)
                    {
                        // The loading window belongs to the UI thread, so it is closed through the
                        // dispatcher; the null-conditional call covers the case where none was
                        // created.
                        Application.Current.Dispatcher.Invoke(() => { loadingWin?.Close(); }); judge = false;
                    }
                }
                TrackService.SingleTon.TrackDataOnce(new RecTimer(), DateTime.Now.ToString("yyyyMMddHHmmssff"));
            });
            // These hub calls run straight after Process.Start, before the timer window exists,
            // because the polling happens on another task.
            MyMessageHub.MessageHub.Execute("SetTopmost", true);
            MyMessageHub.MessageHub.Execute("SetTopmostV", true);
        }
    }
}
