using System;
using System.IO;
using SELMELIO.HttpProxy.Bootstrap;
using SELMELIO.HttpProxy.Cache;

namespace SELMELIO.HttpProxy.Handlers
{
    /// <summary>
    /// 已输出的M3u8播放列表: 记录缓存的访问
    /// </summary>
    class M3u8FileHandler
    {
        private readonly CacheSetting mSetting;

        public M3u8FileHandler(CacheSetting setting)
        {
            this.mSetting = setting;
        }

        /// <summary>
        /// url为 m3u8/&lt;id&gt;/index.m3u8
        /// </summary>
        public void OnFileHandle(string url, out string cachePath, out string remoteUrl)
        {
            string path = Uri.UnescapeDataString(url.Split('?')[0]);
            cachePath = Path.Combine(this.mSetting.CacheDir, path);
            remoteUrl = null;

            // The second path segment is the cache id. A path without a '/' throws
            // IndexOutOfRangeException.
            CacheData data = CacheDAO.Instance.Get(path.Split('/')[1]);
            // An unknown id leaves remoteUrl null and counts no access.
            if (data == null)
                return;
            remoteUrl = data.Src;
            data.LocalAccessCount++;
            data.LocalLastAccess = DateTime.Now;
            CacheDAO.Instance.Set(data);
        }
    }
}
