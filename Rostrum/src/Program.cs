using System;
using System.Threading;
using SELMELIO.Cef;

namespace Rostrum
{
    public static class Program
    {
        /// <summary>
        /// Held while the client runs: the launcher (RostrumLauncher) starts no second client while it is
        /// taken.
        /// </summary>
        internal const string MutexName = "2CE4CF4B-2397-4D1A-8399-4AAD19AE91F1";

        internal static Mutex Singleton;

        [STAThread]
        public static void Main(string[] args)
        {
            // CEF starts this program again for its sub-processes: they run its render side,
            // before the mutex the first copy holds.
            if (BrowserProcessStartHelper.ExecuteSubProcess(args) >= 0)
            {
                return;
            }
            bool createdNew;
            Singleton = new Mutex(true, MutexName, out createdNew);
            if (!createdNew)
                return;
            new App().Run();
        }
    }
}
