/*
 * Opens the stopwatch window on startup and kills every ObroRo process on exit.
 */
using System.Windows;
using System.Diagnostics;
namespace ObroRo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // The window goes into the static WinStopWatchVM.WinWatch field before it is shown, so
            // other code can reach it through the view model.
            WinStopWatchVM.WinWatch = new WinStopWatch();
            WinStopWatchVM.WinWatch.Show();
            base.OnStartup(e);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // GetProcessesByName matches the process name without extension, so the running
            // process is among those killed when its executable is named ObroRo.
            Process[] procBy = Process.GetProcessesByName("ObroRo");
            foreach (System.Diagnostics.Process proc in procBy)
            {
                proc.Kill();
            }
            base.OnExit(e);
        }
    }
}
