using System.ComponentModel;
namespace SELMELIO.HttpProxy.Cache
{
    internal class CacheCleaner
    {
        /// <summary>
        /// A single worker is shared by the whole type, so only one cleanup run can be in progress
        /// at a time; RunWorkerAsync throws while it is busy.
        /// </summary>
        private static readonly BackgroundWorker mDeleteCacheTask;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static CacheCleaner()
        {
            mDeleteCacheTask = new BackgroundWorker();
            // CancelAsync throws InvalidOperationException unless this is true.
            mDeleteCacheTask.WorkerSupportsCancellation = true;
            // Handlers are attached once, in the static constructor. Subscribing again elsewhere
            // would run each handler once per subscription on every run.
            mDeleteCacheTask.DoWork += new DoWorkEventHandler(DeleteCacheTask_DoWork);
            mDeleteCacheTask.RunWorkerCompleted += new RunWorkerCompletedEventHandler(DeleteCacheTask_RunWorkerCompleted);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void DeleteInvalidCaches()
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void DeleteCache(object id)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void NotifyDeleteOldCaches()
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void DeleteOldCaches()
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void DeleteCacheTask_DoWork(object sender, DoWorkEventArgs e)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void DeleteCacheTask_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
    }
}
