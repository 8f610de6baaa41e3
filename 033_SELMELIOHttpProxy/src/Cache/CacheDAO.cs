using SELMELIO.LocalDB.Proxy;
using System;
using System.Collections.Generic;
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
        public static CacheDAO Instance
        {
            // NoInlining keeps this accessor as its own stack frame rather than folding it into
            // callers.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Delete(string id)
        {
            return 0;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Delete(List<string> ids)
        {
            return 0;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CacheData Get(string id)
        {
            return null;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public long GetTotalFileSize()
        {
            return 0L;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IEnumerable<CacheData> GetIds()
        {
            return null;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IEnumerable<CacheData> GetFileSizeListUntilToday()
        {
            return null;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IEnumerable<CacheData> GetFileSizeListToday()
        {
            return null;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Set(CacheData cacheData)
        {
            return 0;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int CleanAll()
        {
            return 0;
        }
    }
}
