using System;
using System.Threading;

namespace SELMELIO.Threading
{
    /// <summary>
    /// Work on a background thread of its own, and a blocking wait.
    /// </summary>
    public static class ThreadEx
    {
        /// <summary>Starts <paramref name="start"/> on a new background thread and returns the thread.</summary>
        public static Thread Run(ThreadStart start)
        {
            var thread = new Thread(start) { IsBackground = true };
            thread.Start();
            return thread;
        }

        /// <summary>Blocks the calling thread for <paramref name="delay"/>.</summary>
        public static void Delay(TimeSpan delay)
        {
            Thread.Sleep(delay);
        }

        public static void Delay(int millisecondsDelay)
        {
            Thread.Sleep(millisecondsDelay);
        }
    }
}
