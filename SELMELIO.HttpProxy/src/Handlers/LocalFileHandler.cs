using System;
using System.IO;
using SELMELIO.NetBasisLib.Net;
using SELMELIO.HttpProxy.Bootstrap;
using SELMELIO.HttpProxy.Constant;
using SELMELIO.HttpProxy.Context;
using SELMELIO.HttpProxy.Files;

namespace SELMELIO.HttpProxy.Handlers
{
    /// <summary>
    /// 本地文件: 缓存目录下生成的M3u8文件，及本地(受保护的)文件边解密边输出
    /// </summary>
    class LocalFileHandler : IFileHandler
    {
        /// <summary>
        /// 缓存目录
        /// </summary>
        public readonly string mRootDir;

        public LocalFileHandler(CacheSetting setting)
        {
            this.mRootDir = setting.CacheDir;
        }

        /// <summary>
        /// 请求的是否是缓存目录下的M3u8播放列表或分片
        /// </summary>
        public bool IsCached(string url, out string cachePath, out string remoteUrl, out string fileName, out string extension, out string keyParameter, out string contentType, out bool success)
        {
            // The query is cut off before unescaping, so an escaped '?' stays part of the name.
            string path = Uri.UnescapeDataString(url.Split('?')[0]);
            cachePath = Path.Combine(this.mRootDir, path);
            remoteUrl = null;
            keyParameter = null;
            fileName = Path.GetFileName(path);
            extension = Path.GetExtension(path).ToLowerInvariant();
            // Only .m3u8 and .ts files under m3u8/ count. Any path containing ".." is refused even
            // when it exists.
            success = path.StartsWith("m3u8/") && !path.Contains("..") && (extension == ".m3u8" || extension == ".ts") && File.Exists(cachePath);
            contentType = success ? MimeTypeMap.GetMimeType(extension.TrimStart('.')) : null;
            return success;
        }

        /// <summary>
        /// 输出本地文件的请求范围，加密的文件边解密边输出
        /// </summary>
        public void Handle(HttpListenerContext client, HttpProxyParas requestParas)
        {
            if (!File.Exists(requestParas.Src))
            {
                client.Response.Status404().SetText();
                return;
            }

            RequestData requestData = client.Request.Range();
            // ReadWrite sharing lets the file be read while it is still being written.
            using (FileStream fileStream = File.Open(requestParas.Src, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                FileMeta meta = FileChecker.Check(fileStream, 0, fileStream.Length);
                using (FileDecryptedStream stream = meta == null ? new FileDecryptedStream(fileStream) : new FileDecryptedStream(fileStream, meta))
                {
                    // The range covers the decrypted content, so the header length is left out of
                    // the total.
                    Range range = new Range(requestData, fileStream.Length - (meta == null ? 0 : meta.HeaderLength));
                    HttpListenerResponse response = client.Response;
                    // Always 206 with Content-Range, even when no range was requested.
                    response.Status206();
                    response.KeepAlive = CommonConstant.Http_Default_Keep_Alive;
                    response.ContentLength64 = range.Length;
                    response.Headers.Add(CommonConstant.Http_Header_Accept_Ranges, CommonConstant.Http_Header_Accept_Ranges_Default_Value);
                    // End() is exclusive, hence the -1: Start 0, Length 100 gives "bytes
                    // 0-99/100".
                    response.Headers.Add("Content-Range", string.Format("bytes {0}-{1}/{2}", range.Start, range.End() - 1, range.Total));
                    // HEAD gets the headers only.
                    if (client.Request.HttpMethod == "HEAD")
                        return;

                    using (Stream outputStream = response.OutputStream)
                    {
                        stream.CopyTo(outputStream, range.Start, range.Length);
                    }
                }
            }
        }
    }
}
