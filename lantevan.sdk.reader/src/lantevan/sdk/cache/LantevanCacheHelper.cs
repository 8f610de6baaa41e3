/*
 * Wraps the process-wide HttpRuntime.Cache with string keys and serialises access through one lock
 * object. The CacheData overloads load a file once, either decrypting text or decoding an image,
 * and store the result with a file dependency so that changing the file evicts it; later calls
 * return the cached copy. The Add overloads map their options onto the private Set, while Get and
 * Exists read through GetPrivate. keyPaths records which files fed each key, and
 * ItemRemovedCallback, attached to every entry, forwards removals to the CacheItemRemovedHandler
 * event.
 */
using SELMELIO.HttpProxy;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Web;
using System.Web.Caching;
using System.IO;
using System.Collections.Concurrent;
using System.Windows.Media.Imaging;
using SELMELIO.Utilities;
using SELMELIO.HttpProxy.Files;

namespace lantevan.sdk.cache
{
    /// <summary>
    /// All members are static; the class keeps no per-instance state.
    /// </summary>
    class LantevanCacheHelper
    {
        /// <summary>
        /// Raised from ItemRemovedCallback, with a null sender, whenever an entry added through Set
        /// leaves the cache for any reason.
        /// </summary>
        public static System.EventHandler<CacheRemovedEventArgs> CacheItemRemovedHandler;

