using System;
using System.Threading;

namespace Rostrum
{
    public static class Program
    {
        /// <summary>
        /// Held while the client runs: the launcher (019) starts no second client while it is
        /// taken.
        /// </summary>
        internal const string MutexName = "2CE4CF4B-2397-4D1A-8399-4AAD19AE91F1";

        internal static Mutex Singleton;

        [STAThread]
        public static void Main(string[] args)
        {
            bool createdNew;
            Singleton = new Mutex(true, MutexName, out createdNew);
            if (!createdNew)
                return;
            new App().Run();
        }
    }
}
