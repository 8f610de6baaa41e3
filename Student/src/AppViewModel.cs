using System;
using System.Diagnostics;
using System.Windows;
using DigiBook.SDK.Context;
using NLog;
using Rostrum.Controls;

namespace Student
{
    /// <summary>
    /// What the whole program shares: its view models, its windows, the log, restarting, and the
    /// message and web page windows.
    /// </summary>
    public static class AppViewModel
    {
        private static Logger logger = LogManager.GetLogger("Student");

        private static ViewModelLocator Locator
        {
            get { return (ViewModelLocator)Application.Current.Resources["Locator"]; }
        }

        public static MainViewModel Main
        {
            get { return Locator.Main; }
        }

        public static LoginViewModel Login
        {
            get { return Locator.Login; }
        }

        public static LoginWindow loginWindow;

        public static MainWindow mainWindow;

        /// <summary>
        /// The web page window a task page opened last (ShowCEFWindow); null once it closed.
        /// </summary>
        public static FrameWindow cefWindowNow;

        /// <summary>
        /// Restart, to hand as the action of a message.
        /// </summary>
        public static readonly Action restart = Restart;

        /// <summary>
        /// Starts the program again, at its sign-in, and ends this one.
        /// </summary>
        public static void Restart()
        {
            Entity.GlobalData.IsShuttingDown = true;
            DigiSDKContext.Dispose();
            Process.Start(Process.GetCurrentProcess().MainModule.FileName);
            Application.Current.Shutdown();
        }

        public static void SaveLog(string msg)
        {
            logger.Info(msg);
        }

        public static void SaveErrorLog(string msg)
        {
            logger.Error(msg);
        }

        /// <summary>
        /// Tells the user msg in a message box over the main window.
        /// </summary>
        public static void ShowInformation(string msg)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var box = new MsgBoxWinN();
                box.ShowInformation(msg);
                box.Owner = VisibleMainWindow();
                box.ShowDialog();
            }));
        }

        /// <summary>
        /// Shows title and message with the picture at imgPath over owner (the main window when
        /// null); action runs when the user closes it.
        /// </summary>
        public static void ShowInfomationWindow(string title, Action action, string message, string imgPath, Window owner = null)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var box = new MsgBoxWin();
                box.ShowInformation(message, title, imgPath);
                box.CloseEvent += result => action?.Invoke();
                box.Owner = owner ?? VisibleMainWindow();
                box.ShowDialog();
            }));
        }

        /// <summary>
        /// Opens url in a window of its own (the one a page opened before closes).
        /// </summary>
        public static void ShowCEFWindow(string url, string title)
        {
            cefWindowNow?.Close();
            var window = new FrameWindow(new ShowCEFWindowModule(url), title) { Owner = VisibleMainWindow() };
            window.Closed += (s, e) =>
            {
                if (cefWindowNow == window)
                    cefWindowNow = null;
            };
            cefWindowNow = window;
            window.Show();
        }

        private static Window VisibleMainWindow()
        {
            Window main = Application.Current.MainWindow;
            return main != null && main.IsVisible ? main : null;
        }
    }
}
