using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using SELMELIO.NetBasisLib.Net;
using SELMELIO.HttpProxy.Bootstrap;
using SELMELIO.HttpProxy.Cache;
using SELMELIO.HttpProxy.Context;
using SELMELIO.HttpProxy.Files;
using SELMELIO.HttpProxy.Handlers.HttpFile;
using SELMELIO.HttpProxy.Utils;

namespace SELMELIO.HttpProxy.Handlers
{
    /// <summary>
    /// 从互联网请求文件: 已缓存的从缓存输出，否则直接转发并同时下载到缓存；不是http的交给下一个处理程序
    /// </summary>
    class HttpFileHandler : IFileHandler
    {
        /// <summary>
        /// 等待M3u8下载的最长时间(秒)
        /// </summary>
        private const int M3u8_Wait_Seconds = 120;

        private readonly CacheSetting mSetting;

        private readonly CacheDownloader mDownloader = new CacheDownloader();

        /// <summary>
        /// 下载中的缓存
        /// </summary>
        private readonly ConcurrentDictionary<string, FileMeta> mDownloadings = new ConcurrentDictionary<string, FileMeta>();

        /// <summary>
        /// 下一个处理程序
        /// </summary>
        public IFileHandler mNextHandler;

        public HttpFileHandler(CacheSetting setting)
        {
            this.mSetting = setting;
        }

        public void Handle(HttpListenerContext client, HttpProxyParas requestParas)
        {
            // Anything that is not an http URL goes to mNextHandler, which must be set before the
            // first such request.
            if (!UrlUtility.IsHttpUrl(requestParas.Src))
            {
                this.mNextHandler.Handle(client, requestParas);
                return;
            }

            string id = UrlUtility.GetCacheId(requestParas);
            if (requestParas.IsM3u8)
            {
                this.HandleM3u8(client, id, requestParas);
                return;
            }

            RequestData requestData = client.Request.Range();
            requestData.Method = client.Request.HttpMethod;
            string cachePath = CommonConstant.Local_Cache_File_Name(this.mSetting, id);

            FileMeta downloading;
            CacheData data = CacheDAO.Instance.Get(id);
            // The cache is used only when the recorded size is positive, no download of this id is
            // running (status 2), and the file on disk has exactly the recorded size. Otherwise
            // the request is forwarded.
            if (data != null && data.FileSize > 0 && !(this.mDownloadings.TryGetValue(id, out downloading) && downloading.Data.Status == 2)
                && File.Exists(cachePath) && new FileInfo(cachePath).Length == data.FileSize)
            {
                //-从缓存输出-
                FileMeta meta;
                using (FileStream stream = File.OpenRead(cachePath))
                {
                    // A file with no recognised header is served as plain content with a default
                    // meta.
                    meta = FileChecker.Check(stream, 0, stream.Length) ?? new FileMeta();
                }
                data.LocalAccessCount++;
                data.LocalLastAccess = DateTime.Now;
                CacheDAO.Instance.Set(data);

                // Total excludes the header, so ranges count from the first content byte.
                data.Total = data.FileSize - meta.HeaderLength;
                requestData.Range = new Range(requestData, data.Total);
                CacheHandler.Handle(client, data, meta, requestData);
                return;
            }

            //-直接转发，同时下载到缓存-
            FileMeta httpMeta = RequestUtility.GetHttpFileMeta(requestParas.Src);
            // No metadata from the source gives a 404, and no download is started.
            if (httpMeta == null)
            {
                client.Response.Status404().SetText();
                return;
            }
            requestData.Range = new Range(requestData, httpMeta.StreamLength);
            // The download starts before forwarding. A second request for the same id reuses the
            // running download.
            this.StartDownload(id, requestParas, httpMeta, HttpFormat.HTTP);
            NoCacheHandler.Handle(client, id, requestParas, httpMeta, requestData);
        }

        /// <summary>
        /// 下载M3u8后转到本地生成的播放列表
        /// </summary>
        private void HandleM3u8(HttpListenerContext client, string id, HttpProxyParas requestParas)
        {
            CacheData data = CacheDAO.Instance.Get(id);
            if (data == null || data.HttpFormat != HttpFormat.FILE)
            {
                FileMeta meta = this.StartDownload(id, requestParas, new FileMeta(), HttpFormat.M3U8);
                // The download ends at status 1; the entry is ready when the playlist is written (3) or failed (-2).
                for (int i = 0; i < M3u8_Wait_Seconds * 10 && (meta.Data.Status == 2 || meta.Data.Status == 1); i++)
                {
                    Thread.Sleep(100);
                }
                // Read the record again, because the download updates the stored one.
                data = CacheDAO.Instance.Get(id);
            }

            if (data == null || data.HttpFormat != HttpFormat.FILE)
            {
                client.Response.Status404().SetText();
                return;
            }
            client.Response.Redirect(data.Src);
        }

        /// <summary>
        /// 开始下载到缓存，已经在下载的不重复下载
        /// </summary>
        private FileMeta StartDownload(string id, HttpProxyParas requestParas, FileMeta meta, string format)
        {
            // The lock makes the check and the insert one step, so two requests for one id start
            // only one download.
            lock (this.mDownloadings)
            {
                FileMeta downloading;
                if (this.mDownloadings.TryGetValue(id, out downloading) && downloading.Data.Status == 2)
                    return downloading;

                meta.Data.Status = 2;
                meta.Data.Format = format;
                meta.CacheData = new CacheData
                {
                    Id = id,
                    Src = requestParas.Src,
                    HttpFormat = format,
                    HttpLastModified = meta.FileModifyDate,
                    LocalLastAccess = DateTime.Now,
                    LocalLastModified = DateTime.Now
                };
                // Creates or truncates the cache file before the record is stored.
                File.Create(CommonConstant.Local_Cache_File_Name(this.mSetting, id)).Dispose();
                meta.CacheToLocalDB();
                this.mDownloadings[id] = meta;
            }

            // Cleanup and download run outside the lock so requests for other ids are not held up.
            CacheCleaner.NotifyDeleteOldCaches();
            this.mDownloader.Download(id, requestParas, meta);
            return meta;
        }
    }
}
