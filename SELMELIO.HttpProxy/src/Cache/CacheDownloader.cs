/*
 * Caches a proxied resource on a background task. Download marks the metadata as running, runs
 * InternalDownload and starts a watcher that polls meta.Data.Status every second and cancels the
 * shared token once the status reaches 3, -1 or -2. InternalDownload calls PrepareDownload to
 * record the expected size. For an HLS playlist, PrepareDownload instead fetches every segment
 * through DownloadM3u8. InternalDownload then opens the existing cache file and hands it to
 * Downloading, which copies the source into it in 4 KB blocks. The status field carries state
 * between the tasks, and CacheData is the record saved by CacheToLocalDB.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using SELMELIO.Attributes;
using SELMELIO.HttpProxy.Bootstrap;
using SELMELIO.HttpProxy.Context;
using SELMELIO.HttpProxy.Files;
using SELMELIO.HttpProxy.Logger;
using SELMELIO.HttpProxy.Utils;
using SELMELIO.Logs;
using SELMELIO.Utilities;

namespace SELMELIO.HttpProxy.Cache
{
    internal class CacheDownloader
    {
        private readonly object mLimitedPriorityQueue;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CacheDownloader()
        {
        }

        /// <summary>
        /// 启动下载
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Download(string id, HttpProxyParas proxyParas, FileMeta meta)
        {
            // One token serves both tasks: the worker reads it inside Downloading, and the watcher
            // cancels it.
            var cts = new CancellationTokenSource();
            // Set before either task starts, so the watcher, which stops only on 1, 3, -1 or -2,
            // keeps polling while the download runs.
            meta.Data.Status = 2;
            Task.Factory.StartNew(s =>
            {
                try
                {
                    InternalDownload(id, proxyParas, meta, cts.Token);
                }
                catch (Exception ex)
                {
                    // Errors such as a missing cache file or a failed request land here; status 3
                    // is kept because it means the download finished and the metadata must be
                    // rebuilt.
                    LoggerEx.Error("InternalDownload", ex);
                    if (meta.Data.Status != 3)
                        meta.Data.Status = -2; // 下载失败
                }
            }, null, cts.Token);

            // Polls once a second rather than awaiting the download task, so any code that sets
            // the status can stop an unfinished copy.
            new Task(() =>
            {
                while (true)
                {
                    Thread.Sleep(1000);
                    if (meta.Data.Status == -2 || meta.Data.Status == -1 || meta.Data.Status == 3)
                    {
                        try
                        {
                            // A Downloading loop that is still copying stops at its next block,
                            // saves the partial size and returns 0; exceptions from Cancel are
                            // ignored because the watcher is exiting anyway.
                            cts.Cancel();
                            return;
                        }
                        catch
                        {
                            return;
                        }
                    }
                    else if (meta.Data.Status == 1)
                    {
                        // Status 1 is normal completion, so there is nothing left to cancel.
                        return;
                    }
                }
            }, cts.Token).Start();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int DownloadM3u8(string id, HttpProxyParas proxyParas)
        {
            // 播放列表、分片和密钥下载到 m3u8/<id>/，分片改名为 <序号>.ts，每个分片的密钥和IV存为 <序号>.key
            var dir = Path.Combine(ServerContext.CacheSetting.CacheDir, Path.GetDirectoryName(HttpProxyConfig.GetM3u8File(id)));
            // Counts the segments and also names them (0.ts, 1.ts, ...); on an error it reports
            // the segments saved so far, although index.m3u8 is written only after the whole
            // playlist is processed.
            var count = 0;
            try
            {
                Directory.CreateDirectory(dir);
                using (var client = new WebClient())
                {
                    // Relative segment and key URIs are resolved against the playlist URL.
                    var baseUri = new Uri(proxyParas.Src);
                    var playlist = new StringBuilder();
                    byte[] key = null;
                    string iv = null;
                    long sequence = 0;
                    // Trimming removes the '\r' of CRLF playlists so the tag prefixes still match.
                    foreach (var item in client.DownloadString(baseUri).Split('\n'))
                    {
                        var line = item.Trim();
                        if (line.StartsWith("#EXT-X-MEDIA-SEQUENCE:"))
                        {
                            // 22 is the length of the tag prefix; the number is the media sequence
                            // of the first segment and feeds the default IV.
                            sequence = long.Parse(line.Substring(22));
                        }
                        else if (line.StartsWith("#EXT-X-KEY:"))
                        {
                            // Each key tag replaces the previous key for the segments after it; a
                            // tag without METHOD=AES-128 leaves key null, so those segments get no
                            // .key file.
                            key = null;
                            iv = null;
                            foreach (var attr in line.Substring(11).Split(','))
                            {
                                // Splits at the first '=' only, so '=' characters inside a value
                                // stay in pair[1].
                                var pair = attr.Split(new[] { '=' }, 2);
                                // The key bytes are fetched immediately; for IV the first two
                                // characters (the 0x prefix) are dropped, leaving the hex digits.
                                if (pair[0] == "URI" && line.Contains("METHOD=AES-128"))
                                    key = client.DownloadData(new Uri(baseUri, pair[1].Trim('"')));
                                else if (pair[0] == "IV")
                                    iv = pair[1].Substring(2);
                            }
                            // Skips the append, so the rewritten playlist has no EXT-X-KEY tags
                            // and decryption data lives only in the .key files.
                            continue;
                        }
                        else if (line.Length > 0 && !line.StartsWith("#"))
                        {
                            // Segments are numbered from 0 in playlist order, independent of the
                            // media sequence.
                            client.DownloadFile(new Uri(baseUri, line), Path.Combine(dir, count + ".ts"));
                            if (key != null)
                            {
                                // Layout: bytes 0-15 hold the key and bytes 16-31 the IV. A hex IV
                                // gives one byte per digit pair ("1A" gives 26). Without one, the
                                // IV is sequence + count as a big-endian 128-bit value: sequence
                                // 100 and count 3 give 103, bytes 16-23 are zero, byte 31 is 103
                                // and byte 30 is 103 >> 8 = 0.
                                var keyInfo = new byte[32];
                                Array.Copy(key, keyInfo, 16);
                                for (int i = 0; i < 16; i++)
                                    keyInfo[16 + i] = iv != null ? Convert.ToByte(iv.Substring(i * 2, 2), 16) : (byte)(i < 8 ? 0 : (sequence + count) >> ((15 - i) * 8));
                                File.WriteAllBytes(Path.Combine(dir, count + ".key"), keyInfo);
                            }
                            // The playlist entry is replaced by the local file name.
                            line = count + ".ts";
                            count++;
                        }
                        // Tags other than the key, comments and blank lines are copied unchanged.
                        playlist.Append(line).Append('\n');
                    }
                    File.WriteAllText(Path.Combine(dir, "index.m3u8"), playlist.ToString());
                }
            }
            catch (Exception ex)
            {
                LoggerEx.Error("M3U8下载出错", ex);
            }
            return count;
        }

        #region 私有方法
        /// <summary>
        /// 内部下载
        /// </summary>
        /// <param name="meta"></param>
        /// <param name="ct"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InternalDownload(string id, HttpProxyParas proxyParas, FileMeta meta, CancellationToken ct)
        {
            // Without cache data there is no record to update, so no status is set.
            if (meta == null || meta.CacheData == null)
                return;
            var cacheData = meta.CacheData;
            // 准备下载
            if (PrepareDownload(id, proxyParas, meta, cacheData) != 1)
                return;
            // 开始下载
            var cacheFilePath = CommonConstant.Local_Cache_File_Name(ServerContext.CacheSetting, cacheData.Id);
            // FileMode.Open requires the cache file to exist already; FileShare.ReadWrite lets
            // other handles use the file while it is written.
            using (var destStream = new FileStream(cacheFilePath, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
            {
                // Downloading returns 1 when the copy completes and 0 when cancelled, and
                // cancellation falls through to the failure status below.
                if (Downloading(meta, proxyParas, destStream, ct) == 1)
                {
                    // 下载完毕
                    meta.Data.Status = 1;
                    // Plain files keep their record and only store the final length.
                    if (meta.Data.Format != HttpFormat.M3U8)
                    {
                        meta.CacheData.FileSize = destStream.Length;
                        meta.CacheToLocalDB();
                    }
                    else
                    {
                        try
                        {
                            // Reloads the stored record before it is rewritten.
                            meta.CacheFromLocalDB();

                            // The record is pointed at the playlist URL on the working host and
                            // switched to FILE format, so it no longer names the remote playlist.
                            var url = HttpProxyConfig.GetWorkingHost() + HttpProxyConfig.GetM3u8File(cacheData.Id);
                            cacheData.Src = url;
                            cacheData.HttpFormat = HttpFormat.FILE;
                            cacheData.Id = meta.Data.RelativePath = id;
                            cacheData.FileSize = destStream.Length;
                            meta.CacheToLocalDB();
                            //要求重新生成meta
                            meta.Data.Status = 3;
                            // The segments are under the m3u8 folder, so the single cache file is
                            // deleted.
                            if (File.Exists(cacheFilePath))
                                File.Delete(cacheFilePath);
                            LoggerEx.Info("M3U8路径解析", url);
                        }
                        catch (Exception ex)
                        {
                            LoggerEx.Error("M3U8下载成功后解析出错", ex);
                        }
                    }
                    return;
                }
            }
            // Reached when Downloading returned 0.
            if (meta.Data.Status != 3)
                meta.Data.Status = -2; // 下载失败
        }

        /// <summary>
        /// 初始化下载
        /// </summary>
        /// <param name="meta"></param>
        /// <param name="proxyParas"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int PrepareDownload(string id, HttpProxyParas proxyParas, FileMeta meta, CacheData cacheData)
        {
            // M3U8 keeps 0, which steers Downloading away from the resize-and-seek path.
            var fileSize = 0L;
            if (meta.Data.Format == HttpFormat.M3U8)
            {
                this.DownloadM3u8(id, proxyParas);
            }
            else
            {
                try
                {
                    // For FILE, Src is a local path; FileInfo.Length throws if the file is
                    // missing, and the catch marks the download failed.
                    if (meta.Data.Format == HttpFormat.FILE)
                    {
                        var sinfo = new FileInfo(cacheData.Src);
                        fileSize = sinfo.Length;
                    }
                    else
                    {
                        // Any other format skips the record update and goes straight to
                        // downloading.
                        LoggerEx.Info("PrepareDownload", "cached return");
                        return 1;
                    }
                }
                catch (Exception)
                {
                    meta.Data.Status = -2; //下载失败
                    return -1;
                }
            }
            //更新....缓存
            cacheData.HttpLastModified = Convert.ToDateTime("2018-08-08 15:26:00");
            cacheData.FileSize = fileSize;
            meta.CacheToLocalDB();
            return 1;
        }

        /// <summary>
        /// 下载中
        /// </summary>
        /// <param name="meta"></param>
        /// <param name="proxyParas"></param>
        /// <param name="destStream"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int Downloading(FileMeta meta, HttpProxyParas proxyParas, Stream destStream, CancellationToken ct)
        {
            var cacheData = meta.CacheData;
            var httpSrc = cacheData.Src;
            // Size stored by PrepareDownload: the local file length for FILE, 0 for M3U8.
            var fileSize = cacheData.FileSize;

            var isM3u8 = cacheData.HttpFormat == HttpFormat.M3U8;
            var isSegments = false;
            // Segment index to file path. This method adds no entries, and while the map is empty
            // the segment branch ends the loop before any copy.
            var segmFils = new ConcurrentDictionary<long, string>();
            var downSegIdx = 0L;

            if (isM3u8)
            {
                isSegments = true;
            }
            var startTime = DateTime.Now; //开始下载时间
            while (true)
            {
                // A FILE source's local path gives a file request, whose stream can seek.
                var req = WebRequest.Create(httpSrc);
                req.Method = "GET";
                // Timeout is 10 seconds per request, and every pass of the loop makes a new
                // request.
                req.Timeout = 10000;
                // An explicit proxy is used only when the system proxy is disabled.
                if (!proxyParas.EnableSystemProxy)
                    req.Proxy = proxyParas.Proxy;
                if (req is HttpWebRequest httpReq)
                    httpReq.Referer = proxyParas.ReferrerUrl;
                using (var httpResponse = req.GetResponse())
                {
                    using (var httpStream = httpResponse.GetResponseStream())
                    {
                        //本地文件校对
                        isM3u8 = cacheData.HttpFormat == HttpFormat.M3U8;
                        // Resume path: the destination is stretched to the known size and the
                        // source is sought to the current write position. For a 10000-byte file, a
                        // pass that stops at 6000 triggers a new request that seeks to 6000.
                        if (fileSize > 0 && !isM3u8)
                        {
                            if (destStream.Length != fileSize)
                            {
                                destStream.SetLength(fileSize);
                            }
                            // Stops when the destination is already filled.
                            if (destStream.Position >= destStream.Length)
                                break;
                            //seek到指定位置
                            httpStream.Seek(destStream.Position, SeekOrigin.Begin);
                        }
                        else
                        {
                            //begin...........................................
                            if (isSegments)
                            {
                                // Segment indexes are taken one at a time starting from 1.
                                var idx = downSegIdx + 1;
                                if (!segmFils.ContainsKey(idx))
                                    break;// 已经全部下载了
                                downSegIdx = idx;
                                switch (isSegments)
                                {
                                    case true:
                                        var destFil = segmFils[downSegIdx];
                                        var size = new FileInfo(destFil).Length;
                                        {
                                            if (size > 0 && destStream.Length != size)
                                            {
                                                destStream.SetLength(size);
                                            }
                                            // Continue here restarts the outer loop with a new
                                            // request; the break below leaves only the switch and
                                            // falls into the copy.
                                            if (destStream.Position >= destStream.Length)
                                            {
                                                continue;
                                            }
                                            break;
                                        }
                                }
                            }
                        }
                        //end...........................................
                        var buffer = new byte[4 * 1024];
                        long bytesRead;
                        // Copies until the source returns 0 bytes.
                        while ((bytesRead = httpStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            destStream.Write(buffer, 0, (int)bytesRead);
                            // Cancellation is checked after each written block, so at most one
                            // block is written after Cancel.
                            if (ct.IsCancellationRequested)
                            {
                                cacheData.FileSize = destStream.Length;
                                meta.CacheToLocalDB();
                                return 0; //外部cancel
                            }
                        }
                        //整段下载完成
                        if ((!isM3u8 && destStream.Position < destStream.Length) || (isSegments && downSegIdx < segmFils.Count - 1))
                        {
                            continue;
                        }
                        break;
                    }
                }
            }
            // 计算下载时间
            var endTime = DateTime.Now;
            // Elapsed whole seconds, truncated: 12.7 s gives 12.
            meta.Data.LocalAccessCount = (int)(endTime - startTime).TotalSeconds;
            // 存放到缓存数据库
            cacheData.FileSize = destStream.Length;
            meta.CacheToLocalDB();
            return 1;
        }
        #endregion
    }

    /// <summary>
    /// 缓存数据 为虚拟表@CacheData
    /// </summary>
    [TableAttribute("cache_data")]
    internal class CacheData
    {
        /// <summary>
        /// Primary key; after an M3U8 download InternalDownload replaces it with the request id.
        /// </summary>
        [ColumnAttribute("id")]
        [PrimaryKeyAttribute]
        [NotNullAttribute]
        public string Id
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        [ColumnAttribute("src")]
        public string Src
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
        /// <summary>
        /// Holds a format string that the downloader compares with the HttpFormat constants.
        /// </summary>
        [ColumnAttribute("format")]
        public string HttpFormat
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
        /// <summary>
        /// PrepareDownload writes a fixed value here.
        /// </summary>
        [ColumnAttribute("http_last_modified")]
        public DateTime HttpLastModified
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
        /// <summary>
        /// Known size before the download, partial length after a cancel, final length after
        /// completion.
        /// </summary>
        [ColumnAttribute("file_size")]
        public long FileSize
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
        [ColumnAttribute("local_acc_count")]
        public int LocalAccessCount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
        [ColumnAttribute("local_last_acc")]
        public DateTime LocalLastAccess
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
        /// <summary>
        /// 内容的总长度(不含文件头)，不是数据库列
        /// </summary>
        public long Total { get; set; }

        [ColumnAttribute("local_last_modified")]
        public DateTime LocalLastModified
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
    }
}