        /// <summary>
        /// Returns the file's text, decrypted when isEncrypt is true, and caches it under key. A
        /// missing file gives an empty string even when key is cached. A cached key returns the
        /// stored value's ToString without rereading the file. With isAbsulute null the entry never
        /// expires by time, only by its dependency. True uses seconds as an absolute lifetime and
        /// false as a sliding one; the default is 4 hours.
        /// </summary>
        public static string CacheData(string key, string filePath, bool isEncrypt = true, CacheDependency cacheDependency = null
            , bool? isAbsulute = new bool?(), double seconds = 4 * 60 * 60, CacheItemPriority cacheItemPriority = CacheItemPriority.Default)
        {
            lock (CacheLocker)
            {
                if (!File.Exists(filePath))
                {
                    return string.Empty;
                }
                if (Exists(key))
                {
                    Object value = GetPrivate(key);
                    return value == null ? null : value.ToString();
                }

                // UTF-8 is used both for the encrypted text passed to StringDecrypt and for plain
                // files.
                string fileDataJson = isEncrypt ? EncryptorInstance.StringDecrypt(File.ReadAllText(filePath, Encoding.UTF8)) : File.ReadAllText(filePath, Encoding.UTF8);
                if (cacheDependency == null)
                {
                    // Default dependency: rewriting or deleting the source file drops the entry.
                    cacheDependency = new CacheDependency(filePath);
                }
                // Add fails for a null value, and that case returns an empty string. keyPaths
                // keeps the first path recorded for a key.
                if (Add(key, fileDataJson, cacheDependency, seconds, isAbsulute, cacheItemPriority))
                {
                    if (!keyPaths.ContainsKey(key))
                    {
                        keyPaths.Add(key, new string[1] { filePath });
                    }
                    return fileDataJson;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Wraps the single dependency path in an array and defers to the array overload.
        /// </summary>
        public static string CacheData(string key, string filePath, string cacheDependency, bool isEncrypt = true)
        {
          return  CacheData(key, filePath, new String[] { cacheDependency }, isEncrypt);
        }

        /// <summary>
        /// The dependency covers only the listed paths; filePath itself is watched only if it
        /// appears in the array. Caching then uses a fixed policy: no time-based expiry (null
        /// isAbsulute) and default priority.
        /// </summary>
        public static string CacheData(string key, string filePath, string[] cacheDependencys, bool isEncrypt = true)
        {
            lock (CacheLocker)
            {
                // The dependency is made only when the call below will add the entry: a missing
                // file or a cached key returns before it is used.
                var cacheDependency = !File.Exists(filePath) || Exists(key) ? null : new CacheDependency(cacheDependencys);
                return CacheData(key, filePath, isEncrypt, cacheDependency, new bool?(), 4 * 60 * 60, CacheItemPriority.Default);
            }
        }

        /// <summary>
        /// Loads an image, scales it through ImageHelper to width x height (125 x 166 by default)
        /// and caches it. It decrypts through FileDecryptedStream when isEncrypt is set. Returns
        /// null for a missing file, a failed decode, a failed Add or any exception. The lock is
        /// taken on the key string object itself, not on CacheLocker.
        /// </summary>
        public static BitmapImage CacheData(string key, string imagePath
            , bool isEncrypt = false
            , int width = 125, int height = 166
            , CacheDependency cacheDependency = null, bool? isAbsulute = new bool?(), double seconds = 4 * 60 * 60
            , CacheItemPriority cacheItemPriority = CacheItemPriority.Default)
        {
            lock (key)
            {
                if (!File.Exists(imagePath))
                {
                    return null;
                }
                if (Exists(key))
                {
                    Object value = GetPrivate(key);
                    // If the value cached under this key is not an image, the as cast yields null.
                    return value == null ? null : value as BitmapImage;
                }
                Stream stream = null;
                try
                {
                    if (isEncrypt)
                    {
                        // FileShare.ReadWrite lets the file be read while other handles have it
                        // open for writing.
                        stream = new FileDecryptedStream(File.Open(imagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                    }
                    else
                    {
                        stream = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    }

                    var image = ImageHelper.CreateBitmapImage(stream, width, height);
                    if (image == null)
                    {
                        return null;
                    }
                    if (cacheDependency == null)
                    {
                        // As with text entries, changing the image file evicts the decoded copy.
                        cacheDependency = new CacheDependency(imagePath);
                    }
                    if (Add(key, image, cacheDependency, seconds, isAbsulute, cacheItemPriority))
                    {
                        if (!keyPaths.ContainsKey(key))
                        {
                            keyPaths.Add(key, new string[1] { imagePath });
                        }
                        return image;
                    }

                    return null;
                }
                catch
                {
                    // Any failure in opening, decrypting, decoding or caching is swallowed and
                    // reported as null.
                    return null;
                }
                finally
                {
                    // Disposes the stream on every path, including the early returns above.
                    if (stream != null)
                    {
                        stream.Dispose();
                        stream = null;
                    }
                }
            }
        }

        /// <summary>
        /// No dependency and no expiry: the entry stays until it is removed or evicted under memory
        /// pressure.
        /// </summary>
        public static bool Add(string key, object value)
        {
            return Set(key, value, null, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.Default,ItemRemovedCallback);
        }

        /// <summary>
        /// Any exception from building the dependency or adding the entry is reported as false.
        /// </summary>
        public static bool Add(string key, object value, string path)
        {
            try
            {
                var cacheDependency = new CacheDependency(path);
                return Add(key, value, cacheDependency);
            }
            catch
            {
                return false;
            }
        }

        public static bool Add(string key, object value, string[] paths)
        {
            try
            {
                var cacheDependency = new CacheDependency(paths);
                return Add(key, value, cacheDependency);
            }
            catch
            {
                return false;
            }
        }

        public static bool Add(string key, object value, CacheDependency cacheDependency)
        {
            return Set(key, value, cacheDependency, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.Default,ItemRemovedCallback);
        }

        public static bool Add(string key, object value, CacheDependency cacheDependency, CacheItemPriority cacheItemPriority)
        {
            return Set(key, value, cacheDependency, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, cacheItemPriority, ItemRemovedCallback);
        }

        /// <summary>
        /// With isAbsulute true the entry expires seconds after now; with false it expires after
        /// seconds without access. Example: with seconds 60 and false, an entry read every 30 s
        /// never expires.
        /// </summary>
        public static bool Add(string key, object value, double seconds, bool isAbsulute)
        {
            return Set(key, value, null, isAbsulute ? DateTime.Now.AddSeconds(seconds) : Cache.NoAbsoluteExpiration, isAbsulute ? Cache.NoSlidingExpiration : TimeSpan.FromSeconds(seconds), CacheItemPriority.Default,ItemRemovedCallback);
        }

        public static bool Add(string key, object value, CacheDependency cacheDependency, double seconds, bool? isAbsulute, CacheItemPriority cacheItemPriority)
        {
            // A null isAbsulute disables both absolute and sliding expiry, so seconds is ignored.
            // True and false behave as in the four-argument overload.
            return Set(key, value, cacheDependency, isAbsulute.HasValue ? ((isAbsulute == true) ? DateTime.Now.AddSeconds(seconds) : Cache.NoAbsoluteExpiration) : Cache.NoAbsoluteExpiration, isAbsulute.HasValue ? ((isAbsulute == true) ? Cache.NoSlidingExpiration : TimeSpan.FromSeconds(seconds)) : Cache.NoSlidingExpiration, cacheItemPriority, ItemRemovedCallback);
        }

        public static bool Add(string key, object value, double seconds, bool isAbsulute, CacheItemPriority cacheItemPriority)
        {
            return Set(key, value, null, isAbsulute ? DateTime.Now.AddSeconds(seconds) : Cache.NoAbsoluteExpiration, isAbsulute ? Cache.NoSlidingExpiration : TimeSpan.FromSeconds(seconds), cacheItemPriority, ItemRemovedCallback);
        }

        public static object Get(string key)
        {
            return GetPrivate(key);
        }

        /// <summary>
        /// Set rejects null values, so a null read means the key is absent, or that key was null or
        /// empty.
        /// </summary>
        public static bool Exists(string key)
        {
            return GetPrivate(key) != null;
        }

        /// <summary>
        /// Returns true for any non-empty key, whether or not it was present. A null or empty key
        /// returns false.
        /// </summary>
        public static bool Remove(string key)
        {
            lock (CacheLocker)
            {
                if (string.IsNullOrEmpty(key))
                {
                    return false;
                }
                HttpRuntime.Cache.Remove(key);
                return true;
            }
        }

        /// <summary>
        /// Clears every entry in HttpRuntime.Cache, including entries not added through this class.
        /// Each removal fires that entry's callback.
        /// </summary>
        public static bool RemoveAll()
        {
            lock (CacheLocker)
            {
                IDictionaryEnumerator CacheEnum = HttpRuntime.Cache.GetEnumerator();
                while (CacheEnum.MoveNext())
                {
                    HttpRuntime.Cache.Remove(Convert.ToString(CacheEnum.Key));
                }
                return true;
            }
        }

        /// <summary>
        /// Single path into the cache. Empty keys and null values are rejected with false.
        /// Cache.Add does not overwrite: if the key already exists the old entry stays, and true is
        /// still returned.
        /// </summary>
        private static bool Set(string key, object value, CacheDependency cacheDependency, DateTime dateTime, TimeSpan timeSpan, CacheItemPriority cacheItemPriority, CacheItemRemovedCallback cacheItemRemovedCallback)
        {
            lock (CacheLocker)
            {
                if (string.IsNullOrEmpty(key) || value == null)
                {
                    return false;
                }
                HttpRuntime.Cache.Add(key, value, cacheDependency, dateTime, timeSpan, cacheItemPriority, cacheItemRemovedCallback);
                return true;
            }
        }

        static Object GetPrivate(string key)
        {
            lock (CacheLocker)
            {
                // Null or empty keys read as missing and never reach the cache.
                return string.IsNullOrEmpty(key) ? null : HttpRuntime.Cache.Get(key);
            }
        }

        /// <summary>
        /// The lock is reentrant, so CacheData can call Exists, GetPrivate and Add while already
        /// holding it.
        /// </summary>
        private static object CacheLocker = new object();

        /// <summary>
        /// Decrypts file text in the string CacheData overload.
        /// </summary>
        internal static SELMELIO.Utilities.EncryptorHelper EncryptorInstance { get; } = new SELMELIO.Utilities.EncryptorHelper();

        public static Md5Helper Md5Instance { get; } = new Md5Helper();

        public static JsonHelper JsonInstance { get; } = new JsonHelper();

        /// <summary>
        /// Maps each key to its source file paths. Filled the first time CacheData caches a key,
        /// and read by ItemRemovedCallback.
        /// </summary>
        private static Dictionary<string, string[]> keyPaths = new Dictionary<string, string[]>();

        private static List<string> ImagePaths = new List<string>();

        /// <summary>
        /// Called by the cache for every entry added via Set. It notifies subscribers first, then
        /// looks up the key's recorded paths; keys cached without CacheData have none and return
        /// early. Exceptions after the notification are swallowed.
        /// </summary>
        public static void ItemRemovedCallback(string key, object value, CacheItemRemovedReason removedReason)
        {
            // The text is a Chinese label followed by the CacheItemRemovedReason name, such as
            // Removed, Expired or DependencyChanged.
            string reason = string.Format("移除原因:{0}", removedReason);
            CacheItemRemovedHandler?.Invoke(null, new CacheRemovedEventArgs(key, value, reason));


            try
            {
                string[] pathArray = null;
                keyPaths.TryGetValue(key, out pathArray);
                if (pathArray == null)
                {
                    return;
                }
                foreach (string filePath in pathArray)
                {
                }
            }
            catch (Exception)
            {
                
            }
        }

       
    }

    /// <summary>
    /// Read-only payload of CacheItemRemovedHandler: the removed key, its value and the formatted
    /// reason text.
    /// </summary>
    public class CacheRemovedEventArgs:EventArgs
    {
        public string Key { get;private set; }

        public object Value { get; private set; }

        public string RemoveReason { get; private set; }

        public CacheRemovedEventArgs(string key, object value, string removeReason)
        {
            Key = key;
            Value = value;
            RemoveReason = removeReason;
        }
    }
}
