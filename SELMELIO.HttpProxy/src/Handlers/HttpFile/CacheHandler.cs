/*
 * Serves a ranged request from the local cache file. SetResponseHeader first writes full-file
 * defaults: status 200, length data.Total, Accept-Ranges, Server and Keep-Alive. Handle then
 * overrides the status to 206 and the length to the requested range, and adds Content-Range. A
 * HEAD request stops after the headers. Otherwise the cache file for data.Id is wrapped in a
 * FileDecryptedStream with the given metadata, and the range is copied to the response.
 */
using System;
using System.IO;
using System.Net.Sockets;

using SELMELIO.NetBasisLib.Net;
using SELMELIO.HttpProxy.Cache;
using SELMELIO.HttpProxy.Files;
using SELMELIO.HttpProxy.Context;
using SELMELIO.HttpProxy.Bootstrap;

namespace SELMELIO.HttpProxy.Handlers.HttpFile {
    class CacheHandler {
        public static void Handle(HttpListenerContext client, CacheData data, FileMeta meta, RequestData requestData) {
            Range desiredRange = requestData.Range;
            SetResponseHeader(client, data);

            client.Response.StatusCode = 206;
            client.Response.KeepAlive = true;
            client.Response.ContentLength64 = desiredRange.Length;
            // Content-Range takes an inclusive last byte, hence End() - 1; the figure after the
            // slash is the full size data.Total.
            client.Response.Headers.Add("Content-Range", string.Format("bytes {0}-{1}/{2}", desiredRange.Start, (desiredRange.End() - 1), data.Total));

            if (requestData.Method == "HEAD")
                return;

            // FileShare.ReadWrite lets the file stay open for writing elsewhere while it is read
            // here. Both using blocks close the file and the response stream even if copying
            // throws.
            using (FileDecryptedStream localStream = new FileDecryptedStream(File.Open(CommonConstant.Local_Cache_File_Name(ServerContext.CacheSetting, data.Id), FileMode.Open, FileAccess.Read, FileShare.ReadWrite), meta)) {
                using (Stream outputStream = client.Response.OutputStream) {
                    localStream.CopyTo(outputStream, desiredRange.Start, desiredRange.Length);
                    outputStream.Flush();
                }
            }
        }

        private static void SetResponseHeader(object client, object data)
        {
            HttpListenerContext context = (HttpListenerContext)client;
            CacheData cacheData = (CacheData)data;
            context.Response.StatusCode = CommonConstant.Http_Status_200;
            context.Response.KeepAlive = CommonConstant.Http_Default_Keep_Alive;
            context.Response.ContentLength64 = cacheData.Total;
            context.Response.Headers.Add(CommonConstant.Http_Header_Accept_Ranges, CommonConstant.Http_Header_Accept_Ranges_Default_Value);
            context.Response.Headers.Add(CommonConstant.Http_Header_Server, CommonConstant.Http_Header_Server_Default_Value);
            context.Response.Headers.Add(CommonConstant.Http_Header_Keep_Alive, string.Format(CommonConstant.Http_Header_Keep_Alive_Default_Value, CommonConstant.Http_Keep_Alive_TimeStamp));
        }

    }
}
