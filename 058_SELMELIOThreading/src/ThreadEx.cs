using System.Threading;

namespace SELMELIO.Threading
{
    /// <summary>
    /// 线程: runs work on a new background thread.
    /// </summary>
    public static class ThreadEx
    {
        /// <summary>
        /// Starts the work on a new background thread and returns the thread.
        /// </summary>
        public static Thread Run(ThreadStart start)
        {
            var thread = new Thread(start) { IsBackground = true };
            thread.Start();
            return thread;
        }
    }
}
