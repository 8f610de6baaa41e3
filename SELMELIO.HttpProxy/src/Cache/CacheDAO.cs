/*
 * Single shared data-access object for the cache_data table of the proxy's SQLite cache database,
 * used by CacheCleaner to list, size and delete cache records. The connection is created with the
 * path and password from HttpConstants when the singleton is first built, so
 * ServerContext.CacheSetting must be set by then. Lookups and deletes are keyed by id, and the two
 * date-filtered lists split records at local midnight.
 */
using SELMELIO.LocalDB.Proxy;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SELMELIO.HttpProxy.Constant;
using SELMELIO.HttpProxy.Context;
namespace SELMELIO.HttpProxy.Cache
{
    internal class CacheDAO
    {
        /// <summary>
        /// The default Lazy&lt;T&gt; constructor is thread-safe, so racing first callers still get
        /// one instance. It builds that instance through the public parameterless constructor;
        /// adding only a private constructor would make first access throw MissingMemberException.
        /// </summary>
        private static readonly Lazy<CacheDAO> mSingleton = new Lazy<CacheDAO>();

        /// <summary>
        /// 缓存数据库，在代理工作目录下
        /// </summary>
        private readonly ProxySQLiteConnection mConnection = new ProxySQLiteConnection(
            Path.Combine(ServerContext.CacheSetting.ProxyWorkingDir, HttpConstants.DB_Name), HttpConstants.DB_Pwd);
        public static CacheDAO Instance
        {
            // NoInlining keeps this accessor as its own stack frame rather than folding it into
            // callers.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // The first access constructs CacheDAO and with it the connection; later accesses
                // reuse both.
                return mSingleton.Value;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Delete(string id)
        {
            // id is bound to the placeholder; the result is the count of deleted rows, 0 when none
            // matched.
            return mConnection.Execute("delete from cache_data where id = ?", id);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Delete(List<string> ids)
        {
            // Each id runs its own delete and the counts are added, so an empty list returns 0 and
            // a repeated id adds 0 the second time.
            return ids.Sum(id => Delete(id));
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CacheData Get(string id)
        {
            // Returns null when no row has this id.
            return mConnection.Query<CacheData>("select * from cache_data where id = ?", id).FirstOrDefault();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public long GetTotalFileSize()
        {
            // Sums over every row, whatever its access date; an empty table gives 0.
            return mConnection.Table<CacheData>().Sum(c => c.FileSize);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IEnumerable<CacheData> GetIds()
        {
            // Unlike the date-filtered lists below, the table is returned without ToList.
            return mConnection.Table<CacheData>();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IEnumerable<CacheData> GetFileSizeListUntilToday()
        {
            // Strictly before DateTime.Today here and at or after it in GetFileSizeListToday, so
            // the two share one boundary; the oldest access comes first, which is the order
            // DeleteOldCaches deletes in, and ToList fills the list before the caller starts
            // deleting rows.
            return mConnection.Table<CacheData>().Where(c => c.LocalLastAccess < DateTime.Today).OrderBy(c => c.LocalLastAccess).ToList();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IEnumerable<CacheData> GetFileSizeListToday()
        {
            return mConnection.Table<CacheData>().Where(c => c.LocalLastAccess >= DateTime.Today).OrderBy(c => c.LocalLastAccess).ToList();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Set(CacheData cacheData)
        {
            // Writes cacheData as a new row or over an existing row with the same key instead of
            // failing.
            return mConnection.InsertOrReplace(cacheData);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int CleanAll()
        {
            // Removes every row but leaves the cache files on disk, unlike
            // CacheCleaner.DeleteCache.
            return mConnection.Execute("delete from cache_data");
        }
    }
}
