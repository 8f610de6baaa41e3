/*
 * Gates startup on two named system mutexes, copies the start arguments into static fields of
 * MainWinViewModel by reference, and then runs the WPF application. Parsing happens before
 * App.Main, so the view model can read the values once it is created.
 */
using RostrumLauncher.ViewModels;
using System;
using System.Threading;
using System.Windows;

namespace RostrumLauncher
{
    static class Program
    {
        public static Mutex mutexSingleton = null;
        private const string MUTEX_NAMES = "2CE4CF4B-2397-4D1A-8399-4AAD19AE91F1";
        private const string MUTEX_NAME = "D4B6856B-1E6D-46F2-A014-EF6BECC6A4D3";
        private static Models.Nlogs nlogs = new Models.Nlogs();
        [STAThread]
        static void Main(string[] args)
        {
            nlogs.logger.Info("************System RostrumLauncher**************");

            bool state_rostrum =  HasRunningApp(MUTEX_NAMES);
            // The second mutex is checked only when the first one was newly created. The process
            // exits unless only the second name was already taken and arguments were passed; in
            // that case startup goes on.
            if (state_rostrum || HasRunningApp(MUTEX_NAME))
            {
                if (args.Length != 0&&!state_rostrum)
                {
                    ReadArgs(args, Environment.GetCommandLineArgs(), ref MainWinViewModel.OpenType, ref MainWinViewModel.OpenData);
                }
                else
                {
                    nlogs.logger.Error("主程序已打开或者启动程序已打开！");
                    return;
                }
                
            }
            else
            {
                if (args.Length != 0)
                {
                    ReadArgs(args, Environment.GetCommandLineArgs(), ref MainWinViewModel.OpenType, ref MainWinViewModel.OpenData);
                }
            }


            App.Main();
            // Once the application returns, the process ends with code 0, even if other threads
            // are still running.
            Environment.Exit(0);
        }
        /// <summary>
        /// Reads the start arguments into the open type (update request) or the open data;
        /// commandLine is the raw command line (Environment.GetCommandLineArgs()).
        /// </summary>
        internal static void ReadArgs(string[] args, string[] commandLine, ref string openType, ref string openData)
        {
            if (args.Length == 2 && args[1].Equals("update")) 
            {
                openType = args[0];  
            }
            else if (args.Length == 1)
            {
                if (args[0].Contains("gepclient3.0://"))
                {
                    string JsonDATA = commandLine[commandLine.Length - 1];
                    string JsonObject = JsonDATA.Replace("gepclient3.0://", "");
                    if (JsonObject.EndsWith("/"))
                        JsonObject = JsonObject.Remove(JsonObject.Length - 1);
                    openData = JsonObject;
                }
                else
                {
                    openData = args[0];
                }
            }
        }
        private static bool HasRunningApp(string m_name)
        {
            // The mutex is created with initial ownership requested. createNew is false when a
            // mutex of that name already exists, and that marks a running instance.
            mutexSingleton = new Mutex(true, m_name, out bool createNew);
            nlogs.logger.Info(string.Format("Check Running instance:{0}", !createNew));
            return !createNew;
        }

    }
}
