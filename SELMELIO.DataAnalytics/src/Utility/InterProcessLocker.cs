/*
 * Execute runs an action while it holds an exclusive handle on the file at lockString, so other
 * processes using the same path wait for it. The static lock makes threads in this process take
 * turns. The lock file is deleted afterwards.
 */
using System;
using System.IO;
using System.Threading;

namespace SELMELIO.DataAnalytics.Utility
{
    class InterProcessLocker
    {
        private static readonly object locker = new object();

        internal static void Execute(string lockString, Action action)
        {
            const int wait100MilliSeconds = 100;
            lock (locker)
            {
                FileStream fileStream = null;
                try
                {
                    // To prevent multiple access same time to read file add code
                    while (true)
                    {
                        // The file is created first so that the exclusive open below has something
                        // to open.
                        if (File.Exists(lockString) == false)
                            File.Open(lockString, FileMode.Create).Close();

                        try
                        {
                            // FileShare.None fails while any other handle is open, so the loop
                            // retries every 100 ms with no limit.
                            fileStream = File.Open(lockString, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                            break;
                        }
                        catch
                        {
                            Thread.Sleep(wait100MilliSeconds);
                        }
                    }
                    // Any exception from the action is swallowed by the empty catch, so the caller
                    // is not told it failed.
                    action();
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (fileStream != null)
                        fileStream.Close();
                    while (true)
                    {
                        try
                        {
                            // The file can be deleted only after it can be reopened exclusively,
                            // so a process that grabbed it in between delays deletion until it
                            // lets go.
                            File.Open(lockString, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None).Close();
                            File.Delete(lockString);
                            break;
                        }
                        catch
                        {
                            Thread.Sleep(wait100MilliSeconds);
                        }
                    }
                }
            }
        }
    }
}
