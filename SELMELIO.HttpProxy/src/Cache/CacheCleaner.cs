/*
 * Removes cached files together with their database records, in two ways: by checking each record
 * against its file on disk, or in the background by deleting the least recently accessed entries
 * until the recorded total fits the configured limit. DeleteCache is the shared step for both: it
 * deletes the file if present, then the CacheDAO row. NotifyDeleteOldCaches starts the trim on the
 * static worker, which runs DeleteOldCaches and logs any exception once the run completes.
 */
using System.ComponentModel;
using System.IO;
using SELMELIO.HttpProxy.Constant;
using SELMELIO.HttpProxy.Context;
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
            // The static constructor runs before any member is first used, so the worker and its
            // handlers exist before NotifyDeleteOldCaches checks IsBusy.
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
            // 缓存文件不存在或长度与记录不符的记录
            foreach (CacheData data in CacheDAO.Instance.GetIds())
            {
                FileInfo file = new FileInfo(CommonConstant.Local_Cache_File_Name(ServerContext.CacheSetting, data.Id));
                // Records whose HttpFormat is FILE are kept whatever state their file is in.
                if (data.HttpFormat != HttpFormat.FILE && (!file.Exists || file.Length != data.FileSize))
                    DeleteCache(data.Id);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void DeleteCache(object id)
        {
            string path = CommonConstant.Local_Cache_File_Name(ServerContext.CacheSetting, id);
            if (File.Exists(path))
                File.Delete(path);
            // The row is removed only after the file, and id must be a string or this cast throws.
            CacheDAO.Instance.Delete((string)id);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void NotifyDeleteOldCaches()
        {
            // A request made while a run is in progress is dropped, not queued.
            if (!mDeleteCacheTask.IsBusy)
                mDeleteCacheTask.RunWorkerAsync();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void DeleteOldCaches()
        {
            // 总缓存(KB)超出时，从最久未访问的今天以前的缓存开始删除
            long limit = ServerContext.CacheSetting.TotalFileSize * HttpConstants.DATA_1K;
            // total counts every record, today's included, but the loop deletes only records last
            // accessed before today, so if today's entries alone exceed the limit the loop ends
            // with total still above it. Example: limit 1000, total 1300, sizes 200 then 200: the
            // first delete leaves 1100, the second 900, and the next check breaks.
            long total = CacheDAO.Instance.GetTotalFileSize();
            foreach (CacheData data in CacheDAO.Instance.GetFileSizeListUntilToday())
            {
                if (total <= limit)
                    break;
                DeleteCache(data.Id);
                total -= data.FileSize;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void DeleteCacheTask_DoWork(object sender, DoWorkEventArgs e)
        {
            DeleteOldCaches();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void DeleteCacheTask_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Exceptions thrown by DeleteOldCaches on the worker thread arrive here as e.Error
            // rather than propagating to the caller.
            if (e.Error != null)
                SELMELIO.Logs.Logger.Error(e.Error);
        }
    }
}
