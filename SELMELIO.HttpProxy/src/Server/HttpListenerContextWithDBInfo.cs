using System;
using System.IO;
using SELMELIO.NetBasisLib.Net;
using SELMELIO.HttpProxy.Cache;
using SELMELIO.HttpProxy.Context;

namespace SELMELIO.HttpProxy.Server
{
    /// <summary>
    /// 请求及其缓存记录: 取得M3u8分片的密钥
    /// </summary>
    class HttpListenerContextWithDBInfo
    {
        private readonly HttpListenerContext mContext;

        private readonly string mM3u8FileName;

        public HttpListenerContextWithDBInfo(HttpListenerContext context, string m3u8FileName)
        {
            this.mContext = context;
            this.mM3u8FileName = m3u8FileName;
        }

        /// <summary>
        /// 分片 m3u8/&lt;id&gt;/&lt;序号&gt;.ts 的密钥和IV，M3u8没有加密时为null
        /// </summary>
        public byte[] GetM3u8DecryptKey()
        {
            // After trimming slashes the path is m3u8/<id>/<n>.ts: [0] is m3u8, [1] is the id, [2]
            // is the segment file.
            string[] path = Uri.UnescapeDataString(this.mContext.Request.Url.AbsolutePath).Trim('/').Split('/');
            CacheData data = CacheDAO.Instance.Get(path[1]);
            if (data == null)
                throw new InvalidOperationException("没有M3u8缓存记录 " + (this.mM3u8FileName ?? path[1]));

            // Segment 5.ts looks for 5.key in the same directory.
            string keyFile = Path.Combine(ServerContext.CacheSetting.CacheDir, path[0], path[1], Path.GetFileNameWithoutExtension(path[2]) + ".key");
            // No key file means the segment is not encrypted.
            return File.Exists(keyFile) ? File.ReadAllBytes(keyFile) : null;
        }
    }
}
