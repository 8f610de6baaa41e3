using System;
using log4net;
using log4net.Appender;
using log4net.Core;
using System.IO;

namespace SELMELIO.Logs
{
    /// <summary>
    /// Locking model that opens the file only while writing, and deletes the log file if it is
    /// still empty when the lock is released.
    /// </summary>
    public class DeleteEmptyFileLock : FileAppender.MinimalLock
    {
        public override void ReleaseLock()
        {
            base.ReleaseLock();
            FileAppender appender = CurrentAppender;
            if (appender != null)
            {
                // Runs after base.ReleaseLock, so the base lock has closed the file before the
                // empty file is removed.
                if (new FileInfo(appender.File).Length == 0)
                {
                    try
                    {
                        // A failed delete is ignored, as the lock is already released.
                        System.IO.File.Delete(appender.File);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }

}
